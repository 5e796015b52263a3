/*
 * Turns game effects into player choices and then carries them out: destroying, discarding,
 * healing, moving, playing cards, using powers or incapacitated abilities, and choosing among
 * functions. Most card methods build a predicate, wrap it in a SelectCardDecision or
 * SelectCardsDecision, and pass it to SelectCardAndDoAction or SelectCardsAndDoAction with a
 * lambda that runs the action on each chosen card. When nothing qualifies, several methods send a
 * SendMessageAction instead of creating a decision. Every nested coroutine is run the same way:
 * through StartCoroutine when UseUnityCoroutines is set, and otherwise through ExhaustCoroutine,
 * usually followed by a yield of null. Caller-supplied storedResults lists receive the decision
 * objects, so callers can read the choices once the coroutine has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public partial class GameController
    {
        #region Selection Coroutines
        /// <summary>
        /// Lets the hero pick cards in play that match cardCriteria and destroys each one. It first
        /// works out how many cards will be destroyed and whether the choice can be made
        /// automatically. It then either creates the selection or sends a message saying that
        /// nothing can be destroyed.
        /// </summary>
        public IEnumerator SelectAndDestroyCards(HeroTurnTakerController hero, LinqCardCriteria cardCriteria, int? numberOfCards,
            bool optional = false, int? requiredDecisions = null, Func<int> dynamicNumberOfCards = null, List<DestroyCardAction> storedResultsAction = null,
            CardSource cardSource = null)
        {
            // The in-play check is folded into the caller's criteria, so every later count and the
            // decision itself only see cards that are currently in play.
            Func<Card, bool> actualCriteria = (Card c) => c.IsInPlay && cardCriteria.Criteria(c);
            bool allowAutoDecide = false;
            // With no fixed number, the count defaults to every matching card. For example,
            // numberOfCards null with four matches gives 4.
            int numberOfCardsThatWillBeDestroyed = numberOfCards.HasValue ? numberOfCards.Value : FindCardsWhere(actualCriteria).Count();
            int numberPossible = FindCardsWhere(actualCriteria).Count();
            //we can auto decide on these cards if we're selecting a predetermined number that are all valid options and there aren't multiple decisions (such as target numbers equaling damage 2 times for six 1-2hp enemies)
            if (!optional && requiredDecisions == null && (numberOfCards != null || dynamicNumberOfCards != null))   // requiredDecisions is non-null when doing things like "where damage dealt by this card is less than X"
            {
                // A dynamic count takes precedence over the fixed numberOfCards, and it is
                // evaluated once here, at this point in the flow.
                int actualNumberOfCards = dynamicNumberOfCards != null ? dynamicNumberOfCards() : numberOfCards.Value;
                // The count is capped by what is actually available. For example, asking for 3
                // with 2 matches gives 2.
                numberOfCardsThatWillBeDestroyed = Math.Min(actualNumberOfCards, numberPossible);
                // Auto-deciding is only allowed when every candidate must be taken anyway. For
                // example, 2 possible and 3 asked sets it; 5 possible and 2 asked leaves it false.
                if (numberPossible <= actualNumberOfCards)
                {
                    //this basically guarantees that no card can avoid being used if it doesn't have a powerful effect (e.g. indestructible)
                    allowAutoDecide = true;
                }
            }

            // A zero count skips both the selection and the indestructible message, and falls
            // through to the no-cards check below.
            if (numberOfCardsThatWillBeDestroyed > 0)
            {
                // Indestructible cards are filtered out only for the count check below. The
                // decision itself is still built from actualCriteria.
                IEnumerable<Card> destructible = (from c in FindCardsWhere(actualCriteria) where !IsCardIndestructible(c) select c);

                // If at least one match can be destroyed, the decision is created. If every match
                // is indestructible, a message is sent instead.
                if (destructible.Count() > 0)
                {
                    // With no card source the destruction is the GameController's.
                    Log.Debug((cardSource != null ? cardSource.Card.Title : "GameController") + " will destroy " + numberOfCardsThatWillBeDestroyed + " " + cardCriteria.GetDescription(true) + ".");
                    // numberOfCards is passed as given, not as the capped count, together with the
                    // optional dynamic count and requiredDecisions. The capped value is only used
                    // for logging and for the branch checks above.
                    SelectCardsDecision decision = new SelectCardsDecision(this, hero, actualCriteria, SelectionType.DestroyCard, numberOfCards, optional, requiredDecisions, true, allowAutoDecide, false, dynamicNumberOfCards, cardSource: cardSource);

                    // Each selected card is destroyed through its own CardController, and every
                    // DestroyCardAction is appended to storedResultsAction when that list is
                    // provided.
                    IEnumerator destroyE = SelectCardsAndDoAction(decision, (SelectCardDecision d) => DestroyCard(FindCardController(d.SelectedCard), storedResultsAction, cardSource: cardSource));
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(destroyE);
                    else
                    {
                        ExhaustCoroutine(destroyE);
                        yield return null;
                    }
                }
                else
                {
                    // Sent at high priority when matching cards exist but none of them can be
                    // destroyed.
                    IEnumerator e = SendMessageAction("All " + cardCriteria.GetDescription(true) + " in play are indestructible.", Priority.High, cardSource);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(e);
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }
            }
            else if (numberPossible == 0)  //if there are no cards to destroy, (and not intended to be none), show message saying so.
            {
                // This branch is reached only when the computed count is not positive and no
                // matching card is in play at all.
                IEnumerator e = SendMessageAction("There are no " + cardCriteria.GetDescription(true) + " in play for " + cardSource.Card.Title + " to destroy.", Priority.Low, cardSource);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(e);
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Lets the hero choose a single card from their own hand, optionally filtered by
        /// additionalCriteria, and discards it.
        /// </summary>
        public IEnumerator SelectAndDiscardCard(HeroTurnTakerController hero, bool optional, Func<Card, bool> additionalCriteria, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            // The hand check is always applied. A null additionalCriteria accepts every card in
            // hand.
            Func<Card, bool> criteria = (Card card) => card.Location == hero.HeroTurnTaker.Hand && (additionalCriteria == null || additionalCriteria(card));

            // Candidates are gathered when the decision is built. The optional flag lets the
            // player decline to discard.
            SelectCardDecision discardDecision =
                new SelectCardDecision(
                this,
                hero,
                SelectionType.DiscardCard,
                FindCardsWhere(criteria),
                optional,
                cardSource: cardSource
                );

            // The decision object is recorded before it is resolved, so the caller sees the same
            // instance, filled in once the selection finishes.
            if (storedResults != null)
            {
                storedResults.Add(discardDecision);
            }

            // Only the selected card is discarded. With no selection the action lambda has nothing
            // to work on.
            IEnumerator e = SelectCardAndDoAction(discardDecision, (SelectCardDecision d) => DiscardCard(hero, d.SelectedCard));
            if (UseUnityCoroutines)
                yield return StartCoroutine(e);
            else
                ExhaustCoroutine(e);
        }

        /// <summary>
        /// Discards a number of cards from the hero's hand. It takes one of three paths: the
        /// single-card method for exactly one required discard, an automatic discard of the whole
        /// hand, or a multi-card selection.
        /// </summary>
        public IEnumerator SelectAndDiscardCards(HeroTurnTakerController hero, int? numberOfCards, bool optional, int? requiredDiscards,
            List<SelectCardDecision> storedResults = null, bool allowAutoDecide = false, Func<int> dynamicNumberOfCards = null, GameAction gameAction = null,
            Func<string> extraInfo = null, LinqCardCriteria cardCriteria = null, CardSource cardSource = null)
        {
            // This stays null on the auto-discard path, which does its work inline, so the final
            // run step below is skipped there.
            IEnumerator selectAndDiscardCardsEnumerator = null;

            // The "no such cards" message is only wanted when the caller narrowed the cards with
            // explicit criteria. Without criteria, every card in hand qualifies.
            bool showMessageIfNoneApplicable = false;
            if (cardCriteria == null)
            {
                cardCriteria = new LinqCardCriteria((Card c) => true);
            }
            else
            {
                showMessageIfNoneApplicable = true;
            }
            // Combines the hand check with the criteria. This same predicate feeds the single-card
            // path, the empty check and the multi-card decision.
            Func<Card, bool> criteria = (Card card) => card.Location == hero.HeroTurnTaker.Hand && cardCriteria.Criteria(card);

            // Both values must be exactly 1. A null on either side makes this comparison false and
            // routes the call to the multi-card branch.
            if (numberOfCards == 1 && requiredDiscards == 1)
            {
                selectAndDiscardCardsEnumerator = SelectAndDiscardCard(hero, optional, criteria, storedResults, cardSource);
            }
            else
            {
                // The message is informational only. Execution continues afterwards into the
                // auto-decide checks and decision creation below.
                if (FindCardsWhere(criteria).Count() == 0 && showMessageIfNoneApplicable)
                {
                    IEnumerator e = SendMessageAction("There are no " + cardCriteria.GetDescription(true) + " in " + hero.Name + "'s hand.", Priority.High, cardSource);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(e);
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }

                // When the player must discard at least as many cards as they hold, there is no
                // real choice. For example, having to discard 3 with 2 cards in hand turns
                // auto-deciding on.
                if (!optional && numberOfCards != null && numberOfCards >= hero.NumberOfCardsInHand)
                {
                    allowAutoDecide = true;
                }
                // The whole hand is discarded without a decision only when auto-deciding is on,
                // the required discards cover the entire hand, and ShouldAutoDiscardHand agrees.
                if (allowAutoDecide && requiredDiscards != null && requiredDiscards >= hero.NumberOfCardsInHand && ShouldAutoDiscardHand())
                {
                    // The hand is re-read on each pass, and the top card is discarded each time,
                    // until the hand count reaches zero.
                    while (hero.HeroTurnTaker.Hand.Cards.Count() > 0)
                    {
                        IEnumerator e = DiscardCard(hero, hero.HeroTurnTaker.Hand.TopCard, cardSource: cardSource);
                        if (UseUnityCoroutines)
                            yield return StartCoroutine(e);
                        else
                        {
                            ExhaustCoroutine(e);
                            yield return null;
                        }
                    }
                }
                else
                {
                    // Covers every other case: optional discards, counts smaller than the hand,
                    // dynamic counts, or auto-discard declined by ShouldAutoDiscardHand.
                    SelectCardsDecision discardDecision =
                            new SelectCardsDecision(this,
                                hero,
                                criteria,
                                SelectionType.DiscardCard,
                                numberOfCards,
                                optional,
                                requiredDiscards,
                                allowAutoDecide: allowAutoDecide,
                                dynamicNumberOfCards: dynamicNumberOfCards,
                                gameAction: gameAction,
                                extraInfo: extraInfo,
                                cardSource: cardSource);

                    // Each chosen card is discarded with its own decision passed along as context.
                    // storedResults receives the per-card decisions through
                    // SelectCardsAndDoAction.
                    selectAndDiscardCardsEnumerator = SelectCardsAndDoAction(discardDecision, (SelectCardDecision d) =>
                        DiscardCard(hero, d.SelectedCard, d.ToEnumerable<IDecision>(), cardSource: cardSource),
                        storedResults, cardSource: cardSource, gameAction: gameAction);
                }
            }

            // Runs the coroutine prepared by whichever branch set it: the single-card path or the
            // multi-card selection.
            if (selectAndDiscardCardsEnumerator != null)
            {
                if (UseUnityCoroutines)
                    yield return StartCoroutine(selectAndDiscardCardsEnumerator);
                else
                {
                    ExhaustCoroutine(selectAndDiscardCardsEnumerator);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Lets the hero pick up to numberOfTargets damaged targets in play and restores amount HP
        /// to each chosen target.
        /// </summary>
        public IEnumerator SelectAndGainHP(
            HeroTurnTakerController hero,
            int amount,
            bool optional = false,
            Func<Card, bool> additionalCriteria = null,
            int numberOfTargets = 1,
            int? requiredDecisions = null,
            bool allowAutoDecide = false,
            CardSource cardSource = null)
        {
            // Holds the requiredDecisions value actually passed to the decision, which may be
            // raised in challenge games below.
            int? optionalRequiredDecisions = requiredDecisions;

            // A zero or negative amount ends the coroutine before the cardSource check, so no
            // exception is raised in that case.
            if (amount <= 0)
            {
                yield break;
            }

            // Because this is an iterator, the exception surfaces on the first MoveNext rather
            // than when the method is called.
            if (cardSource == null)
            {
                throw new ArgumentNullException();
            }

            // A null requiredDecisions compares as false here, so only an explicit value below 1
            // is raised to 1 in challenge games.
            if (Game.IsChallenge && requiredDecisions < 1)
            {
                optionalRequiredDecisions = 1;
            }

            // Candidates are targets in play, excluding anything already at maximum HP.
            Func<Card, bool> criteria = (Card c) => c.IsTarget && c.IsInPlay && c.IsAtMaximumHP == false && (additionalCriteria == null || additionalCriteria(c));

            // Auto-deciding is forced off whenever the selection is optional, regardless of the
            // allowAutoDecide argument.
            SelectCardsDecision selectTargets = new SelectCardsDecision(this,
                hero,
                criteria,
                SelectionType.GainHP,
                optional: optional,
                numberOfCards: numberOfTargets,
                requiredDecisions: optionalRequiredDecisions,
                allowAutoDecide: allowAutoDecide && !optional,
                cardSource: cardSource);

            // Each selected target receives the same amount of HP, attributed to cardSource.
            IEnumerator coroutine = SelectCardsAndDoAction(selectTargets, (SelectCardDecision sct) => GainHP(sct.SelectedCard, amount, false, null, cardSource));
            if (UseUnityCoroutines)
                yield return StartCoroutine(coroutine);
            else
                ExhaustCoroutine(coroutine);
        }

        /// <summary>
        /// Lets the hero pick a single card matching criteria and moves it to toLocation. The top
        /// or bottom position and the play-related flags are passed through unchanged to MoveCard.
        /// </summary>
        public IEnumerator SelectAndMoveCard(HeroTurnTakerController hero, Func<Card, bool> criteria,
            Location toLocation, bool toBottom = false, bool optional = false, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true,
            List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            // The optional parameter is passed into this decision.
            SelectCardDecision primaryDecision = new SelectCardDecision(this, hero, SelectionType.MoveCard, FindCardsWhere(criteria), optional, cardSource: cardSource);
            // Recorded before resolution, so the caller can later read the card that was selected.
            if (storedResults != null)
            {
                storedResults.Add(primaryDecision);
            }

            // The target location is fixed by the caller. Only the choice of card is left to the
            // player.
            IEnumerator selectAndMoveE = SelectCardAndDoAction(primaryDecision, (SelectCardDecision d) => MoveCard(hero, d.SelectedCard, toLocation, toBottom, isPutIntoPlay, playIfMovingToPlayArea, cardSource: cardSource));
            if (UseUnityCoroutines)
                yield return StartCoroutine(selectAndMoveE);
            else
            {
                ExhaustCoroutine(selectAndMoveE);
                yield return null;
            }
        }

        /// <summary>
        /// Has a hero chosen whose trash holds cards, then moves one of those cards. The
        /// destination for each hero comes from the toLocation function.
        /// </summary>
        public IEnumerator SelectHeroToMoveCardFromTrash(HeroTurnTakerController hero, Func<HeroTurnTakerController, Location> toLocation, bool optionalSelectHero = false, bool optionalMoveCard = true, bool allowAutoDecide = false, bool toBottom = false, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, List<SelectTurnTakerDecision> storedResults = null, CardSource cardSource = null)
        {
            // True when every hero is either incapacitated, out of the game, or has an empty
            // trash. It is also true when AllHeroes is empty, which likewise leads to the message.
            if (AllHeroes.All(htt => htt.IsIncapacitatedOrOutOfGame || htt.Trash.Cards.Count() == 0))
            {
                IEnumerator messageE = SendMessageAction("No heroes have any cards in their trash to play.", Priority.High, cardSource);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(messageE);
                else
                {
                    ExhaustCoroutine(messageE);
                    yield return null;
                }
            }
            else
            {
                // The source location is each hero's trash, and the turn-taker filter limits the
                // hero choice to those with at least one card in the trash.
                IEnumerator moveE = SelectHeroToMoveCard(hero, (HeroTurnTakerController h) => h.TurnTaker.Trash, toLocation, optionalSelectHero, optionalMoveCard, allowAutoDecide, toBottom, isPutIntoPlay, playIfMovingToPlayArea, (TurnTaker h) => h.Trash.Cards.Count() > 0, storedResults, cardSource);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(moveE);
                else
                {
                    ExhaustCoroutine(moveE);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Filters the function choices, then settles the decision in one of three ways: asking the
        /// player, forcing the only choice, or reporting that none exist. Finally it runs the
        /// chosen function.
        /// </summary>
        public IEnumerator SelectAndPerformFunction(SelectFunctionDecision selectFunction, List<SelectFunctionDecision> storedResults = null)
        {
            // Added before filtering, so the caller's list holds the same decision object whose
            // Choices is replaced below.
            if (storedResults != null)
            {
                storedResults.Add(selectFunction);
            }

            // Functions with no OnlyDisplayIfTrue condition are always kept. Only a condition
            // whose value is false removes a function.
            List<Function> choices = new List<Function>();
            foreach (Function f in selectFunction.Choices)
            {
                if (f.OnlyDisplayIfTrue != null)
                {
                    // OnlyDisplayIfTrue is an expression that must return
                    // true for the function to be viable as a choice.
                    // Skip this function if condition not met.
                    if (f.OnlyDisplayIfTrue.Value == false)
                    {
                        continue;
                    }
                }
                choices.Add(f);
            }

            // We've now found all relevant functions, update our
            // base selection decision
            selectFunction.Choices = choices;

            // The player is asked when there is a real choice, or when a single choice may still
            // be declined because the decision is optional.
            if (choices.Count() > 1 || (choices.Count() == 1 && selectFunction.IsOptional))
            {
                // The decision is made through MakeDecisionAction. Its outcome is read back from
                // selectFunction at the end of this method.
                IEnumerator makeDecisionsE = this.MakeDecisionAction(selectFunction);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(makeDecisionsE);
                else
                {
                    ExhaustCoroutine(makeDecisionsE);
                    yield return null;
                }
            }
            else if (choices.Count() == 1 && !selectFunction.IsOptional)
            {
                //there is only one choice, and it isn't optional
                Function function = choices.First();
                // An optional notice shown before the forced choice is applied, so the player
                // learns why no prompt appeared.
                if (function.ForcedActionMessage != null)
                {
                    IEnumerator e = SendMessageAction(function.ForcedActionMessage, Priority.Medium, selectFunction.CardSource);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(e);
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }
                // With exactly one mandatory choice, no prompt is created: the selection and the
                // finished flag are set directly.
                selectFunction.SelectedFunction = selectFunction.Choices.First();
                selectFunction.FinishedSelecting = true;
            }
            else if (selectFunction.NoSelectableFunctionMessage != null)
            {
                // Reached only when no choices remain after filtering and a message has been
                // supplied. With no message the method does nothing visible.
                IEnumerator e = SendMessageAction(selectFunction.NoSelectableFunctionMessage, Priority.Medium, selectFunction.CardSource);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(e);
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }

            // Execution needs both Completed and a selected function. A declined optional choice
            // leaves SelectedFunction unset, so nothing runs.
            if (selectFunction.Completed && selectFunction.SelectedFunction != null)
            {
                // The chosen function's coroutine runs through the same Unity-or-exhaust pattern
                // as every other step here.
                IEnumerator selectE = selectFunction.SelectedFunction.FunctionToExecute();
                if (UseUnityCoroutines)
                    yield return StartCoroutine(selectE);
                else
                {
                    ExhaustCoroutine(selectE);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Finds the cards that match criteria and hands them to the list-based overload. When
        /// nothing matches, it sends noValidCardsMessage, or stays silent if that message is null.
        /// </summary>
        public IEnumerator SelectAndPlayCard(HeroTurnTakerController hero, Func<Card, bool> criteria, bool optional,
            bool isPutIntoPlay = false, CardSource cardSource = null, string noValidCardsMessage = null)
        {
            // The predicate is evaluated across all cards that FindCardsWhere searches, so callers
            // must restrict the location themselves.
            IEnumerable<Card> choices = FindCardsWhere(criteria);

            // A non-empty result is required before any decision is created.
            if (choices.Count() > 0)
            {
                IEnumerator selectAndPlayE = SelectAndPlayCard(hero, choices, optional, isPutIntoPlay, cardSource);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(selectAndPlayE);
                else
                {
                    ExhaustCoroutine(selectAndPlayE);
                    yield return null;
                }
            }
            else if (noValidCardsMessage != null)  //show a message if there are not valid cards
            {
                IEnumerator e = SendMessageAction(noValidCardsMessage, Priority.High, cardSource);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(e);
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Lets the hero choose one card from a given set and plays it.
        /// </summary>
        public IEnumerator SelectAndPlayCard(HeroTurnTakerController hero, IEnumerable<Card> choices, bool optional = false, bool isPutIntoPlay = false, CardSource cardSource = null)
        {
            // Putting a card into play uses its own selection type, so the prompt can be told
            // apart from a normal play.
            SelectionType type = isPutIntoPlay ? SelectionType.PutIntoPlay : SelectionType.PlayCard;

            SelectCardDecision decision = new SelectCardDecision(this, hero, type,
                choices,
                optional,
                cardSource: cardSource);

            // isPutIntoPlay is passed on to PlayCard, so the same flag controls both the prompt
            // type and how the card enters play.
            IEnumerator selectAndPlayE = SelectCardAndDoAction(decision, (SelectCardDecision d) => PlayCard(hero, d.SelectedCard, isPutIntoPlay, cardSource: cardSource));
            if (UseUnityCoroutines)
                yield return StartCoroutine(selectAndPlayE);
            else
            {
                ExhaustCoroutine(selectAndPlayE);
                yield return null;
            }
        }

        /// <summary>
        /// Prompts the hero to play a card from their hand, repeating the prompt while the chosen
        /// play does not succeed. Blocking conditions are reported as a message first.
        /// </summary>
        public IEnumerator SelectAndPlayCardFromHand(HeroTurnTakerController hero, bool optional = false, List<SelectCardDecision> storedResults = null, Func<Card, bool> cardCriteria = null, bool isPutIntoPlay = false, string criteriaDescription = null, CardSource cardSource = null)
        {
            // Once the game is over, this method yields nothing at all.
            if (IsGameOver == false)
            {
                string error = null;
                // A non-null result means no card can be played here, and the else branch reports
                // that text instead of prompting.
                error = GetTryToPlayCardMessage(hero, isPutIntoPlay, cardCriteria, criteriaDescription);
                if (error == null)
                {
                    // A single-element array serves as a writable flag that the action lambda and
                    // PlayCardIfAble can share. Iterator methods cannot take ref parameters.
                    bool[] wasSuccessful = new bool[1];
                    while (wasSuccessful[0] == false)
                    {
                        // Reset to true before each attempt. The loop only repeats if
                        // PlayCardIfAble writes false into the shared flag.
                        wasSuccessful[0] = true;
                        
                        SelectionType type = SelectionType.PlayCard;
                        if (isPutIntoPlay)
                        {
                            type = SelectionType.PutIntoPlay;
                        }

                        // The candidate list is rebuilt on every pass, so a retry sees the hand as
                        // it is after the previous attempt.
                        IEnumerable<Card> cardsHeroCanPlay = GetAllCardsInHand(hero);
                        if (cardCriteria != null)
                        {
                            cardsHeroCanPlay = cardsHeroCanPlay.Where(cardCriteria);
                        }

                        // A fresh decision is created on each pass. Every attempt is added to
                        // storedResults, so retries produce several entries.
                        SelectCardDecision decision = new SelectCardDecision(this, hero, type, cardsHeroCanPlay, optional, cardSource: cardSource);
                        if (storedResults != null)
                        {
                            storedResults.Add(decision);
                        }
                        // PlayCardIfAble receives the shared array rather than a bool value, so it
                        // can report failure back to this loop.
                        IEnumerator selectAndPlayE = SelectCardAndDoAction(decision, (SelectCardDecision d) => PlayCardIfAble(hero, d.SelectedCard, wasSuccessful, isPutIntoPlay, cardSource));
                        if (UseUnityCoroutines)
                            yield return StartCoroutine(selectAndPlayE);
                        else
                        {
                            ExhaustCoroutine(selectAndPlayE);
                            yield return null;
                        }
                    }
                }
                else
                {
                    IEnumerator message = SendMessageAction(error, Priority.High, cardSource);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(message);
                    else
                    {
                        ExhaustCoroutine(message);
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the hero play several cards from their hand in a single multi-card selection, after
        /// first checking that any play is possible.
        /// </summary>
        public IEnumerator SelectAndPlayCardsFromHand(HeroTurnTakerController hero, int numberOfCards, bool optional, int? requiredCards = null, Func<Card, bool> cardCriteria = null, bool isPutIntoPlay = false, List<SelectCardDecision> storedResults = null, CardSource cardSource = null, string criteriaDescription = null, Func<int> dynamicNumberOfCards = null)
        {
            // The base predicate only requires the card to be in the hero's hand.
            Func<Card, bool> criteria = (Card card) =>
            {
                if (card.Location != hero.HeroTurnTaker.Hand)
                {
                    return false;
                }
                return true;
            };
            // When extra criteria are given, they replace the predicate with one that requires
            // both the hand check and the criteria.
            if (cardCriteria != null)
            {
                criteria = (Card card) =>
                {
                    if (card.Location != hero.HeroTurnTaker.Hand || !cardCriteria(card))
                    {
                        return false;
                    }
                    return true;
                };
            }

            string error = null;
            // Since criteria is never null here, GetTryToPlayCardMessage always reaches its
            // criteria-filtering step when the earlier checks pass.
            error = GetTryToPlayCardMessage(hero, isPutIntoPlay, criteria, criteriaDescription);
            if (error == null)
            {
                SelectionType type = isPutIntoPlay ? SelectionType.PutIntoPlay : SelectionType.PlayCard;
                // numberOfCards, requiredCards and the optional dynamic count are all passed to
                // the decision, so the limits are enforced there.
                SelectCardsDecision decision = new SelectCardsDecision(this, hero, criteria, type,
                    numberOfCards, optional, requiredCards, cardSource: cardSource, dynamicNumberOfCards: dynamicNumberOfCards);

                // Unlike the single-card version, a failed play is not retried. Each selected card
                // is passed straight to PlayCard.
                IEnumerator selectAndPlayE = SelectCardsAndDoAction(decision, (SelectCardDecision d) => PlayCard(hero, d.SelectedCard, isPutIntoPlay, cardSource: cardSource), storedResults);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(selectAndPlayE);
                else
                {
                    ExhaustCoroutine(selectAndPlayE);
                    yield return null;
                }
            }
            else
            {
                IEnumerator message = SendMessageAction(error, Priority.High, cardSource);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(message);
                else
                {
                    ExhaustCoroutine(message);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Returns a reason the hero cannot play a card from hand, or null when a play is possible.
        /// The checks are tried in order, and the first one that matches wins.
        /// </summary>
        public string GetTryToPlayCardMessage(HeroTurnTakerController hero, bool isPutIntoPlay = false, Func<Card, bool> cardCriteria = null, string criteriaDescription = null)
        {
            string error = null;

            // An empty hand is reported before any rule about whether playing is allowed.
            if (!hero.HasCardsInHand)
            {
                error = hero.Name + " has no cards in their hand to play.";
            }
            else if (!hero.CanPlayCards && !isPutIntoPlay)
            {
                // Skipped when putting into play, since only normal play actions can be blocked by
                // this check.
                Card cardPreventingPlayActions = DoesAnyCardPreventAction<PlayCardAction>(hero);
                if (cardPreventingPlayActions != null)
                {
                    error = cardPreventingPlayActions.Title + " prevented " + hero.Name + " from playing cards.";
                }
            }
            else if (GetPlayableCardsInHand(hero, isPutIntoPlay).Count() == 0)
            {
                // Playability is checked with the same isPutIntoPlay flag, so putting into play
                // may count cards that a normal play would reject.
                error = hero.Name + " has no playable cards in their hand.";
            }
            else if (cardCriteria != null)
            {
                // The criteria are applied only to cards that are already playable, so a matching
                // but unplayable card still produces this error.
                if (GetPlayableCardsInHand(hero, isPutIntoPlay).Where(cardCriteria).Count() == 0)
                {
                    if (criteriaDescription != null)
                    {
                        error = "There are no " + criteriaDescription + " in " + hero.Name + "'s hand to play.";
                    }
                    else
                    {
                        error = "There are no cards meeting criteria in " + hero.Name + "'s hand to play.";
                    }
                }
            }

            // If play is blocked but no preventing card is found, error remains null, because the
            // remaining checks belong to the same else-if chain.
            return error;
        }

        /// <summary>
        /// Offers every incapacitated ability on the hero's character card and uses the one that is
        /// chosen.
        /// </summary>
        public IEnumerator SelectAndUseIncapacitatedAbility(HeroTurnTakerController heroController)
        {
            List<IncapacitatedAbility> possibleAbilities = new List<IncapacitatedAbility>();

            // Each ability is identified by its index in the definition's list. For example, three
            // defined abilities become indices 0, 1 and 2.
            for (int i = 0; i < heroController.CharacterCard.Definition.IncapacitatedAbilities.Count(); i++)
            {
                possibleAbilities.Add(new IncapacitatedAbility(heroController, i));
            }

            UseIncapacitatedAbilityDecision selectAbility = new UseIncapacitatedAbilityDecision(this, heroController, possibleAbilities);
            // This decision is made through MakeDecisionEvent, not MakeDecisionAction, which the
            // function selection uses.
            IEnumerator selectAbilityE = MakeDecisionEvent(selectAbility);
            if (UseUnityCoroutines)
                yield return StartCoroutine(selectAbilityE);
            else
            {
                ExhaustCoroutine(selectAbilityE);
                yield return null;
            }

            // Nothing is used unless the decision completed and an ability was actually selected.
            if (selectAbility.Completed && selectAbility.SelectedAbility != null)
            {
                IEnumerator useAbilityE = UseIncapacitatedAbility(selectAbility.SelectedAbility);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(useAbilityE);
                else
                {
                    ExhaustCoroutine(useAbilityE);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Lets the hero use up to numberOfPowers powers one after another, stopping early when
        /// powers cannot be used, none remain, or no power is chosen.
        /// </summary>
        public IEnumerator SelectAndUsePower(HeroTurnTakerController heroController, bool optional = false, Func<Power, bool> powerCriteria = null,
            int numberOfPowers = 1, bool eliminateUsedPowers = true, List<UsePowerDecision> storedResults = null, CardSource cardSource = null)
        {
            bool done = false;
            // done ends the loop before numberOfPowers is reached. For example, with two powers
            // requested, declining the first skips the second pass.
            for (int i = 0; i < numberOfPowers && !done; i++)
            {
                if (!heroController.CanUsePowers)
                {
                    string message = heroController.Name + " cannot currently use powers.";

                    IEnumerator sendMessageE = SendMessageAction(message, Priority.High, cardSource);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(sendMessageE);
                    else
                    {
                        ExhaustCoroutine(sendMessageE);
                        yield return null;
                    }
                    done = true;
                }
                else
                {
                    // The usable powers are fetched again on every pass, so each pass sees the
                    // state left by the previous power.
                    IEnumerable<Power> possiblePowers = GetUsablePowersThisTurn(heroController, eliminateUsedPowers);
                    if (powerCriteria != null)
                    {
                        possiblePowers = possiblePowers.Where(powerCriteria);
                    }
                    // An empty list after filtering ends the loop with a message instead of an
                    // empty prompt.
                    if (possiblePowers.Count() > 0)
                    {
                        UsePowerDecision selectPower = new UsePowerDecision(this, heroController, possiblePowers, cardSource);

                        if (storedResults != null)
                        {
                            storedResults.Add(selectPower);
                        }

                        IEnumerator selectPowerE = MakeDecisionEvent(selectPower);
                        if (UseUnityCoroutines)
                            yield return StartCoroutine(selectPowerE);
                        else
                        {
                            ExhaustCoroutine(selectPowerE);
                            yield return null;
                        }

                        // The selected power runs with the caller's cardSource.
                        if (selectPower.Completed && selectPower.SelectedPower != null)
                        {
                            IEnumerator powerE = UsePower(selectPower.SelectedPower, cardSource);
                            if (UseUnityCoroutines)
                                yield return StartCoroutine(powerE);
                            else
                            {
                                ExhaustCoroutine(powerE);
                                yield return null;
                            }
                        }
                        else
                        {
                            // Declining or leaving the choice incomplete stops any remaining power
                            // uses.
                            done = true;
                        }
                    }
                    else
                    {
                        // Sent whenever the filtered list is empty, including on the first pass.
                        IEnumerator sendMessageE = SendMessageAction(heroController.Name + " has no more usable powers left this turn.", Priority.High, cardSource);
                        if (UseUnityCoroutines)
                            yield return StartCoroutine(sendMessageE);
                        else
                        {
                            ExhaustCoroutine(sendMessageE);
                            yield return null;
                        }
                        done = true;
                    }
                }
            }
        }
        #endregion
    }
}
