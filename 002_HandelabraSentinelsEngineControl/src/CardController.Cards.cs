using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// The helpers card controllers call to destroy, flip, move, shuffle and reveal cards. Most
    /// hand on to the GameController with this card as the source and, where the GameController
    /// asks for a hero, this card's decision maker.
    /// </summary>
    public partial class CardController
    {
        #region Destroying cards

        public IEnumerator DestroyCard(Card card, bool optional = false, List<DestroyCardAction> storedResults = null, string overrideOutput = null, CardSource cardSource = null)
        {
            return GameController.DestroyCard(DecisionMaker, GameController.FindCardController(card), optional, storedResults, overrideOutput, cardSource ?? GetCardSource());
        }

        /// <summary>
        /// Every card in play that meets the criteria is destroyed, in the order the decision maker
        /// picks; results gets the cards chosen.
        /// </summary>
        public IEnumerator DestroyCards(HeroTurnTakerController decisionMaker, Func<Card, bool> cardsToDestroy, bool autoDecide = false, List<Card> results = null, bool? showOutput = null, CardSource cardSource = null)
        {
            return GameController.DestroyCards(decisionMaker, cardsToDestroy, autoDecide, results, showOutput, cardSource ?? GetCardSource());
        }

        public IEnumerator SelectAndDestroyCard(HeroTurnTakerController hero, LinqCardCriteria cardCriteria, bool optional = false, List<DestroyCardAction> storedResultsAction = null, CardSource cardSource = null)
        {
            return GameController.SelectAndDestroyCard(hero, cardCriteria, optional, storedResultsAction, cardSource ?? GetCardSource());
        }

        public IEnumerator SelectAndDestroyCard(HeroTurnTakerController hero, Func<Card, bool> cardCriteria, bool optional = false, List<DestroyCardAction> storedResultsAction = null, CardSource cardSource = null)
        {
            return SelectAndDestroyCard(hero, new LinqCardCriteria(cardCriteria), optional, storedResultsAction, cardSource);
        }

        public IEnumerator SelectAndDestroyCards(HeroTurnTakerController hero, LinqCardCriteria cardCriteria, int? numberOfCards, bool optional = false, int? requiredDecisions = null, Func<int> dynamicNumberOfCards = null, List<DestroyCardAction> storedResultsAction = null, CardSource cardSource = null)
        {
            return GameController.SelectAndDestroyCards(hero, cardCriteria, numberOfCards, optional, requiredDecisions, dynamicNumberOfCards, storedResultsAction, cardSource ?? GetCardSource());
        }

        public IEnumerator SelectAndDestroyCards(HeroTurnTakerController hero, Func<Card, bool> cardCriteria, int? numberOfCards, bool optional = false, int? requiredDecisions = null, Func<int> dynamicNumberOfCards = null, List<DestroyCardAction> storedResultsAction = null, CardSource cardSource = null)
        {
            return SelectAndDestroyCards(hero, new LinqCardCriteria(cardCriteria), numberOfCards, optional, requiredDecisions, dynamicNumberOfCards, storedResultsAction, cardSource);
        }

        /// <summary>
        /// Each hero that meets the criteria and has a matching card in play destroys numberOfCards
        /// of their own matching cards (every one when null), of which requiredDecisions must be
        /// destroyed (all when null). The heroes go in the order the decision maker picks;
        /// requiredNumberOfHeroes of them must be picked (all when null).
        /// </summary>
        public IEnumerator EachPlayerDestroysTheirCards(LinqTurnTakerCriteria turnTakerCriteria, LinqCardCriteria cardCriteria, int? numberOfCards = 1, int? requiredDecisions = null, int? requiredNumberOfHeroes = null, List<DestroyCardAction> storedResults = null)
        {
            Func<TurnTaker, Func<Card, bool>> ownCards = tt => c => c.Owner == tt && cardCriteria.Criteria(c);
            LinqTurnTakerCriteria heroes = new LinqTurnTakerCriteria(tt => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame && turnTakerCriteria.Criteria(tt) && GameController.FindCardsWhere(c => c.IsInPlay && ownCards(tt)(c)).Any(), turnTakerCriteria.Description);
            SelectTurnTakersDecision decision = new SelectTurnTakersDecision(GameController, DecisionMaker, heroes, SelectionType.DestroyCard, requiredDecisions: requiredNumberOfHeroes, cardSource: GetCardSource());
            Func<TurnTaker, IEnumerator> destroy = tt => GameController.SelectAndDestroyCards(GameController.FindHeroTurnTakerController(tt.ToHero()), new LinqCardCriteria(cardCriteria, ownCards(tt)), numberOfCards, false, requiredDecisions, null, storedResults, GetCardSource());
            yield return Run(GameController.SelectTurnTakersAndDoAction(decision, destroy, null, GetCardSource()));
        }

        /// <summary>
        /// Every card in play that meets the criteria is destroyed, then the action runs with the
        /// number of cards that were destroyed.
        /// </summary>
        public IEnumerator DestroyCardsAndDoActionBasedOnNumberOfCardsDestroyed(HeroTurnTakerController decisionMaker, Func<Card, bool> cardCriteria, Func<int, IEnumerator> action)
        {
            List<DestroyCardAction> destroyed = new List<DestroyCardAction>();
            LinqCardCriteria criteria = new LinqCardCriteria(c => c.IsInPlayAndNotUnderCard && cardCriteria(c));
            int count = GameController.FindCardsWhere(criteria).Count();
            yield return Run(GameController.SelectAndDestroyCards(decisionMaker, criteria, count, false, null, null, destroyed, GetCardSource()));
            yield return Run(action(GetNumberOfCardsDestroyed(destroyed)));
        }

        public IEnumerator DestroyAnyCardsThatShouldBeDestroyed()
        {
            return GameController.DestroyAnyCardsThatShouldBeDestroyed();
        }

        public bool WillBeDestroyed(Card card)
        {
            return GameController.WillBeDestroyed(card);
        }

        public bool DidDestroyCard(DestroyCardAction destroyCard)
        {
            return destroyCard != null && destroyCard.WasCardDestroyed;
        }

        public bool DidDestroyCard(IEnumerable<DestroyCardAction> storedResults)
        {
            return storedResults != null && storedResults.Any(d => d.WasCardDestroyed);
        }

        /// <summary>
        /// Whether at least numberOfCards (1 when null) of the stored actions destroyed a card
        /// that meets the criteria (any card when null).
        /// </summary>
        public bool DidDestroyCards(IEnumerable<DestroyCardAction> storedResults, int? numberOfCards = null, Func<Card, bool> cardCriteria = null)
        {
            if (storedResults == null)
            {
                return false;
            }
            int destroyed = storedResults.Count(d => d.WasCardDestroyed && (cardCriteria == null || cardCriteria(d.CardToDestroy.Card)));
            return destroyed >= (numberOfCards ?? 1);
        }

        public int GetNumberOfCardsDestroyed(IEnumerable<DestroyCardAction> storedResults)
        {
            return storedResults == null ? 0 : storedResults.Count(d => d.WasCardDestroyed);
        }

        /// <summary>
        /// Whether a card that meets the criteria has been destroyed this turn.
        /// </summary>
        public bool HasBeenDestroyedThisTurn(Func<Card, bool> cardCriteria)
        {
            return Journal.DestroyCardEntriesThisTurn().Any(e => cardCriteria(e.Card));
        }

        #endregion Destroying cards

        #region Flipping cards

        public IEnumerator FlipCard(CardController cardToFlip, GameAction actionSource = null, CardSource cardSource = null)
        {
            return GameController.FlipCard(cardToFlip, actionSource, cardSource ?? GetCardSource());
        }

        public IEnumerator SelectAndFlipCards(HeroTurnTakerController decisionMaker, LinqCardCriteria cardCriteria, int numberOfCardsToFlip = 1, bool toFaceDown = true, bool optional = false, int? requiredDecisions = null, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            return GameController.SelectAndFlipCards(decisionMaker, cardCriteria, numberOfCardsToFlip, toFaceDown, optional, requiredDecisions, storedResults, cardSource ?? GetCardSource());
        }

        #endregion Flipping cards

        #region Moving cards

        public IEnumerator MoveCards(IEnumerable<Card> cards, Location destination, bool toBottom = false, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, CardSource cardSource = null, TurnTaker responsibleTurnTaker = null)
        {
            return GameController.MoveCards(TurnTakerController, cards, destination, toBottom, isPutIntoPlay, playIfMovingToPlayArea, cardSource ?? GetCardSource(), responsibleTurnTaker);
        }

        /// <summary>
        /// The hero picks cards that meet the criteria and each goes to the location worked out
        /// for it.
        /// </summary>
        public IEnumerator MoveCards(HeroTurnTakerController hero, LinqCardCriteria cardCriteria, Func<Card, Location> locationBasedOnCard, bool toBottom = false, SelectionType selectionType = SelectionType.MoveCard, int? numberOfCards = null, bool optional = false, int? requiredDecisions = null, bool allowAutoDecide = true, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            return GameController.MoveCards(hero, cardCriteria, locationBasedOnCard, toBottom, selectionType, numberOfCards, optional, requiredDecisions, allowAutoDecide, isPutIntoPlay, playIfMovingToPlayArea, storedResults, cardSource: cardSource ?? GetCardSource());
        }

        /// <summary>
        /// Moves the cards together; storedResults gets every card handed to the move, and a
        /// message tells the players about it when showMessage is set.
        /// </summary>
        public IEnumerator BulkMoveCards(IEnumerable<Card> cards, Location destination, bool toBottom, List<Card> storedResults, bool showMessage = false)
        {
            List<Card> toMove = cards.ToList();
            storedResults.AddRange(toMove);
            yield return Run(GameController.BulkMoveCards(TurnTakerController, toMove, destination, toBottom, GetCardSource()));
            if (showMessage && toMove.Count > 0)
            {
                string text = string.Format("{0} moved {1} to {2}.", Card.Title, toMove.ToCommaList(true, false, c => c.Title), destination.GetFriendlyName());
                yield return Run(GameController.SendMessageAction(text, Priority.Medium, GetCardSource(), toMove));
            }
        }

        /// <summary>
        /// The hero picks a card from the location that meets the criteria and moves it to one of
        /// the destinations (to the bottom of it when toBottom is set).
        /// </summary>
        public IEnumerator SelectCardFromLocationAndMoveIt(HeroTurnTakerController hero, Location location, LinqCardCriteria criteria, IEnumerable<MoveCardDestination> possibleDestinations, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, bool shuffleAfterwards = false, bool optional = false, bool toBottom = false, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            IEnumerable<MoveCardDestination> destinations = toBottom ? possibleDestinations.Select(d => new MoveCardDestination(d.Location, true)).ToList() : possibleDestinations;
            return GameController.SelectCardFromLocationAndMoveIt(hero, location, criteria, destinations, isPutIntoPlay, playIfMovingToPlayArea, shuffleAfterwards, optional, storedResults, cardSource ?? GetCardSource());
        }

        public IEnumerator SelectCardFromLocationAndMoveIt(HeroTurnTakerController hero, Location location, LinqCardCriteria criteria, Location destination, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, bool shuffleAfterwards = false, bool optional = false, bool toBottom = false, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            return SelectCardFromLocationAndMoveIt(hero, location, criteria, new MoveCardDestination[] { new MoveCardDestination(destination) }, isPutIntoPlay, playIfMovingToPlayArea, shuffleAfterwards, optional, toBottom, storedResults, cardSource);
        }

        public IEnumerator SelectCardFromLocationAndMoveIt(HeroTurnTakerController hero, Location location, Func<Card, bool> criteria, Location destination, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, bool shuffleAfterwards = false, bool optional = false, bool toBottom = false, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            return SelectCardFromLocationAndMoveIt(hero, location, new LinqCardCriteria(criteria), destination, isPutIntoPlay, playIfMovingToPlayArea, shuffleAfterwards, optional, toBottom, storedResults, cardSource);
        }

        public IEnumerator SelectCardsFromLocationAndMoveThem(HeroTurnTakerController hero, Location location, int? minNumberOfCards, int maxNumberOfCards, LinqCardCriteria criteria, IEnumerable<MoveCardDestination> possibleDestinations, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, bool shuffleAfterwards = false, bool optional = false, List<SelectCardDecision> storedResults = null, bool autoDecideCard = false)
        {
            return GameController.SelectCardsFromLocationAndMoveThem(hero, location, minNumberOfCards, maxNumberOfCards, criteria, possibleDestinations, isPutIntoPlay, playIfMovingToPlayArea, shuffleAfterwards, optional, storedResults, GetCardSource(), autoDecideCard);
        }

        public IEnumerator SelectLocationAndMoveCard(HeroTurnTakerController hero, Card cardToMove, IEnumerable<MoveCardDestination> possibleDestinations, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, int? offset = null, List<IDecision> decisionSources = null, CardSource cardSource = null)
        {
            return GameController.SelectLocationAndMoveCard(hero, cardToMove, possibleDestinations, isPutIntoPlay, playIfMovingToPlayArea, offset, decisionSources, cardSource ?? GetCardSource());
        }

        public IEnumerator SelectHeroToMoveCardFromTrash(HeroTurnTakerController hero, Func<HeroTurnTakerController, Location> toLocation, bool optionalSelectHero = false, bool optionalMoveCard = true, bool allowAutoDecide = false, bool toBottom = false, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, List<SelectTurnTakerDecision> storedResults = null, CardSource cardSource = null)
        {
            return GameController.SelectHeroToMoveCardFromTrash(hero, toLocation, optionalSelectHero, optionalMoveCard, allowAutoDecide, toBottom, isPutIntoPlay, playIfMovingToPlayArea, storedResults, cardSource ?? GetCardSource());
        }

        public IEnumerator SwitchCardsAtLocations(TurnTakerController tt, Location source, Location destination, bool shuffleSourceAfterwards = false, bool shuffleDestinationAfterwards = false, bool reverseCardOrder = false, CardSource cardSource = null)
        {
            return GameController.SwitchCardsAtLocations(tt, source, destination, shuffleSourceAfterwards, shuffleDestinationAfterwards, reverseCardOrder, cardSource ?? GetCardSource());
        }

        /// <summary>
        /// Whether any of the stored moves went through.
        /// </summary>
        public bool DidMoveCard(IEnumerable<MoveCardAction> storedResults)
        {
            return storedResults != null && storedResults.Any(m => m.IsSuccessful);
        }

        /// <summary>
        /// This card's turn taker plays a card from its trash that meets the criteria, picked by
        /// the decision maker.
        /// </summary>
        public IEnumerator ReviveCardFromTrash(Func<Card, bool> cardCriteria)
        {
            List<SelectCardDecision> decisions = new List<SelectCardDecision>();
            IEnumerable<Card> choices = TurnTaker.Trash.Cards.Where(cardCriteria).ToList();
            yield return Run(GameController.SelectCardAndStoreResults(DecisionMaker, SelectionType.PlayCard, choices, decisions, false, true, cardSource: GetCardSource()));
            Card selected = decisions.Select(d => d.SelectedCard).FirstOrDefault(c => c != null);
            if (selected != null)
            {
                yield return Run(GameController.PlayCard(TurnTakerController, selected, false, cardSource: GetCardSource()));
            }
        }

        #endregion Moving cards

        #region Shuffling

        public IEnumerator ShuffleDeck(TurnTaker turnTaker)
        {
            return GameController.ShuffleCards(turnTaker.Deck, GetCardSource());
        }

        public IEnumerator ShuffleTrashIntoDeck(TurnTaker turnTaker, bool necessaryToPlayCard = false, CardSource cardSource = null)
        {
            return GameController.ShuffleTrashIntoDeck(GameController.FindTurnTakerController(turnTaker), necessaryToPlayCard, cardSource ?? GetCardSource());
        }

        #endregion Shuffling

        #region Revealing cards

        /// <summary>
        /// Reveals numberOfCards cards from the top (or bottom) of the location into their owner's
        /// revealed location, where they stay for the caller; storedResults gets them in reveal
        /// order.
        /// </summary>
        public IEnumerator RevealCards(Location location, int numberOfCards, List<Card> storedResults, bool fromBottom = false, RevealedCardDisplay revealedCardDisplay = RevealedCardDisplay.None)
        {
            RevealCardsAction reveal = new RevealCardsAction(GetCardSource(), location, numberOfCards, fromBottom);
            yield return Run(GameController.DoAction(reveal));
            List<Card> revealed = reveal.RevealedCards.ToList();
            if (storedResults != null)
            {
                storedResults.AddRange(revealed);
            }
            yield return Run(ShowCardsAsRevealed(revealed, revealed, revealedCardDisplay));
        }

        /// <summary>
        /// Reveals cards from the top of the location until numberOfMatches cards meet the
        /// criteria (or the location runs out). The matching cards are played, put into the hand
        /// or put into play, as the flags say (with none set they stay revealed); the others go back
        /// on top of the location (on the bottom when returnToBottom is set), and the location is
        /// shuffled when shuffleReturnedCards is set.
        /// </summary>
        public IEnumerator RevealCards_MoveMatching_ReturnNonMatchingCards(Location location, bool playMatchingCards, bool moveMatchingCardsToHand, bool putMatchingCardsIntoPlay, Func<Card, bool> cardCriteria, int numberOfMatches, string cardDescription, bool shuffleReturnedCards, bool returnToBottom, RevealedCardDisplay revealedCardDisplay = RevealedCardDisplay.None)
        {
            RevealCardsAction reveal = new RevealCardsAction(GetCardSource(), location, cardCriteria, numberOfMatches, false);
            yield return Run(GameController.DoAction(reveal));
            List<Card> matching = reveal.MatchingCards.ToList();
            List<Card> nonMatching = reveal.NonMatchingCards.ToList();
            yield return Run(ShowCardsAsRevealed(reveal.RevealedCards.ToList(), matching, revealedCardDisplay));
            if (matching.Count == 0)
            {
                yield return Run(GameController.SendMessageAction(string.Format("{0} found no {1} in {2}.", Card.Title, cardDescription, location.GetFriendlyName()), Priority.Medium, GetCardSource()));
            }
            foreach (Card card in matching)
            {
                if (playMatchingCards || putMatchingCardsIntoPlay)
                {
                    yield return Run(GameController.PlayCard(GameController.FindTurnTakerController(card.Owner), card, !playMatchingCards, cardSource: GetCardSource()));
                }
                else if (moveMatchingCardsToHand)
                {
                    yield return Run(MoveCard(card, card.Owner.ToHero().Hand));
                }
            }
            yield return Run(ReturnRevealedCards(nonMatching, location, returnToBottom, shuffleReturnedCards));
        }

        /// <summary>
        /// Reveals cards from the top of the location until numberOfMatches cards meet the
        /// criteria (or the location runs out). The hero picks numberOfCardsToMove of the matching
        /// cards and puts them into their hand (into play unless moveToHand is set); every other
        /// revealed card goes back on top of the location, which is shuffled when
        /// shuffleReturnedCards is set. The revealed cards are shown to the players when
        /// showRevealedCards is set.
        /// </summary>
        public IEnumerator RevealCards_SelectSome_MoveThem_ReturnTheRest(HeroTurnTakerController hero, Location location, Func<Card, bool> cardCriteria, int numberOfMatches, int numberOfCardsToMove, bool moveToHand, bool showRevealedCards, bool shuffleReturnedCards, string cardDescription)
        {
            RevealCardsAction reveal = new RevealCardsAction(GetCardSource(), location, cardCriteria, numberOfMatches, false);
            yield return Run(GameController.DoAction(reveal));
            List<Card> revealed = reveal.RevealedCards.ToList();
            List<Card> matching = reveal.MatchingCards.ToList();
            yield return Run(ShowCardsAsRevealed(revealed, revealed, showRevealedCards ? RevealedCardDisplay.ShowRevealedCards : RevealedCardDisplay.None));
            if (matching.Count == 0)
            {
                yield return Run(GameController.SendMessageAction(string.Format("{0} found no {1} in {2}.", Card.Title, cardDescription, location.GetFriendlyName()), Priority.Medium, GetCardSource()));
            }
            else
            {
                Location destination = moveToHand ? hero.HeroTurnTaker.Hand : hero.TurnTaker.PlayArea;
                MoveCardDestination[] destinations = new MoveCardDestination[] { new MoveCardDestination(destination) };
                int toMove = Math.Min(numberOfCardsToMove, matching.Count);
                yield return Run(GameController.SelectCardsFromLocationAndMoveThem(hero, revealed.First().Location, toMove, toMove, new LinqCardCriteria(c => matching.Contains(c), cardDescription, false), destinations, !moveToHand, true, false, false, null, GetCardSource()));
            }
            yield return Run(ReturnRevealedCards(revealed.Where(c => c.Location.IsRevealed).ToList(), location, false, shuffleReturnedCards));
        }

        /// <summary>
        /// Reveals the top two cards of the turn taker's deck; the hero puts one back on top and
        /// the other on the bottom.
        /// </summary>
        public IEnumerator RevealTwoCardsFromTopOfDeck_PutOnTopAndOnBottom(HeroTurnTakerController hero, TurnTaker turnTaker)
        {
            List<Card> revealed = new List<Card>();
            yield return Run(RevealCards(turnTaker.Deck, 2, revealed));
            yield return Run(PutRevealedCardsOnTopAndBottom(hero, revealed, turnTaker.Deck, 1));
        }

        /// <summary>
        /// Reveals the top three cards of the turn taker's deck; the hero puts one back on top and
        /// the other two on the bottom, in the order they pick.
        /// </summary>
        public IEnumerator RevealThreeCardsFromTopOfDeck_PutOneOnTopAndTwoOnBottom(HeroTurnTakerController hero, TurnTakerController turnTakerController)
        {
            List<Card> revealed = new List<Card>();
            yield return Run(RevealCards(turnTakerController.TurnTaker.Deck, 3, revealed));
            yield return Run(PutRevealedCardsOnTopAndBottom(hero, revealed, turnTakerController.TurnTaker.Deck, 1));
        }

        /// <summary>
        /// Puts every card still in the revealed location back on top of the destination, then
        /// shuffles the destination when shuffleDeck is set. onlyMatchingCardsRemain is the
        /// caller's note that what is left are cards it meant to place; they are put back the same
        /// way.
        /// </summary>
        public IEnumerator CleanupRevealedCards(Location revealedLocation, Location destination, bool shuffleDeck = false, bool onlyMatchingCardsRemain = false)
        {
            yield return Run(ReturnRevealedCards(revealedLocation.Cards.ToList(), destination, false, shuffleDeck));
        }

        /// <summary>
        /// The hero picks, one at a time, numberOnTop of the cards to go on top of the deck; the
        /// rest go on the bottom, one at a time in the order the hero picks.
        /// </summary>
        private IEnumerator PutRevealedCardsOnTopAndBottom(HeroTurnTakerController hero, List<Card> cards, Location deck, int numberOnTop)
        {
            List<Card> left = cards.ToList();
            for (int i = 0; left.Count > 0; i++)
            {
                bool toBottom = i >= numberOnTop;
                List<SelectCardDecision> decisions = new List<SelectCardDecision>();
                yield return Run(GameController.SelectCardAndStoreResults(hero, toBottom ? SelectionType.MoveCardOnBottomOfDeck : SelectionType.MoveCardOnDeck, left, decisions, false, true, cardSource: GetCardSource()));
                Card selected = decisions.Select(d => d.SelectedCard).FirstOrDefault(c => c != null);
                if (selected == null)
                {
                    yield break;
                }
                yield return Run(MoveCard(selected, deck, toBottom, decisionSources: decisions.Cast<IDecision>()));
                left.Remove(selected);
            }
        }

        /// <summary>
        /// Puts the cards back on top of (or under) the location together, then shuffles it when
        /// asked.
        /// </summary>
        private IEnumerator ReturnRevealedCards(List<Card> cards, Location location, bool toBottom, bool shuffle)
        {
            if (cards.Count > 0)
            {
                yield return Run(GameController.BulkMoveCards(TurnTakerController, cards, location, toBottom, GetCardSource()));
            }
            if (shuffle)
            {
                yield return Run(GameController.ShuffleCards(location, GetCardSource()));
            }
        }

        /// <summary>
        /// Tells the players which cards were revealed: their names for Message, and the cards
        /// themselves for ShowRevealedCards (all revealed) and ShowMatchingCards (the matching ones).
        /// </summary>
        private IEnumerator ShowCardsAsRevealed(List<Card> revealed, List<Card> matching, RevealedCardDisplay display)
        {
            List<Card> shown = display == RevealedCardDisplay.ShowMatchingCards ? matching : revealed;
            if (display == RevealedCardDisplay.None || shown.Count == 0)
            {
                yield break;
            }
            string text = string.Format("{0} revealed {1}.", Card.Title, shown.ToCommaList(true, false, c => c.Title));
            IEnumerable<Card> associated = display == RevealedCardDisplay.Message ? null : shown;
            yield return Run(GameController.SendMessageAction(text, Priority.Medium, GetCardSource(), associated));
        }

        #endregion Revealing cards
    }
}
