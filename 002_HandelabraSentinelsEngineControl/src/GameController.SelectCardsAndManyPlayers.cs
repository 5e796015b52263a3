/*
 * Coroutine helpers on the game controller that put card, target, ability, function and yes/no
 * choices to players and then run a follow-up action on the result. Every nested routine runs
 * through StartCoroutine when UseUnityCoroutines is set, or otherwise through ExhaustCoroutine
 * followed by a null yield, so the same code works in both modes. SelectCardsAndDoAction takes
 * per-card decisions one at a time from a SelectCardsDecision and hands each to
 * SelectCardAndDoAction, which handles auto-deciding and runs the action only for a completed
 * pick. The StoreResults variants build one decision, add it to the caller's list before asking,
 * and pass a do-nothing action so only the choice is kept. The _ManyPlayers methods build one
 * decision per matching hero through MakeDecisionDoThing_ManyPlayers, which selects heroes with a
 * SelectTurnTakersDecision and runs the chosen hero's own decision.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// The game controller.
    /// This is assigned to all TurnTakerControllers and CardControllers
    /// through the inherited TurnTakerController and CardController.
    /// </summary>
    public partial class GameController
    {
        /// <summary>
        /// There are two paths. An all-at-once selection is made by one decision, and the action
        /// then runs for each picked card. Any other selection may first be confirmed by a yes/no
        /// prompt and is then made one card per loop pass. storedResults receives each per-card
        /// decision as it is obtained, and cancelDecisionsIfTrue is tested after every card.
        /// </summary>
        public IEnumerator SelectCardsAndDoAction(SelectCardsDecision selectCardsDecision, Func<SelectCardDecision, IEnumerator> actionWithCard, List<SelectCardDecision> storedResults = null, Func<bool> cancelDecisionsIfTrue = null, CardSource cardSource = null, GameAction gameAction = null)
        {
            // Special case: all, select all, i.e. restricted to < 0
            // Then the optionality is unnecessary, because we can just make one select cards decision.
            if (selectCardsDecision.AllAtOnce)
            {
                // The whole selection is made by this single call, after which each
                // SelectCardDecision inside the outer decision holds its own pick.
                IEnumerator makeDecisionsRoutine = MakeDecisionAction(selectCardsDecision);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(makeDecisionsRoutine);
                else
                {
                    // Without Unity coroutines the nested routine runs to completion right here.
                    // The null yield keeps this iterator yielding at the same points as in Unity
                    // mode.
                    ExhaustCoroutine(makeDecisionsRoutine);
                    yield return null;
                }

                foreach (SelectCardDecision selectCardDecision in selectCardsDecision.SelectCardDecisions)
                {
                    // Sub-decisions left without a card are skipped, so the action only ever
                    // receives real picks.
                    if (selectCardDecision.SelectedCard != null)
                    {
                        IEnumerator doRoutine = actionWithCard(selectCardDecision);
                        if (UseUnityCoroutines)
                            yield return StartCoroutine(doRoutine);
                        else
                        {
                            ExhaustCoroutine(doRoutine);
                            yield return null;
                        }
                    }
                }
            }
            else
            {
                // Ask the player in advance if they'd like to do all this optional selecting.
                YesNoDecision yesNo = null;
                // An optional selection first asks one YesNoAmountDecision of the hero. The
                // selecting loop below runs only if that prompt is answered yes.
                if (selectCardsDecision.IsOptional)
                {
                    bool upTo = false;
                    // RequiredDecisions of zero or less means no pick is required, and this is
                    // passed to the prompt as the upTo flag. For example, RequiredDecisions 0 with
                    // NumberOfCards 2 gives a prompt for up to 2 cards.
                    if (selectCardsDecision.RequiredDecisions.HasValue && selectCardsDecision.RequiredDecisions.Value <= 0)
                    {
                        upTo = true;
                    }

                    var selectionType = selectCardsDecision.SelectionType;
                    // For discards, the prompt switches to DiscardCardsToNoEffect when the hero's
                    // hand holds fewer cards than the number asked for. For example, a request to
                    // discard 3 cards with 2 in hand uses that type.
                    if(selectCardsDecision.SelectionType == SelectionType.DiscardCard)
                    {
                        if (selectCardsDecision.NumberOfCards.HasValue)
                        {
                             if (selectCardsDecision.HeroTurnTakerController.HeroTurnTaker.Hand.NumberOfCards < selectCardsDecision.NumberOfCards.Value)
                            {
                                selectionType = SelectionType.DiscardCardsToNoEffect;
                            }
                        }
                    }

                    // The prompt carries NumberOfCards, which may be null, along with the
                    // gameAction and cardSource given to this method.
                    yesNo = new YesNoAmountDecision(this, selectCardsDecision.HeroTurnTakerController, selectionType, selectCardsDecision.NumberOfCards, upTo, false, gameAction, cardSource);
                    IEnumerator yesNoRoutine = MakeDecisionAction(yesNo);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(yesNoRoutine);
                    else
                    {
                        ExhaustCoroutine(yesNoRoutine);
                        yield return null;
                    }
                }

                // yesNo is only read when the selection is optional, which is exactly when it was
                // created above.
                if (!selectCardsDecision.IsOptional || DidAnswerYes(yesNo))
                {
                    //Do a normal select cards, with cancels
                    while (!selectCardsDecision.WasCancelled && !selectCardsDecision.Completed && CanCardSourcePerformActions(selectCardsDecision.CardSource) && CanDealDamage(selectCardsDecision) && !IsGameOver)
                    {
                        // The loop stops on cancel, on completion, when the card source can no
                        // longer act, when CanDealDamage fails for this decision, or at game over.
                        // This flag records that the current pass forced auto-decide itself, so
                        // that the check further down does not mistake it for the player choosing
                        // auto-decide.
                        bool onlyOneDecisionCausedAutoDecide = false;
                        SelectCardDecision decision = selectCardsDecision.GetNextSelectCardDecision();
                        // An empty choice set ends the loop at once without marking the outer
                        // decision finished.
                        if (decision.Choices.Count() == 0)
                        {
                            break;
                        }
                        Log.Debug(LogName.AutoDecide, "AUTO: Next select card decision has choices: " + ((from c in decision.Choices select c.Title).ToRecursiveString(", ")));
                        // Each per-card decision is appended before it is made, so storedResults
                        // also keeps decisions that are later cancelled or left without a card.
                        if (storedResults != null)
                        {
                            storedResults.Add(decision);
                        }

                        // Special case: 1 card to pick, which will definitely be chosen, so don't bother to ask.
                        if (!decision.AutoDecided && decision.Choices.Count() == 1 && !decision.IsOptional)
                        {
                            Log.Debug(LogName.AutoDecide, "AUTO: Only one option, auto-deciding.");
                            decision.AllowAutoDecide = true;
                            decision.AutoDecide();
                            onlyOneDecisionCausedAutoDecide = true;
                        }

                        // SelectCardAndDoAction asks the player unless the decision is
                        // auto-decided, and it runs actionWithCard only when a card was chosen.
                        IEnumerator selectDoRoutine = SelectCardAndDoAction(decision, actionWithCard);
                        if (UseUnityCoroutines)
                            yield return StartCoroutine(selectDoRoutine);
                        else
                        {
                            ExhaustCoroutine(selectDoRoutine);
                            yield return null;
                        }

                        // If the player turned on auto-decide for this card, every later pick is
                        // auto-decided too. The single-choice case forced above is excluded, so
                        // one lone option does not switch later picks to auto-decide.
                        if (!onlyOneDecisionCausedAutoDecide && decision.AllowAutoDecide && decision.AutoDecided)
                        {
                            Log.Debug(LogName.AutoDecide, "AUTO: The select card decision was auto-decided, setting the rest to auto-decide.");
                            selectCardsDecision.AutoDecide();
                        }

                        // Declining an optional single pick ends the whole selection rather than
                        // asking again.
                        if (decision.IsOptional && decision.SelectedCard == null)
                        {
                            Log.Debug(LogName.AutoDecide, "AUTO: Selecting was optional and the player selected none, finishing selecting.");
                            selectCardsDecision.FinishedSelecting = true;
                        }

                        // The criteria are checked again after the action has run, because the
                        // action may have changed which cards match. When no card matches,
                        // selecting finishes even if more picks were allowed.
                        if (FindCardsWhere(selectCardsDecision.Criteria, true).Count() == 0)
                        {
                            Log.Debug(LogName.AutoDecide, "AUTO: There are no more choices, finishing selecting.");
                            selectCardsDecision.FinishedSelecting = true;
                        }

                        // Cancelling one card cancels the whole selection, and the loop condition
                        // then exits.
                        if (decision.WasCancelled)
                        {
                            Log.Debug(LogName.AutoDecide, "AUTO: Decision was cancelled, setting cancelled.");
                            selectCardsDecision.WasCancelled = true;
                        }

                        // The caller's predicate runs after every card, so outside state can stop
                        // further picks. For example, a predicate that turns true after the first
                        // card limits the selection to that one card.
                        if(cancelDecisionsIfTrue != null && cancelDecisionsIfTrue())
                        {
                            Log.Debug(LogName.AutoDecide, "AUTO: Decision was cancelled, setting cancelled.");
                            selectCardsDecision.WasCancelled = true;
                        }

                        Log.Debug(LogName.AutoDecide, "AUTO: SelectCardsDecision is now " + selectCardsDecision.ToString());
                    }
                }
            }
            // This final null yield makes the routine yield even when no branch did, for example a
            // required selection whose loop condition is already false on entry.
            yield return null;
        }

        /// <summary>
        /// Finds the cards in the game that match the criteria, then passes both that list and the
        /// criteria (as additionalCriteria) to the list-based overload.
        /// </summary>
        public IEnumerator SelectCardAndStoreResults(HeroTurnTakerController hero, SelectionType selectionType, Func<Card, bool> criteria, List<SelectCardDecision> storedResults, bool optional, bool allowAutoDecide = false, GameAction gameAction = null, CardSource cardSource = null)
        {
            IEnumerable<Card> choices = FindCardsWhere(criteria, true);
            IEnumerator selectAndStoreRoutine = SelectCardAndStoreResults(hero, selectionType, choices, storedResults, optional, allowAutoDecide, criteria, gameAction, cardSource: cardSource);
            if (UseUnityCoroutines)
                yield return StartCoroutine(selectAndStoreRoutine);
            else
            {
                ExhaustCoroutine(selectAndStoreRoutine);
                yield return null;
            }
        }

        /// <summary>
        /// Builds the decision and sets its secondary type and ordinal. It adds the decision to
        /// storedResults before asking, then runs SelectCardAndDoAction with DoNothing as the
        /// action. The caller reads SelectedCard from the stored decision once the routine ends.
        /// </summary>
        public IEnumerator SelectCardAndStoreResults(HeroTurnTakerController hero, SelectionType selectionType, IEnumerable<Card> choices, List<SelectCardDecision> storedResults, bool optional = false, bool allowAutoDecide = false, Func<Card, bool> additionalCriteria = null, GameAction gameAction = null, IEnumerable<DealDamageAction> dealDamageInfo = null, SelectionType? secondarySelectionType = null, int? selectionTypeOrdinal = null, CardSource cardSource = null)
        {
            SelectCardDecision decision = new SelectCardDecision(this, hero, selectionType, choices, optional, allowAutoDecide, additionalCriteria, gameAction, dealDamageInfo, cardSource: cardSource);
            decision.SecondarySelectionType = secondarySelectionType;
            decision.SelectionTypeOrdinal = selectionTypeOrdinal;
            if (storedResults != null)
            {
                storedResults.Add(decision);
            }
            IEnumerator selectCardRoutine = SelectCardAndDoAction(decision, new Func<SelectCardDecision, IEnumerator>((SelectCardDecision selectedCard) => DoNothing()));
            if (UseUnityCoroutines)
                yield return StartCoroutine(selectCardRoutine);
            else
            {
                ExhaustCoroutine(selectCardRoutine);
                yield return null;
            }
        }

        public IEnumerator SelectTargetAndStoreResults(HeroTurnTakerController hero, IEnumerable<Card> choices, List<SelectTargetDecision> storedResults, bool optional = false, bool allowAutoDecide = false, Func<Card, bool> additionalCriteria = null, Card damageSource = null, Func<Card, int?> damageAmount = null, DamageType? damageType = null, bool isIrreducible = false, Func<Card, int?> dynamicNumberOfTimes = null, GameAction gameAction = null, IEnumerable<DealDamageAction> followUpDamageInformation = null, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation = null, Func<string> extraInfo = null, CardSource cardSource = null)
        {
            // The target decision always uses SelectionType.SelectTarget and carries the damage
            // details that are passed in. Because it is handed to SelectCardAndDoAction, it
            // follows the same auto-decide and selection path as a plain card decision.
            SelectTargetDecision decision = new SelectTargetDecision(this, hero, choices, optional, allowAutoDecide, additionalCriteria, damageSource, damageAmount, damageType, isIrreducible, dynamicNumberOfTimes, gameAction, followUpDamageInformation, dynamicFollowUpDamageInformation, true, null, extraInfo, SelectionType.SelectTarget, cardSource);

            // The decision is stored before it is made, so the caller can read the chosen target
            // afterwards.
            if (storedResults != null)
            {
                storedResults.Add(decision);
            }
            IEnumerator selectCardRoutine = SelectCardAndDoAction(decision, new Func<SelectCardDecision, IEnumerator>((SelectCardDecision selectedCard) => DoNothing()));
            if (UseUnityCoroutines)
                yield return StartCoroutine(selectCardRoutine);
            else
            {
                ExhaustCoroutine(selectCardRoutine);
                yield return null;
            }
        }

        /// <summary>
        /// Runs only when there is no card source, or when its card is in play and not under
        /// another card; otherwise a message explains why nothing happens. It gathers the hero's
        /// activatable abilities in play under abilityKey, lets the hero pick one, and activates
        /// it.
        /// </summary>
        public IEnumerator SelectAndActivateAbility(HeroTurnTakerController hero, string abilityKey, LinqCardCriteria cardCriteria = null, List<ActivateAbilityDecision> storedResults = null, bool optional = false, CardSource cardSource = null)
        {
            if (cardSource == null || cardSource.Card.IsInPlayAndNotUnderCard)
            {
                IEnumerable<ActivatableAbility> possibleAbilities = GetActivatableAbilitiesInPlay(hero, abilityKey);
                if (cardCriteria != null)
                {
                    // The filter tests the card that owns each ability, not the ability itself.
                    possibleAbilities = possibleAbilities.Where(a => cardCriteria.Criteria(a.CardController.Card));
                }

                // If no ability qualifies, no decision is made; a high-priority message is sent
                // instead.
                if (possibleAbilities.Count() > 0)
                {
                    // The decision is stored before it is made, so storedResults holds it even if
                    // the player declines.
                    ActivateAbilityDecision selectAbility = new ActivateAbilityDecision(this, hero, abilityKey, possibleAbilities, optional, cardSource);
                    if (storedResults != null)
                    {
                        storedResults.Add(selectAbility);
                    }
                    IEnumerator decideRoutine = MakeDecisionEvent(selectAbility);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(decideRoutine);
                    else
                    {
                        ExhaustCoroutine(decideRoutine);
                        yield return null;
                    }

                    // Activation needs a completed decision with an ability chosen, so declining
                    // an optional decision activates nothing.
                    if (selectAbility.Completed && selectAbility.SelectedAbility != null)
                    {
                        IEnumerator activateRoutine = ActivateAbility(selectAbility.SelectedAbility, cardSource);
                        if (UseUnityCoroutines)
                            yield return StartCoroutine(activateRoutine);
                        else
                        {
                            ExhaustCoroutine(activateRoutine);
                            yield return null;
                        }
                    }
                }
                else
                {
                    string cards = "cards";
                    if (cardCriteria != null)
                    {
                        cards = cardCriteria.GetDescription(true, null, null);
                    }
                    // For example, with no card criteria and a key of "power", the message reads
                    // "There are no cards in play with a power text to activate."
                    IEnumerator messageRoutine = SendMessageAction("There are no " + cards + " in play with a " + abilityKey + " text to activate.", Priority.High, cardSource, null, false);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(messageRoutine);
                    else
                    {
                        ExhaustCoroutine(messageRoutine);
                        yield return null;
                    }
                }
            }
            else
            {
                // This message is sent without a card source, since the source card is no longer
                // in play.
                IEnumerator messageRoutine = SendMessageAction(cardSource.Card.Title + " is no longer in play, so it cannot activate " + GenericStringExtensions.AorAn(abilityKey) + " text.", Priority.High, null, null, false);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(messageRoutine);
                else
                {
                    ExhaustCoroutine(messageRoutine);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Makes one card decision and then runs the action on the chosen card. A play-from-hand
        /// decision first checks whether the hero can play at all. A single required choice is
        /// auto-decided without asking, and the action runs only for a completed, uncancelled pick.
        /// </summary>
        public IEnumerator SelectCardAndDoAction(SelectCardDecision selectCardDecision, Func<SelectCardDecision, IEnumerator> actionWithCard)
        {
            bool proceed = true;
            // The check applies only to a hero's PlayCard decisions where every choice is in hand.
            // With no choices, All is true, but the choice count check below then skips everything
            // anyway.
            if (selectCardDecision.SelectionType == SelectionType.PlayCard && selectCardDecision.HeroTurnTakerController != null && selectCardDecision.Choices.All(c => c.IsInHand))
            {
                HeroTurnTakerController hero = selectCardDecision.HeroTurnTakerController;
                // A non-null message means the hero cannot play cards from their hand right now.
                // Asking for a card from it to play would then be pointless.
                string message = GetTryToPlayCardMessage(hero, false, null, null);
                if (message != null)
                {
                    // The message is tied to the card that is the source of the decision.
                    IEnumerator messageRoutine = SendMessageAction(message, Priority.High, selectCardDecision.CardSource, new Card[] { selectCardDecision.CardSource.Card }, false);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(messageRoutine);
                    else
                    {
                        ExhaustCoroutine(messageRoutine);
                        yield return null;
                    }
                    // Setting this skips the whole selection, so actionWithCard does not run.
                    proceed = false;
                }
            }

            // As in SelectCardsAndDoAction, a decision with no cards to choose from is not asked.
            if (proceed && selectCardDecision.Choices.Count() > 0)
            {
                // Only one card to pick, which will definitely be chosen.
                if (selectCardDecision.Choices.Count() == 1 && !selectCardDecision.IsOptional)
                {
                    // A single required choice is forced to auto-decide, matching the same special
                    // case in SelectCardsAndDoAction.
                    selectCardDecision.AllowAutoDecide = true;
                    selectCardDecision.AutoDecide();
                }

                // The player is asked only when the decision is not auto-decided. A decision
                // already switched to auto-decide, for example by SelectCardsDecision.AutoDecide,
                // skips the prompt.
                if (!selectCardDecision.AllowAutoDecide || !selectCardDecision.AutoDecided)
                {
                    IEnumerator selectCardRoutine = MakeDecisionAction(selectCardDecision);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(selectCardRoutine);
                    else
                    {
                        ExhaustCoroutine(selectCardRoutine);
                        yield return null;
                    }
                }

                // An auto-decided decision gets its card here rather than from a player: the first
                // choice, except that a destroy decision picks a card with the identifier
                // "SelfDestructSequence" if one is present. For example, DestroyCard choices [A,
                // SelfDestructSequence] pick the second card.
                if (selectCardDecision.AllowAutoDecide && selectCardDecision.AutoDecided)
                {
                    if (selectCardDecision.SelectionType == SelectionType.DestroyCard && selectCardDecision.Choices.Any(c => c.Identifier == "SelfDestructSequence"))
                    {
                        selectCardDecision.SelectedCard = selectCardDecision.Choices.First(c => c.Identifier == "SelfDestructSequence");
                    }
                    else
                    {
                        selectCardDecision.SelectedCard = selectCardDecision.Choices.FirstOrDefault();
                    }
                }

                // The action needs all three conditions, so a cancelled decision or an optional
                // decision left without a card does nothing more.
                if (!selectCardDecision.WasCancelled && selectCardDecision.Completed && selectCardDecision.SelectedCard != null)
                {
                    IEnumerator actionRoutine = actionWithCard(selectCardDecision);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine(actionRoutine);
                    else
                    {
                        ExhaustCoroutine(actionRoutine);
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// A way for each chosen hero to select a function to perform.
        /// </summary>
        public IEnumerator SelectFunction_ManyPlayers(Func<HeroTurnTakerController, bool> heroCriteria, Func<HeroTurnTakerController, SelectFunctionDecision> selectFunction, bool optional = false, List<SelectFunctionDecision> storedResults = null, Func<HeroTurnTakerController, string> outputIfCannotChooseFunction = null, CardSource cardSource = null)
        {
            // Given the full list of decisions, this returns a routine for each turn taker that
            // finds that hero's decision and performs it through SelectAndPerformFunction.
            Func<IEnumerable<SelectFunctionDecision>, Func<TurnTaker, IEnumerator>> playUnselectedFunction = decisions => tt =>
            {
                SelectFunctionDecision selectedFunctionDecision = (from d in decisions where d.HeroTurnTakerController.TurnTaker == tt select d).FirstOrDefault();
                return SelectAndPerformFunction(selectedFunctionDecision, storedResults);
            };
            IEnumerator performUnselectedFunctionRoutine = MakeDecisionDoThing_ManyPlayers(heroCriteria, selectFunction, playUnselectedFunction, storedResults, cardSource);
            if (UseUnityCoroutines)
                yield return StartCoroutine(performUnselectedFunctionRoutine);
            else
            {
                ExhaustCoroutine(performUnselectedFunctionRoutine);
                yield return null;
            }
        }

        /// <summary>
        /// A way for players to do something if they say yes to doing it, and something else if they say no to doing it.
        /// </summary>
        public IEnumerator YesNoDoAction_ManyPlayers(Func<HeroTurnTakerController, bool> heroCriteria, Func<HeroTurnTakerController, YesNoDecision> heroYesNoDecision, Func<HeroTurnTakerController, YesNoDecision, IEnumerator> yesAction, Func<HeroTurnTakerController, YesNoDecision, IEnumerator> noAction = null, List<YesNoDecision> storedResults = null, CardSource cardSource = null)
        {
            // Same shape as above: the selected hero's yes/no decision is found and
            // MakeYesNoDecision runs yesAction or noAction on it, where noAction may be null.
            Func<IEnumerable<YesNoDecision>, Func<TurnTaker, IEnumerator>> playYesNoDecision = decisions => tt =>
            {
                YesNoDecision selectedYesNoDecision = (from d in decisions where d.HeroTurnTakerController.TurnTaker == tt select d).FirstOrDefault();
                return MakeYesNoDecision(selectedYesNoDecision, yesAction, noAction);
            };
            IEnumerator playDecisionRoutine = MakeDecisionDoThing_ManyPlayers(heroCriteria, heroYesNoDecision, playYesNoDecision, storedResults, cardSource);
            if (UseUnityCoroutines)
                yield return StartCoroutine(playDecisionRoutine);
            else
            {
                ExhaustCoroutine(playDecisionRoutine);
                yield return null;
            }
        }

        public IEnumerator SelectCardAndDoAction_ManyPlayers(Func<HeroTurnTakerController, bool> heroCriteria, Func<HeroTurnTakerController, SelectCardDecision> heroSelectCardDecision, Func<SelectCardDecision, IEnumerator> actionWithCard, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            // Same shape again: the selected hero's card decision is found and run through
            // SelectCardAndDoAction with the shared actionWithCard.
            Func<IEnumerable<SelectCardDecision>, Func<TurnTaker, IEnumerator>> playUnselectedCard = decisions => tt =>
            {
                SelectCardDecision selectedCardDecision = (from d in decisions where d.HeroTurnTakerController.TurnTaker == tt select d).FirstOrDefault();
                return SelectCardAndDoAction(selectedCardDecision, actionWithCard);
            };
            IEnumerator performUnselectedCardRoutine = MakeDecisionDoThing_ManyPlayers(heroCriteria, heroSelectCardDecision, playUnselectedCard, storedResults, cardSource);
            if (UseUnityCoroutines)
                yield return StartCoroutine(performUnselectedCardRoutine);
            else
            {
                ExhaustCoroutine(performUnselectedCardRoutine);
                yield return null;
            }
        }

        /// <summary>
        /// Shared core of the _ManyPlayers methods. It builds one decision per hero that passes
        /// heroCriteria and is visible to the card source, storing each one. It then runs a single
        /// SelectTurnTakersDecision over those heroes, and the action looks up and runs the
        /// selected hero's decision.
        /// </summary>
        private IEnumerator MakeDecisionDoThing_ManyPlayers<T>(Func<HeroTurnTakerController, bool> heroCriteria, Func<HeroTurnTakerController, T> heroDecision, Func<IEnumerable<T>, Func<TurnTaker, IEnumerator>> action, List<T> storedResults = null, CardSource cardSource = null) where T : IDecision
        {
            List<T> decisionsToAsk = new List<T>();
            // The query is deferred and is enumerated once, by the foreach below.
            IEnumerable<HeroTurnTakerController> heroes = from httc in FindHeroTurnTakerControllers().Where(heroCriteria) where IsTurnTakerVisibleToCardSource(httc.TurnTaker, cardSource) select httc;
            SelectionType? selectionType = null;
            bool allSameSelectionType = true;
            bool allOptional = true;

            foreach (HeroTurnTakerController hero in heroes)
            {
                T decision = heroDecision(hero);
                decisionsToAsk.Add(decision);
                if (storedResults != null)
                {
                    storedResults.Add(decision);
                }
                // The first decision sets the selection type, and any later decision with a
                // different type marks the set as mixed. For example, one PlayCard and one
                // DiscardCard decision lead to MakeDecision below.
                if (!selectionType.HasValue)
                {
                    selectionType = decision.SelectionType;
                }
                else if (selectionType != decision.SelectionType)
                {
                    allSameSelectionType = false;
                }
                // Hero selection is optional only when every per-hero decision is optional.
                if (!decision.IsOptional)
                {
                    allOptional = false;
                }
            }

            // With no eligible heroes, nothing is asked and no action runs.
            if (decisionsToAsk.Count > 0)
            {
                if (!allSameSelectionType)
                {
                    selectionType = SelectionType.MakeDecision;
                }

                // The turn taker criteria allow only heroes that have a decision.
                // action(decisionsToAsk) binds the list so each selected turn taker runs its own
                // decision. selectionType has a value here because at least one decision was
                // added.
                IEnumerator selectHeroesAndPerformActionRoutine = SelectTurnTakersAndDoAction(new SelectTurnTakersDecision(this, null, new LinqTurnTakerCriteria(tt => decisionsToAsk.Any(d => d.HeroTurnTakerController.TurnTaker == tt), "applicable heroes"), selectionType.Value, null, allOptional, null, true, true, cardSource: cardSource), action(decisionsToAsk), cardSource: cardSource);
                if (UseUnityCoroutines)
                    yield return StartCoroutine(selectHeroesAndPerformActionRoutine);
                else
                {
                    ExhaustCoroutine(selectHeroesAndPerformActionRoutine);
                    yield return null;
                }
            }
        }
    }
}
