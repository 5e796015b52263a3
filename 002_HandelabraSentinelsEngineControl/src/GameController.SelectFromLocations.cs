/*
 * Partial GameController methods that run player choices: picking cards from a location and moving
 * each one, picking a destination, a location, a set of cards, a damage type, or a hero who then
 * discards. Every method is a coroutine, and each nested coroutine is either started through Unity
 * or run to completion on the spot, depending on UseUnityCoroutines.
 * SelectCardsFromLocationAndMoveThem builds a card decision and hands each chosen card to
 * SelectLocationAndMoveCard, which settles on one destination and calls MoveCard. Decisions are
 * added to caller-supplied storedResults lists, and SelectHeroToDiscardCard(s) depend on this,
 * reading the completed hero decision before starting the discard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Card = Handelabra.Sentinels.Engine.Model.Card;

namespace Handelabra.Sentinels.Engine.Controller
{
    public partial class GameController
    {
        /// <summary>
        /// Works in stages: it copies the destinations, picks a SelectionType that describes the
        /// prompt, filters the location's cards, posts any notice, runs a single-card or multi-card
        /// decision whose action moves each chosen card, and can shuffle the location at the end.
        /// </summary>
        public IEnumerator SelectCardsFromLocationAndMoveThem(HeroTurnTakerController hero, Location location, int? minNumberOfCards, int maxNumberOfCards, LinqCardCriteria criteria, IEnumerable<MoveCardDestination> possibleDestinations, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, bool shuffleAfterwards = false, bool optional = false, List<SelectCardDecision> storedResults = null, CardSource cardSource = null, bool autoDecideCard = false)
        {
            // The destinations are copied into a list so that Count and First below read a fixed
            // set and do not re-enumerate the caller's sequence.
            var destinations = new List<MoveCardDestination>();
            destinations.AddRange(possibleDestinations);

            // A null storedResults is swapped for a local list, so the later Add calls never hit
            // null; the caller then has no way to read those results.
            if( storedResults == null )
            {
                storedResults = new List<SelectCardDecision>();
            }

            // SearchLocation stays the type unless there is exactly one destination or the source
            // is a deck or trash. For example, one destination that is a hand, with a source in
            // play, gives ReturnToHand.
            SelectionType selectionType = SelectionType.SearchLocation;
            if (destinations.Count() == 1)
            {
                var destination = destinations.First();
                // A move into a hand is worded by where the card comes from: ReturnToHand if the
                // source is in play, otherwise MoveCardToHand.
                if (destination.Location.Name == LocationName.Hand)
                {
                    if (location.IsInPlay)
                    {
                        selectionType = SelectionType.ReturnToHand;
                    }
                    else
                    {
                        selectionType = SelectionType.MoveCardToHand;
                    }
                }
                else if (destination.Location.Name == LocationName.Deck)
                {
                    // The single deck destination's ToBottom flag picks between the bottom-of-deck
                    // and top-of-deck types.
                    if (destination.ToBottom)
                    {
                        selectionType = SelectionType.MoveCardOnBottomOfDeck;
                    }
                    else
                    {
                        selectionType = SelectionType.MoveCardOnDeck;
                    }
                }
                else if (destination.Location.Name == LocationName.Trash)
                {
                    selectionType = SelectionType.MoveCardToTrash;
                }
                else if (destination.Location.Name == LocationName.PlayArea)
                {
                    // isPutIntoPlay separates putting a card into play from playing it, matching
                    // the flag later passed to CanPlayCard and MoveCard.
                    if (isPutIntoPlay)
                    {
                        selectionType = SelectionType.PutIntoPlay;
                    }
                    else
                    {
                        selectionType = SelectionType.PlayCard;
                    }
                }
                else if (destination.Location.Name == LocationName.UnderCard)
                {
                    // A move under a card uses the generic MoveCard type; any other single
                    // destination name leaves SearchLocation.
                    selectionType = SelectionType.MoveCard;
                }
            }
            else if (location.Name == LocationName.Deck)
            {
                // With zero or several destinations, the type comes from the source location
                // instead, so a deck gives SearchDeck and a trash SearchTrash.
                selectionType = SelectionType.SearchDeck;
            }
            else if (location.Name == LocationName.Trash)
            {
                selectionType = SelectionType.SearchTrash;
            }

            // An empty location goes straight to the "contains no cards" message in the last
            // branch, and that branch never shuffles.
            if (location.Cards.Count() > 0)
            {
                // The card must still be in this location as well as match the criteria, so cards
                // that match but sit elsewhere are not offered.
                Func<Card, bool> fullCriteria = (Card card) => card.Location == location && criteria.Criteria(card);
                // This test uses the criteria before the playability filter below is added, so
                // only the location and criteria decide which message branch runs.
                if(location.Cards.Any(fullCriteria))
                {
                    // Playability is required only when every destination is a play area. With
                    // mixed destinations, unplayable cards stay selectable because
                    // SelectLocationAndMoveCard removes the play areas for them and sends them
                    // elsewhere.
                    if (destinations.All(d => d.Location.Name == LocationName.PlayArea))
                    {
                        fullCriteria = (Card card) => CanPlayCard(FindCardController(card), isPutIntoPlay) == CanPlayCardResult.CanPlay && card.Location == location && criteria.Criteria(card);
                    }
                    IEnumerable<Card> choices = FindCardsWhere(fullCriteria, true);

                    // A minimum of zero also makes the choice optional. For example, min 0 with
                    // optional false gives firstOptional true.
                    bool firstOptional = optional || (minNumberOfCards.HasValue && minNumberOfCards.Value == 0);
                    // When exactly one card qualifies and the choice is required, the player is
                    // told it was the only one. The decision below still runs for that card.
                    if (choices.Count() == 1 && !firstOptional)
                    {
                        IEnumerator e = SendMessageAction(choices.FirstOrDefault().Title + " was the only " + criteria.GetDescription(false) + " in " + location.GetFriendlyName() + ".", Priority.Medium, cardSource, new Card[] { choices.FirstOrDefault() });
                        if (UseUnityCoroutines)
                        {
                            yield return StartCoroutine(e);
                        }
                        else
                        {
                            ExhaustCoroutine(e);
                            yield return null;
                        }
                    }

                    // Each selected card is passed on with its own decision as the decision
                    // source, and the decision's SelectionTypeOrdinal is used as the offset
                    // argument.
                    Func<SelectCardDecision, IEnumerator> action = d => SelectLocationAndMoveCard(hero, d.SelectedCard, possibleDestinations, isPutIntoPlay, playIfMovingToPlayArea, d.SelectionTypeOrdinal, d.ToEnumerable<IDecision>().ToList(), cardSource);
                    // A maximum of one uses a single-card decision whose optional flag is
                    // firstOptional. Larger maximums use SelectCardsDecision, which takes optional
                    // and minNumberOfCards as two separate values.
                    if (maxNumberOfCards == 1)
                    {
                        SelectCardDecision cardSelector = new SelectCardDecision(this, hero, selectionType, choices, firstOptional, false, fullCriteria, null, null, null, null, cardSource);
                        // Auto-decide is set up before the decision is handed to
                        // SelectCardAndDoAction, so that the decision can already be resolved by
                        // the time it runs.
                        if (autoDecideCard)
                        {
                            cardSelector.AllowAutoDecide = true;
                            cardSelector.AutoDecide();
                        }

                        // The decision is stored before it runs, so the list holds it whether or
                        // not a card ends up selected.
                        if (storedResults != null)
                        {
                            storedResults.Add(cardSelector);
                        }

                        IEnumerator selectE = SelectCardAndDoAction(cardSelector, action);
                        if (UseUnityCoroutines)
                        {
                            yield return StartCoroutine(selectE);
                        }
                        else
                        {
                            ExhaustCoroutine(selectE);
                            yield return null;
                        }
                    }
                    else
                    {
                        // Unlike the single-card path, the multi-card decision is not added here;
                        // storedResults is handed to SelectCardsAndDoAction instead.
                        SelectCardsDecision cardSelector = new SelectCardsDecision(this, hero, fullCriteria, selectionType, maxNumberOfCards, optional, minNumberOfCards, false, false, false, null, null, null, cardSource);
                        if (autoDecideCard)
                        {
                            cardSelector.AllowAutoDecide = true;
                            cardSelector.AutoDecide();
                        }
                        // IncludeOffset is turned on only for the two deck-placement types, where
                        // a position in the deck matters.
                        if(selectionType == SelectionType.MoveCardOnDeck || selectionType == SelectionType.MoveCardOnBottomOfDeck)
                        {
                            cardSelector.IncludeOffset = true;
                        }

                        IEnumerator enumerator = SelectCardsAndDoAction(cardSelector, action, storedResults, null, cardSource);

                        if (UseUnityCoroutines)
                        {
                            yield return StartCoroutine(enumerator);
                        }
                        else
                        {
                            ExhaustCoroutine(enumerator);
                            yield return null;
                        }
                    }
                }
                else
                {
                    // GetDescription(true) can return null, and "valid cards" then fills the
                    // message.
                    string criteriaString = criteria.GetDescription(true);
                    if (criteriaString == null)
                    {
                        criteriaString = "valid cards";
                    }

                    IEnumerator e = SendMessageAction("There are no " + criteriaString + " in " + location.GetFriendlyName() + ".", Priority.High, cardSource);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(e);
                    }
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }

                // The location is shuffled regardless of whether a card was found in it.
                if (shuffleAfterwards)
                {
                    // This starts only after the selection and every move it triggered have
                    // finished, so a card put back into this same location is shuffled in with the
                    // rest.
                    IEnumerator shuffleE = ShuffleCards(location, cardSource);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(shuffleE);
                    }
                    else
                    {
                        ExhaustCoroutine(shuffleE);
                        yield return null;
                    }
                }
            }
            else
            {
                // Nothing is selected or shuffled in this branch; the player only sees the
                // message.
                IEnumerator e = SendMessageAction(location.GetFriendlyName() + " contains no cards, so a search could not be performed.", Priority.High, cardSource);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Single-card wrapper: no minimum, a maximum of one, and autoDecideCard left at its
        /// default of false. Whether the choice is optional is therefore set only by optional.
        /// </summary>
        public IEnumerator SelectCardFromLocationAndMoveIt(HeroTurnTakerController hero, Location location, LinqCardCriteria criteria, IEnumerable<MoveCardDestination> possibleDestinations, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, bool shuffleAfterwards = false, bool optional = false, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            IEnumerator coroutine = SelectCardsFromLocationAndMoveThem(hero, location, null, 1, criteria, possibleDestinations, isPutIntoPlay, playIfMovingToPlayArea, shuffleAfterwards, optional, storedResults, cardSource);

            if (this.UseUnityCoroutines)
            {
                yield return this.StartCoroutine(coroutine);
            }
            else
            {
                ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

        /// <summary>
        /// Settles on one destination for the card and moves it there. Play areas are removed if
        /// the card can't be played, and what remains decides the path: several destinations ask
        /// the player, one is used directly, and none leaves the card where it is.
        /// </summary>
        public IEnumerator SelectLocationAndMoveCard(HeroTurnTakerController hero, Card cardToMove, IEnumerable<MoveCardDestination> possibleDestinations, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, int? offset = null, List<IDecision> decisionSources = null, CardSource cardSource = null)
        {
            List<MoveCardDestination> destinations = new List<MoveCardDestination>();
            destinations.AddRange(possibleDestinations);
            Location destination = null;
            bool toBottom = false;
            // This is the first in-play destination, or null if there is none, and is used only
            // for the playability test below.
            Location playArea = destinations.Where(mcd => mcd.Location.IsInPlay).Select(d => d.Location).FirstOrDefault();

            if (decisionSources == null)
            {
                decisionSources = new List<IDecision>();
            }
            // If playArea was found, and the card is somewhere else. If it's already in play, we can, of course,
            // just try to move it.
            if (!cardToMove.IsInPlayAndNotUnderCard && playArea != null && CanPlayCard(FindCardController(cardToMove), isPutIntoPlay) != CanPlayCardResult.CanPlay)
            {
                // Every in-play destination is dropped, not just the first one found. For example,
                // destinations {play area, trash} become {trash}, and the message says the card is
                // moved to the trash; if nothing is left, the warning branch below runs.
                destinations.RemoveAll(d => d.Location.IsInPlay);

                string end = ".";
                // The "so it is moved to" ending appears only when exactly one destination is
                // left; otherwise the sentence just ends.
                if (destinations.Count() == 1)
                {
                    end = ", so it is moved to " + destinations.First().Location.GetFriendlyName() + ".";
                }
                IEnumerator e = SendMessageAction(cardToMove.Title + " cannot be played" + end, Priority.High, cardSource, new Card[] { cardToMove });
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }

            if (destinations.Count() > 1)
            {
                // When every destination belongs to a card, the player picks the owning card
                // rather than a location, and the location is rebuilt from that card afterwards.
                if (destinations.All(d => d.Location.OwnerCard != null))
                {
                    SelectionType type = SelectionType.MoveCard;

                    // A mix of under-card and next-to-card destinations sets both flags false. The
                    // prompt then uses MoveCard, and the chosen card's UnderLocation is used,
                    // since only nextTo selects NextToLocation.
                    bool under = destinations.All(d => d.Location.Name == LocationName.UnderCard);
                    bool nextTo = destinations.All(d => d.Location.Name == LocationName.NextToCard);
                    if (nextTo)
                    {
                        type = SelectionType.MoveCardNextToCard;
                    }
                    else if (under)
                    {
                        type = SelectionType.MoveCardToUnderCard;
                    }

                    // Because only the owning card is chosen, no destination's ToBottom is read on
                    // this path, and toBottom stays false.
                    IEnumerable<Card> choices = destinations.Select(d => d.Location.OwnerCard);
                    var decision = new SelectCardDecision(this, hero, type, choices, cardSource: cardSource);
                    // The decision is added to decisionSources before it is made, and that list
                    // goes to MoveCard as the source of the move.
                    decisionSources.Add(decision);
                    IEnumerator selectE = this.MakeDecisionAction(decision);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(selectE);
                    }
                    else
                    {
                        ExhaustCoroutine(selectE);
                        yield return null;
                    }

                    // If the decision isn't completed, destination stays null and the card is not
                    // moved.
                    if (decision.Completed)
                    {
                        if (nextTo)
                        {
                            destination = decision.SelectedCard.NextToLocation;
                        }
                        else
                        {
                            destination = decision.SelectedCard.UnderLocation;
                        }
                    }
                }
                else
                {
                    // destinations is the filtered list, so play areas removed above are not
                    // offered here.
                    var moveCardDecision = new MoveCardDecision(this, hero, cardToMove, destinations, SelectionType.MoveCard, cardSource);
                    // The move decision is recorded as a source of the move as well.
                    decisionSources.Add(moveCardDecision);
                    IEnumerator moveCardDecisionEnumerator = this.MakeDecisionAction(moveCardDecision);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(moveCardDecisionEnumerator);
                    }
                    else
                    {
                        ExhaustCoroutine(moveCardDecisionEnumerator);
                        yield return null;
                    }

                    // Both the location and its top or bottom flag come from the chosen
                    // MoveCardDestination.
                    if (moveCardDecision.Completed)
                    {
                        destination = moveCardDecision.Destination.Location;
                        toBottom = moveCardDecision.Destination.ToBottom;
                    }
                }
            }
            else if (destinations.Count() == 1)
            {
                // A single destination is used without asking, keeping its ToBottom flag.
                destination = destinations.First().Location;
                toBottom = destinations.First().ToBottom;

                // The notice goes out only when the destination belongs to a card owned by a hero
                // who is not the active turn taker.
                TurnTaker owner = destination.OwnerCard != null ? destination.OwnerCard.Owner : null;
                if (owner != null && owner.IsHero && ActiveTurnTaker != owner)
                {
                    IEnumerator e = SendMessageAction(cardToMove.Title + " was moved " + destination.GetFriendlyName() + ".", Priority.Medium, cardSource, null, true);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(e);
                    }
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }
            }
            else
            {
                // This is reached with no destinations at all, including when all of them were
                // play areas and were removed above. The card stays where it is and only a warning
                // is logged.
                Log.Warning(string.Format("Tried to move {0} but there was no possible place to put it. Left it where it was.", cardToMove.Title));
            }

            // destination is null after an incomplete decision or with no destinations, and then
            // no move happens.
            if (destination != null)
            {
                // The offset and every decision collected along the way are passed on so MoveCard
                // can place the card and link the move to its sources.
                IEnumerator moveCardEnumerator = this.MoveCard(hero, cardToMove, destination, toBottom, isPutIntoPlay, playIfMovingToPlayArea, offset, decisionSources: decisionSources, cardSource: cardSource);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(moveCardEnumerator);
                }
                else
                {
                    ExhaustCoroutine(moveCardEnumerator);
                    yield return null;
                }
            }

            yield return null;
        }

        /// <summary>
        /// The location decision is stored before it runs, and the caller reads the chosen location
        /// from storedResults once this coroutine ends.
        /// </summary>
        public IEnumerator SelectLocation(HeroTurnTakerController hero, IEnumerable<LocationChoice> possibleDestinations, SelectionType selectionType, List<SelectLocationDecision> storedResults, CardSource cardSource = null)
        {
            SelectLocationDecision decision = new SelectLocationDecision(this, hero, possibleDestinations, selectionType, cardSource);
            if (storedResults != null)
            {
                storedResults.Add(decision);
            }

            IEnumerator coroutine = this.MakeDecisionAction(decision);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(coroutine);
            }
            else
            {
                ExhaustCoroutine(coroutine);
                yield return null;
            }

            yield return null;
        }

        /// <summary>
        /// Runs a card selection whose action does nothing. The chosen cards can only be read from
        /// storedResults afterwards, so a null list makes the selection have no visible result.
        /// </summary>
        public IEnumerator SelectCardsAndStoreResults(HeroTurnTakerController hero, SelectionType selectionType, Func<Card, bool> criteria, int numberOfCards, List<SelectCardsDecision> storedResults, bool optional, int? requiredDecisions = null, bool eliminateOptions = false, bool allowAutoDecide = false, bool allAtOnce = false, Func<int> dynamicNumberOfCards = null, CardSource cardSource = null)
        {
            SelectCardsDecision selectCardsDecision = new SelectCardsDecision(this, hero, criteria, selectionType, numberOfCards, optional, requiredDecisions, eliminateOptions, allowAutoDecide, allAtOnce, dynamicNumberOfCards, cardSource: cardSource);
            if (storedResults != null)
            {
                storedResults.Add(selectCardsDecision);
            }
            // The selection itself is the whole effect here: each chosen card triggers DoNothing.
            IEnumerator selectCardsE = SelectCardsAndDoAction(selectCardsDecision, card => DoNothing(), cardSource: cardSource);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(selectCardsE);
            }
            else
            {
                ExhaustCoroutine(selectCardsE);
                yield return null;
            }
        }

        /// <summary>
        /// Stores the damage type decision before making it, so the caller can read the chosen type
        /// from storedResults.
        /// </summary>
        public IEnumerator SelectDamageType(HeroTurnTakerController hero, List<SelectDamageTypeDecision> storedResults = null, CardSource cardSource = null, IEnumerable<DamageType> choices = null, GameAction gameAction = null, SelectionType selectionType = SelectionType.DamageType)
        {
            // A null choices list means every type that damage can be dealt as may be picked.
            if (choices == null)
            {
                // Every DamageType value except None is offered.
                choices = GenericEnumerationExtensions.GetEnumerable<DamageType>().Where(t => t != DamageType.None);
            }
            SelectDamageTypeDecision decision = new SelectDamageTypeDecision(this, hero, choices, cardSource, gameAction, selectionType);
            if (storedResults != null)
            {
                storedResults.Add(decision);
            }
            IEnumerator decideE = MakeDecisionAction(decision);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(decideE);
            }
            else
            {
                ExhaustCoroutine(decideE);
                yield return null;
            }
        }

        /// <summary>
        /// Two steps in order: choose a hero able to act, then have that hero's controller run a
        /// discard.
        /// </summary>
        public IEnumerator SelectHeroToDiscardCard(HeroTurnTakerController hero, bool optionalSelectHero = false, bool optionalDiscardCard = true, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalHeroCriteria = null, Func<Card, bool> additionalCardCriteria = null, List<SelectTurnTakerDecision> storedResultsTurnTaker = null, List<SelectCardDecision> storedResultsCard = null, CardSource cardSource = null)
        {
            if(storedResultsTurnTaker == null)
            {
                // A local list is needed even if the caller passes none, because the chosen hero
                // is read back from it after the selection.
                storedResultsTurnTaker = new List<SelectTurnTakerDecision>();
            }
            if(additionalHeroCriteria == null)
            {
                // With no extra criteria, every hero passes this part of the test.
                additionalHeroCriteria = (TurnTaker httc) => true;
            }
            // Heroes that are incapacitated or out of the game are never offered, whatever the
            // extra criteria say.
            Func<TurnTaker, bool> fullHeroCriteria = (TurnTaker httc) => !httc.ToHero().IsIncapacitatedOrOutOfGame && additionalHeroCriteria(httc);
            IEnumerator selectHeroE = SelectHeroTurnTaker(hero, SelectionType.DiscardCard, optionalSelectHero, allowAutoDecide, storedResultsTurnTaker, fullHeroCriteria, cardSource: cardSource);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(selectHeroE);
            }
            else
            {
                ExhaustCoroutine(selectHeroE);
                yield return null;
            }

            // The first completed decision's hero is used. If the selection was skipped or not
            // completed this is null, and no discard happens.
            TurnTaker turnTaker = storedResultsTurnTaker.Where(d => d.Completed).Select(d => d.SelectedTurnTaker).FirstOrDefault();
            if(turnTaker != null)
            {
                // The discard is run by the chosen hero's controller, not the controller that made
                // the choice, and it is optional unless optionalDiscardCard is false.
                IEnumerator discardCardE = SelectAndDiscardCard(FindHeroTurnTakerController(turnTaker.ToHero()), optionalDiscardCard, additionalCardCriteria, storedResultsCard, cardSource);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(discardCardE);
                }
                else
                {
                    ExhaustCoroutine(discardCardE);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Same two-step flow as SelectHeroToDiscardCard, except the chosen hero discards a count
        /// of cards between the given minimum and maximum.
        /// </summary>
        public IEnumerator SelectHeroToDiscardCards(HeroTurnTakerController hero, int minNumberOfCards, int? maxNumberOfCards, bool optionalSelectHero = false, bool optionalDiscardCard = true, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalHeroCriteria = null, Func<Card, bool> additionalCardCriteria = null, List<SelectTurnTakerDecision> storedResultsTurnTaker = null, List<SelectCardDecision> storedResultsCard = null, CardSource cardSource = null)
        {
            if (storedResultsTurnTaker == null)
            {
                storedResultsTurnTaker = new List<SelectTurnTakerDecision>();
            }
            if (additionalHeroCriteria == null)
            {
                additionalHeroCriteria = (TurnTaker httc) => true;
            }
            Func<TurnTaker, bool> fullHeroCriteria = (TurnTaker httc) => !httc.ToHero().IsIncapacitatedOrOutOfGame && additionalHeroCriteria(httc);
            // The maximum is used when given, otherwise the minimum. For example, min 1 and max 3
            // give 3, and min 2 with no max gives 2; the count is passed to the hero selection.
            int numberOfCards = maxNumberOfCards.HasValue ? maxNumberOfCards.Value : minNumberOfCards;
            IEnumerator selectHeroE = SelectHeroTurnTaker(hero, SelectionType.DiscardCard, optionalSelectHero, allowAutoDecide, storedResultsTurnTaker, fullHeroCriteria, numberOfCards, cardSource);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(selectHeroE);
            }
            else
            {
                ExhaustCoroutine(selectHeroE);
                yield return null;
            }

            TurnTaker turnTaker = storedResultsTurnTaker.Where(d => d.Completed).Select(d => d.SelectedTurnTaker).FirstOrDefault();
            if (turnTaker != null)
            {
                // The extra card filter is wrapped in a LinqCardCriteria only when one was given;
                // otherwise null is passed on.
                LinqCardCriteria cardCriteria = null;
                if (additionalCardCriteria != null)
                {
                    cardCriteria = new LinqCardCriteria(additionalCardCriteria);
                }
                // maxNumberOfCards goes through unchanged, even when it is null, while
                // minNumberOfCards sets the required count.
                IEnumerator discardCardE = SelectAndDiscardCards(FindHeroTurnTakerController(turnTaker.ToHero()), maxNumberOfCards, optionalDiscardCard, minNumberOfCards, storedResultsCard, allowAutoDecide, cardCriteria: cardCriteria, cardSource: cardSource);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(discardCardE);
                }
                else
                {
                    ExhaustCoroutine(discardCardE);
                    yield return null;
                }
            }
        }
    }
}
