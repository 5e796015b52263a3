using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// The helpers for drawing, discarding, playing, revealing and returning cards. Those the
    /// GameController already has hand on to it with this card as the source; the rest are built
    /// from the engine's own actions and decisions.
    /// </summary>
    public partial class CardController
    {
        #region Drawing

        /// <summary>
        /// The hero draws a card; with no hero given, this card's own hero draws.
        /// </summary>
        public IEnumerator DrawCard(HeroTurnTaker hero = null, bool optional = false, List<Card> storedResults = null)
        {
            return GameController.DrawCard(hero ?? HeroTurnTaker, optional, storedResults, GetCardSource());
        }

        public IEnumerator DrawCards(HeroTurnTakerController hero, int numberOfCards, bool optional = false, bool upTo = false, List<Card> storedResults = null, bool canAutoDraw = true)
        {
            return GameController.DrawCards(hero, numberOfCards, optional, upTo, storedResults, canAutoDraw, GetCardSource());
        }

        /// <summary>
        /// This card's own hero draws that many cards.
        /// </summary>
        public IEnumerator DrawCards(int numberOfCards)
        {
            return DrawCards(HeroTurnTakerController, numberOfCards);
        }

        public IEnumerator SelectHeroToDrawCard(HeroTurnTakerController hero, bool optionalSelectHero = false, bool optionalDrawCard = true, bool allowAutoDecide = false, List<SelectTurnTakerDecision> storedResults = null, int? numberOfCards = null, CardSource cardSource = null)
        {
            return GameController.SelectHeroToDrawCard(hero, optionalSelectHero, optionalDrawCard, allowAutoDecide, storedResults, null, numberOfCards, cardSource ?? GetCardSource());
        }

        public IEnumerator SelectHeroToDrawCards(HeroTurnTakerController hero, int numberOfCards = 1, bool optionalSelectHero = false, bool optionalDrawCards = true, int? requiredDraws = null, bool allowAutoDecide = false, List<SelectTurnTakerDecision> storedResults = null, Func<TurnTaker, bool> additionalCriteria = null)
        {
            return GameController.SelectHeroToDrawCards(hero, numberOfCards, optionalSelectHero, optionalDrawCards, requiredDraws, allowAutoDecide, storedResults, additionalCriteria, GetCardSource());
        }

        /// <summary>
        /// Each active hero that meets the criteria (all of them when none is given) draws a card.
        /// </summary>
        public IEnumerator EachPlayerDrawsACard(Func<HeroTurnTaker, bool> heroCriteria = null, bool optional = false, bool allowAutoDraw = true, List<Card> storedResults = null)
        {
            return EachPlayerDrawsCards(heroCriteria, 1, storedResults, optional, false, allowAutoDraw);
        }

        /// <summary>
        /// Each active hero that meets the criteria draws that many cards.
        /// </summary>
        public IEnumerator EachPlayerDrawsCards(Func<HeroTurnTaker, bool> heroCriteria, int numberOfCards, List<Card> storedResults = null, bool optional = false, bool upTo = false, bool allowAutoDraw = true)
        {
            LinqTurnTakerCriteria criteria = new LinqTurnTakerCriteria(tt => tt.IsHero && (heroCriteria == null || heroCriteria(tt.ToHero())), "heroes");
            return GameController.DrawCards(criteria, numberOfCards, optional, upTo, false, storedResults, allowAutoDraw, GetCardSource());
        }

        #endregion Drawing

        #region Discarding

        public IEnumerator DiscardCard(HeroTurnTakerController player, Card cardToDiscard, IEnumerable<IDecision> decisionSources = null, TurnTaker responsibleTurnTaker = null)
        {
            return GameController.DiscardCard(player, cardToDiscard, decisionSources, responsibleTurnTaker, GetCardSource());
        }

        public IEnumerator SelectAndDiscardCard(HeroTurnTakerController hero, bool optional = false, Func<Card, bool> additionalCriteria = null, List<SelectCardDecision> storedResults = null)
        {
            return GameController.SelectAndDiscardCard(hero, optional, additionalCriteria, storedResults, GetCardSource());
        }

        /// <summary>
        /// The hero discards numberOfCards cards from their hand (any number when null); with no
        /// required number given, every one of them must be discarded.
        /// </summary>
        public IEnumerator SelectAndDiscardCards(HeroTurnTakerController hero, int? numberOfCards, bool optional = false, int? requiredDecisions = null, List<SelectCardDecision> storedResults = null, bool allowAutoDecide = false, GameAction gameAction = null, Func<string> extraInfo = null, LinqCardCriteria cardCriteria = null)
        {
            return GameController.SelectAndDiscardCards(hero, numberOfCards, optional, requiredDecisions, storedResults, allowAutoDecide, null, gameAction, extraInfo, cardCriteria, GetCardSource());
        }

        /// <summary>
        /// Whether the decisions discarded cards: exactly numberOfCards of them when given, else
        /// at least one.
        /// </summary>
        public bool DidDiscardCards(List<SelectCardDecision> storedResults, int? numberOfCards = null)
        {
            int discarded = storedResults.Count(d => d.Completed && d.SelectedCard != null);
            if (numberOfCards.HasValue)
            {
                return discarded == numberOfCards.Value;
            }
            return discarded > 0;
        }

        public IEnumerator DiscardHand(HeroTurnTakerController hero, bool optional = false, List<Card> storedResults = null)
        {
            return GameController.DiscardHand(hero, optional, storedResults, GetCardSource());
        }

        /// <summary>
        /// A card picked at random from the hero's hand is discarded.
        /// </summary>
        public IEnumerator DiscardRandomCardFromHand(HeroTurnTakerController hero, List<Card> storedResults = null)
        {
            Card card = hero.HeroTurnTaker.Hand.Cards.TakeRandom(1, GameController.Game.RNG).FirstOrDefault();
            if (card == null)
            {
                yield break;
            }
            yield return Run(GameController.DiscardCard(hero, card, null, null, GetCardSource()));
            if (storedResults != null)
            {
                storedResults.Add(card);
            }
        }

        public IEnumerator SelectHeroToDiscardCard(HeroTurnTakerController hero, bool optionalSelectHero = false, bool optionalDiscardCard = true, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalHeroCriteria = null, Func<Card, bool> additionalCardCriteria = null, List<SelectTurnTakerDecision> storedResultsTurnTaker = null, List<SelectCardDecision> storedResultsCard = null)
        {
            return GameController.SelectHeroToDiscardCard(hero, optionalSelectHero, optionalDiscardCard, allowAutoDecide, additionalHeroCriteria, additionalCardCriteria, storedResultsTurnTaker, storedResultsCard, GetCardSource());
        }

        public IEnumerator SelectHeroToDiscardCards(HeroTurnTakerController hero, int minNumberOfCards, int? maxNumberOfCards, bool optionalSelectHero = false, bool optionalDiscardCard = true, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalHeroCriteria = null, Func<Card, bool> additionalCardCriteria = null, List<SelectTurnTakerDecision> storedResultsTurnTaker = null, List<SelectCardDecision> storedResultsCard = null)
        {
            return GameController.SelectHeroToDiscardCards(hero, minNumberOfCards, maxNumberOfCards, optionalSelectHero, optionalDiscardCard, allowAutoDecide, additionalHeroCriteria, additionalCardCriteria, storedResultsTurnTaker, storedResultsCard, GetCardSource());
        }

        /// <summary>
        /// A hero is chosen (optional: the choice may be skipped) and discards their hand.
        /// </summary>
        public IEnumerator SelectHeroToDiscardTheirHand(HeroTurnTakerController decisionMaker, bool optional = false, bool optionalDiscardCards = true, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalHeroCriteria = null, List<SelectTurnTakerDecision> storedResults = null, List<Card> storedResultsCards = null)
        {
            return GameController.SelectHeroToDiscardTheirHand(decisionMaker, optional, optionalDiscardCards, allowAutoDecide, additionalHeroCriteria, storedResults, storedResultsCards, GetCardSource());
        }

        /// <summary>
        /// Each active hero discards between minNumberOfCards and maxNumberOfCards cards (any
        /// number when null) from their hand. With showCounter, the total discarded so far is
        /// shown after each hero.
        /// </summary>
        public IEnumerator EachPlayerDiscardsCards(int minNumberOfCards, int? maxNumberOfCards, List<SelectCardDecision> storedResults = null, bool allowAutoDecide = false, LinqCardCriteria cardCriteria = null, bool showCounter = false)
        {
            List<SelectCardDecision> decisions = storedResults ?? new List<SelectCardDecision>();
            return EachActiveHeroInChosenOrder(DecisionMaker, SelectionType.DiscardCard, null, null, hero => EachPlayerDiscardsCardsFor(hero, minNumberOfCards, maxNumberOfCards, decisions, allowAutoDecide, cardCriteria, showCounter));
        }

        private IEnumerator EachPlayerDiscardsCardsFor(HeroTurnTakerController hero, int minNumberOfCards, int? maxNumberOfCards, List<SelectCardDecision> decisions, bool allowAutoDecide, LinqCardCriteria cardCriteria, bool showCounter)
        {
            yield return Run(GameController.SelectAndDiscardCards(hero, maxNumberOfCards, false, minNumberOfCards, decisions, allowAutoDecide, null, null, null, cardCriteria, GetCardSource()));
            if (showCounter)
            {
                int discarded = decisions.Count(d => d.Completed && d.SelectedCard != null);
                yield return Run(GameController.SendMessageAction("Cards discarded so far: " + discarded + ".", Priority.Medium, GetCardSource()));
            }
        }

        /// <summary>
        /// Each active hero, in the order the decision maker picks, discards every card in their
        /// hand that meets the criteria.
        /// </summary>
        public IEnumerator EachPlayerDiscardsSpecificCards(HeroTurnTakerController decisionMaker, LinqCardCriteria cardCriteria, bool allowAutoDecide = false)
        {
            return EachActiveHeroInChosenOrder(decisionMaker, SelectionType.DiscardCard, null, null, hero => GameController.SelectHeroCardsInHandAndDiscardThem(hero, new LinqCardCriteria(cardCriteria, c => c.Location == hero.HeroTurnTaker.Hand), allowAutoDecide, null, GetCardSource()));
        }

        /// <summary>
        /// The top card of the location goes to its owner's trash (the trash is shuffled back into
        /// an empty deck first).
        /// </summary>
        public IEnumerator DiscardTopCard(Location location, List<Card> storedResults = null, TurnTaker responsibleTurnTaker = null)
        {
            return GameController.DiscardTopCard(location, storedResults, GetCardSource(), responsibleTurnTaker);
        }

        public IEnumerator DiscardTopCards(Location location, int amount, List<Card> storedResults = null)
        {
            return GameController.DiscardTopCards(location, amount, storedResults, GetCardSource());
        }

        /// <summary>
        /// The top numberOfCards cards of the turn taker's deck go to its trash. When optional,
        /// the turn taker's hero (or this card's decision maker) may decline; with showMessage
        /// the discarded cards are named afterwards.
        /// </summary>
        public IEnumerator DiscardCardsFromTopOfDeck(TurnTakerController turnTakerController, int numberOfCards, bool optional = false, List<Card> storedResults = null, bool showMessage = false, TurnTaker responsibleTurnTaker = null)
        {
            if (optional)
            {
                HeroTurnTakerController decider = turnTakerController.IsHero ? turnTakerController.ToHero() : DecisionMaker;
                YesNoAmountDecision yesNo = new YesNoAmountDecision(GameController, decider, SelectionType.DiscardFromDeck, numberOfCards, false, false, null, GetCardSource());
                yield return Run(GameController.MakeDecisionAction(yesNo));
                if (!GameController.DidAnswerYes(yesNo))
                {
                    yield break;
                }
            }
            List<Card> discarded = new List<Card>();
            for (int i = 0; i < numberOfCards; i++)
            {
                yield return Run(GameController.DiscardTopCard(turnTakerController.TurnTaker.Deck, discarded, GetCardSource(), responsibleTurnTaker));
            }
            if (storedResults != null)
            {
                storedResults.AddRange(discarded);
            }
            if (showMessage && discarded.Count > 0)
            {
                string text = string.Format("{0} discards {1} from the top of {2}'s deck.", Card.Title, discarded.Select(c => c.Title).ToCommaList(true), turnTakerController.Name);
                yield return Run(GameController.SendMessageAction(text, Priority.Medium, GetCardSource(), discarded));
            }
        }

        #endregion Discarding

        #region Playing

        public IEnumerator PlayCard(Card cardToPlay, bool isPutIntoPlay = false, bool? optional = null, bool showMessage = false)
        {
            return GameController.PlayCard(TurnTakerController, cardToPlay, isPutIntoPlay, optional, showMessage, GetCardSource());
        }

        public IEnumerator SelectAndPlayCard(HeroTurnTakerController hero, Func<Card, bool> criteria, bool optional = false, bool isPutIntoPlay = false, string noValidCardsMessage = null)
        {
            return GameController.SelectAndPlayCard(hero, criteria, optional, isPutIntoPlay, GetCardSource(), noValidCardsMessage);
        }

        public IEnumerator SelectAndPlayCardFromHand(HeroTurnTakerController hero, bool optional = true, List<SelectCardDecision> storedResults = null, Func<Card, bool> cardCriteria = null, bool isPutIntoPlay = false, string criteriaDescription = null)
        {
            return GameController.SelectAndPlayCardFromHand(hero, optional, storedResults, cardCriteria, isPutIntoPlay, criteriaDescription, GetCardSource());
        }

        public IEnumerator SelectAndPlayCardsFromHand(HeroTurnTakerController hero, int numberOfCards, bool optional, int? requiredCards = null, Func<Card, bool> cardCriteria = null, string criteriaDescription = null, bool isPutIntoPlay = false, List<SelectCardDecision> storedResults = null)
        {
            return GameController.SelectAndPlayCardsFromHand(hero, numberOfCards, optional, requiredCards, cardCriteria, isPutIntoPlay, storedResults, GetCardSource(), criteriaDescription);
        }

        public IEnumerator SelectHeroToPlayCard(HeroTurnTakerController hero, bool optionalSelectHero = false, bool optionalPlayCard = true, bool allowAutoDecide = false, List<SelectTurnTakerDecision> storedResultsTurnTaker = null, List<SelectCardDecision> storedResultsSelectCard = null, Func<TurnTaker, bool> additionalCriteria = null)
        {
            return GameController.SelectHeroToPlayCard(hero, optionalSelectHero, optionalPlayCard, allowAutoDecide, additionalCriteria, storedResultsTurnTaker, storedResultsSelectCard, GetCardSource());
        }

        /// <summary>
        /// The decision maker plays, in the order they choose, the cards that meet the criteria:
        /// all of them, or numberOfCards of them. With showCount, the number to be played is
        /// announced first.
        /// </summary>
        public IEnumerator PlayCards(HeroTurnTakerController decisionMaker, Func<Card, bool> cardCriteria, bool optional = false, bool showMessageWhenNoValidCard = false, int? numberOfCards = null, List<SelectCardDecision> storedResults = null, bool showCount = false, TurnTaker responsibleTurnTaker = null, string cardCriteriaDescription = null)
        {
            string description = cardCriteriaDescription ?? "cards";
            int count = GameController.FindCardsWhere(cardCriteria).Count();
            if (count == 0)
            {
                if (showMessageWhenNoValidCard)
                {
                    yield return Run(GameController.SendMessageAction("There are no " + description + " to play.", Priority.Medium, GetCardSource()));
                }
                yield break;
            }
            if (showCount)
            {
                int toPlay = numberOfCards.HasValue ? Math.Min(numberOfCards.Value, count) : count;
                yield return Run(GameController.SendMessageAction(string.Format("{0} plays {1} {2}.", Card.Title, toPlay, description), Priority.Medium, GetCardSource()));
            }
            SelectCardsDecision decision = new SelectCardsDecision(GameController, decisionMaker, cardCriteria, SelectionType.PlayCard, numberOfCards, optional, optional ? 0 : (int?)null, cardSource: GetCardSource());
            yield return Run(GameController.SelectCardsAndDoAction(decision, d => GameController.PlayCard(GameController.FindTurnTakerController(d.SelectedCard.Owner), d.SelectedCard, false, null, false, GetCardSource(), responsibleTurnTaker ?? TurnTaker), storedResults, null, GetCardSource()));
        }

        /// <summary>
        /// The turn taker plays the top card of their deck, numberOfCards times, shuffling the
        /// trash into an empty deck first. When optional, the turn taker's hero (or this card's
        /// decision maker) is asked first. The lists, when given, receive the cards that left the
        /// deck by being played, whether each card was a limited card already in play, and the
        /// answer to the optional question.
        /// </summary>
        public IEnumerator PlayTopCardOfDeck(TurnTakerController turnTakerController, bool optional = false, int numberOfCards = 1, bool showMessage = false, List<Card> playedCards = null, List<bool> isLimitedAndInPlay = null, List<bool> optionalAnswerWasYes = null, bool isPutIntoPlay = false, TurnTaker revealingTurnTaker = null)
        {
            if (optional)
            {
                HeroTurnTakerController decider = turnTakerController.IsHero ? turnTakerController.ToHero() : DecisionMaker;
                YesNoAmountDecision yesNo = new YesNoAmountDecision(GameController, decider, SelectionType.PlayTopCard, numberOfCards, false, false, null, GetCardSource());
                yield return Run(GameController.MakeDecisionAction(yesNo));
                bool yes = GameController.DidAnswerYes(yesNo);
                if (optionalAnswerWasYes != null)
                {
                    optionalAnswerWasYes.Add(yes);
                }
                if (!yes)
                {
                    yield break;
                }
            }
            TurnTaker owner = turnTakerController.TurnTaker;
            for (int i = 0; i < numberOfCards; i++)
            {
                if (owner.Deck.IsEmpty && owner.Trash.HasCards)
                {
                    yield return Run(GameController.ShuffleTrashIntoDeck(turnTakerController, true, GetCardSource()));
                }
                Card card = owner.Deck.TopCard;
                if (card == null)
                {
                    break;
                }
                if (isLimitedAndInPlay != null)
                {
                    isLimitedAndInPlay.Add(GameController.IsLimitedAndInPlay(card));
                }
                yield return Run(GameController.PlayCard(turnTakerController, card, isPutIntoPlay, null, showMessage, GetCardSource(), revealingTurnTaker));
                if (playedCards != null && card.Location != owner.Deck)
                {
                    playedCards.Add(card);
                }
            }
        }

        /// <summary>
        /// Going round the turn order from the given turn taker, each turn taker that meets the
        /// criteria plays the top card of their deck.
        /// </summary>
        public IEnumerator PlayTopCardOfEachDeckInTurnOrder(TurnTakerController startingTurnTakerController, Func<TurnTakerController, bool> turnTakerCriteria, TurnTaker responsibleTurnTaker = null)
        {
            List<TurnTakerController> turnOrder = GameController.TurnTakerControllers.ToList();
            int start = Math.Max(0, turnOrder.IndexOf(startingTurnTakerController));
            for (int i = 0; i < turnOrder.Count; i++)
            {
                TurnTakerController turnTakerController = turnOrder[(start + i) % turnOrder.Count];
                if (turnTakerCriteria(turnTakerController))
                {
                    yield return Run(PlayTopCardOfDeck(turnTakerController, revealingTurnTaker: responsibleTurnTaker));
                }
            }
        }

        /// <summary>
        /// This card's turn taker plays the card with that identifier from the location.
        /// </summary>
        public IEnumerator PlayCardFromLocation(Location location, string identifier, bool shuffleAfterwards = true, List<Card> storedResults = null, bool isPutIntoPlay = false, bool showMessageIfFailed = true)
        {
            return PlayCardFromLocations(new Location[] { location }, identifier, shuffleAfterwards, storedResults, isPutIntoPlay, showMessageIfFailed);
        }

        /// <summary>
        /// This card's turn taker plays the first card with that identifier found in the
        /// locations, taken in order. Searched decks are shuffled afterwards when asked; when no
        /// such card is there, a message says so if asked.
        /// </summary>
        public IEnumerator PlayCardFromLocations(IEnumerable<Location> locations, string identifier, bool shuffleAfterwards = true, List<Card> storedResults = null, bool isPutIntoPlay = false, bool showMessageIfFailed = true)
        {
            Card card = locations.SelectMany(l => l.Cards.Reverse()).FirstOrDefault(c => c.Identifier == identifier);
            if (card != null)
            {
                yield return Run(GameController.PlayCard(TurnTakerController, card, isPutIntoPlay, null, false, GetCardSource()));
                if (storedResults != null)
                {
                    storedResults.Add(card);
                }
            }
            else if (showMessageIfFailed)
            {
                Card any = GameController.FindCardsWhere(c => c.Identifier == identifier, false).FirstOrDefault();
                string title = any != null ? any.Title : identifier;
                string where = locations.Select(l => l.GetFriendlyName()).ToCommaList(false, true);
                yield return Run(GameController.SendMessageAction(title + " is not in " + where + ".", Priority.Medium, GetCardSource()));
            }
            if (shuffleAfterwards)
            {
                foreach (Location deck in locations.Where(l => l.IsDeck))
                {
                    yield return Run(GameController.ShuffleCards(deck, GetCardSource()));
                }
            }
        }

        /// <summary>
        /// This card's turn taker plays numberOfCards cards with that identifier from the location.
        /// </summary>
        public IEnumerator PlayCardsFromLocation(Location location, string identifier, int numberOfCards)
        {
            Card any = GameController.FindCardsWhere(c => c.Identifier == identifier, false).FirstOrDefault();
            LinqCardCriteria criteria = new LinqCardCriteria(c => c.Identifier == identifier, any != null ? any.Title : identifier, false);
            return PlayCardsFromLocation(location, criteria, true, true, numberOfCards);
        }

        /// <summary>
        /// This card's turn taker plays the cards in the location that meet the criteria, from the
        /// top: all of them, or numberOfCards of them. A searched deck is shuffled afterwards when
        /// asked; when no such card is there, a message says so if asked.
        /// </summary>
        public IEnumerator PlayCardsFromLocation(Location location, LinqCardCriteria cardCriteria, bool shuffleAfterwards = true, bool showMessageIfFailed = true, int? numberOfCards = null)
        {
            List<Card> played = new List<Card>();
            while (!numberOfCards.HasValue || played.Count < numberOfCards.Value)
            {
                Card card = location.Cards.Reverse().FirstOrDefault(c => cardCriteria.Criteria(c) && !played.Contains(c));
                if (card == null)
                {
                    break;
                }
                played.Add(card);
                yield return Run(GameController.PlayCard(TurnTakerController, card, false, null, false, GetCardSource()));
            }
            if (played.Count == 0 && numberOfCards != 0 && showMessageIfFailed)
            {
                string text = "There are no " + cardCriteria.GetDescription() + " in " + location.GetFriendlyName() + ".";
                yield return Run(GameController.SendMessageAction(text, Priority.Medium, GetCardSource()));
            }
            if (shuffleAfterwards && location.IsDeck && numberOfCards != 0)
            {
                yield return Run(GameController.ShuffleCards(location, GetCardSource()));
            }
        }

        #endregion Playing

        #region Revealing

        /// <summary>
        /// Cards are revealed from the location until numberOfMatches of them meet the criteria.
        /// Those are played (or put into play), then the other revealed cards go back to the
        /// location, which is shuffled afterwards when asked. With showRevealMessage, the revealed
        /// cards are named (or the lack of a match is told).
        /// </summary>
        public IEnumerator RevealCards_PlayCard_ReturnNonMatchingCards(Location location, Func<Card, bool> cardCriteria, int numberOfMatches, string cardDescription, bool shuffleRemainingIntoDeck_AfterPlay = true, bool showRevealMessage = true, bool isPutIntoPlay = false)
        {
            RevealCardsAction reveal = new RevealCardsAction(GetCardSource(), location, cardCriteria, numberOfMatches, false);
            yield return Run(DoAction(reveal));
            List<Card> matches = reveal.MatchingCards.ToList();
            if (showRevealMessage && reveal.RevealedCards.Any())
            {
                string text = matches.Count > 0
                    ? string.Format("{0} reveals {1}.", Card.Title, reveal.RevealedCards.Select(c => c.Title).ToCommaList(true))
                    : string.Format("No {0} were revealed from {1}.", cardDescription, location.GetFriendlyName());
                yield return Run(GameController.SendMessageAction(text, Priority.Medium, GetCardSource(), reveal.RevealedCards));
            }
            foreach (Card card in matches)
            {
                yield return Run(GameController.PlayCard(GameController.FindTurnTakerController(card.Owner), card, isPutIntoPlay, null, false, GetCardSource(), TurnTaker));
            }
            List<Card> remaining = reveal.RevealedCards.Where(c => c.Location.IsRevealed).ToList();
            if (remaining.Count > 0)
            {
                yield return Run(BulkMoveCards(remaining, location));
            }
            if (shuffleRemainingIntoDeck_AfterPlay && location.IsDeck)
            {
                yield return Run(GameController.ShuffleCards(location, GetCardSource()));
            }
        }

        /// <summary>
        /// numberOfCards cards (the whole location when null) are revealed; those that meet the
        /// criteria are put into play (or played), the rest go to their owner's trash. The lists,
        /// when given, receive the revealed, played and discarded cards.
        /// </summary>
        public IEnumerator RevealCards_PutSomeIntoPlay_DiscardRemaining(Location location, int? numberOfCards, LinqCardCriteria cardCriteria, bool isPutIntoPlay = true, List<Card> revealedCards = null, List<Card> playedCards = null, List<Card> discardedCards = null, bool fromBottom = false, TurnTaker responsibleTurnTaker = null)
        {
            RevealCardsAction reveal = new RevealCardsAction(GetCardSource(), location, numberOfCards ?? location.NumberOfCards, fromBottom);
            yield return Run(DoAction(reveal));
            List<Card> revealed = reveal.RevealedCards.ToList();
            if (revealedCards != null)
            {
                revealedCards.AddRange(revealed);
            }
            foreach (Card card in revealed.Where(c => cardCriteria.Criteria(c)))
            {
                yield return Run(GameController.PlayCard(GameController.FindTurnTakerController(card.Owner), card, isPutIntoPlay, null, false, GetCardSource(), responsibleTurnTaker ?? TurnTaker));
                if (playedCards != null)
                {
                    playedCards.Add(card);
                }
            }
            foreach (Card card in revealed.Where(c => c.Location.IsRevealed))
            {
                yield return Run(MoveCard(card, card.Owner.Trash, responsibleTurnTaker: responsibleTurnTaker));
                if (discardedCards != null)
                {
                    discardedCards.Add(card);
                }
            }
        }

        /// <summary>
        /// The top card of the turn taker's deck is revealed, and this card's decision maker
        /// either plays it or discards it. With showMessage, the revealed card is named.
        /// </summary>
        public IEnumerator RevealCard_PlayItOrDiscardIt(TurnTaker turnTaker, bool showMessage = false)
        {
            if (turnTaker.Deck.IsEmpty && turnTaker.Trash.HasCards)
            {
                yield return Run(GameController.ShuffleTrashIntoDeck(GameController.FindTurnTakerController(turnTaker), false, GetCardSource()));
            }
            RevealCardsAction reveal = new RevealCardsAction(GetCardSource(), turnTaker.Deck, 1, false);
            yield return Run(DoAction(reveal));
            Card card = reveal.RevealedCards.FirstOrDefault();
            if (card == null)
            {
                yield break;
            }
            if (showMessage)
            {
                yield return Run(GameController.SendMessageAction(string.Format("{0} reveals {1}.", Card.Title, card.Title), Priority.Medium, GetCardSource(), new Card[] { card }));
            }
            YesNoCardDecision yesNo = new YesNoCardDecision(GameController, DecisionMaker, SelectionType.PlayCard, card, null, GetCardSource());
            yield return Run(GameController.MakeDecisionAction(yesNo));
            if (GameController.DidAnswerYes(yesNo))
            {
                yield return Run(GameController.PlayCard(GameController.FindTurnTakerController(turnTaker), card, false, null, false, GetCardSource(), TurnTaker));
            }
            if (card.Location.IsRevealed)
            {
                yield return Run(MoveCard(card, card.Owner.Trash, decisionSources: new IDecision[] { yesNo }, responsibleTurnTaker: TurnTaker));
            }
        }

        #endregion Revealing

        #region Moving between hand, deck and play

        public IEnumerator SelectAndReturnCardsToPlayersHands(HeroTurnTakerController hero, int numberOfCards, Func<Card, bool> cardCriteria, bool optional, int? requiredDecisions, List<SelectCardDecision> storedResults, string cardTypeDescription)
        {
            return GameController.SelectAndReturnCardsToPlayersHands(hero, numberOfCards, cardCriteria, optional, requiredDecisions, storedResults, cardTypeDescription, null, GetCardSource());
        }

        /// <summary>
        /// Every hero card in play that meets the criteria goes back to its owner's hand; this
        /// card itself only when includeThisCard is set.
        /// </summary>
        public IEnumerator ReturnCardsInPlayToOwnersHand(LinqCardCriteria cardCriteria, bool includeThisCard = false)
        {
            IEnumerable<Card> cards = GameController.FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.Owner.IsHero && cardCriteria.Criteria(c) && (includeThisCard || c != Card));
            foreach (Card card in cards)
            {
                yield return Run(MoveCard(card, card.Owner.ToHero().Hand));
            }
        }

        /// <summary>
        /// Each active hero (at least requiredNumberOfHeroes of them, all when null) moves between
        /// minNumberOfCards and maxNumberOfCards cards that meet the criteria from their own
        /// location to one of their own destinations.
        /// </summary>
        public IEnumerator EachPlayerMovesCards(int minNumberOfCards, int maxNumberOfCards, SelectionType selectionType, LinqCardCriteria cardCriteria, Func<HeroTurnTaker, Location> fromLocation, Func<HeroTurnTaker, IEnumerable<MoveCardDestination>> destinations, int? requiredNumberOfHeroes = null, List<SelectCardDecision> storedResults = null, bool isPutIntoPlay = false)
        {
            return EachActiveHeroInChosenOrder(DecisionMaker, selectionType, null, requiredNumberOfHeroes, hero => GameController.SelectCardsFromLocationAndMoveThem(hero, fromLocation(hero.HeroTurnTaker), minNumberOfCards, maxNumberOfCards, cardCriteria, destinations(hero.HeroTurnTaker), isPutIntoPlay, true, false, false, storedResults, GetCardSource()));
        }

        public IEnumerator EachPlayerMayMoveACardFromTheirTrashToTheTopOfTheirDeck(LinqCardCriteria cardCriteria)
        {
            return EachActiveHeroInChosenOrder(DecisionMaker, SelectionType.MoveCardOnDeck, null, null, hero => GameController.SelectCardFromLocationAndMoveIt(hero, hero.HeroTurnTaker.Trash, cardCriteria, new MoveCardDestination[] { new MoveCardDestination(hero.HeroTurnTaker.Deck) }, false, true, false, true, null, GetCardSource()));
        }

        #endregion Moving between hand, deck and play

        #region Each player

        /// <summary>
        /// Each active hero that meets the criteria does the action once, in the order the
        /// decision maker picks; once requiredNumberOfHeroes have, the rest may be skipped.
        /// </summary>
        private IEnumerator EachActiveHeroInChosenOrder(HeroTurnTakerController decisionMaker, SelectionType selectionType, Func<HeroTurnTaker, bool> heroCriteria, int? requiredNumberOfHeroes, Func<HeroTurnTakerController, IEnumerator> action)
        {
            LinqTurnTakerCriteria criteria = new LinqTurnTakerCriteria(tt => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame && (heroCriteria == null || heroCriteria(tt.ToHero())), "active heroes");
            SelectTurnTakersDecision decision = new SelectTurnTakersDecision(GameController, decisionMaker, criteria, selectionType, requiredDecisions: requiredNumberOfHeroes, cardSource: GetCardSource());
            return GameController.SelectTurnTakersAndDoAction(decision, tt => action(GameController.FindHeroTurnTakerController(tt.ToHero())), null, GetCardSource());
        }

        #endregion Each player
    }
}
