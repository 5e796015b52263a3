/*
 * Wraps game operations in coroutines: choosing a number, a damage redirect target, damage
 * targets, turn takers, HP gainers, phase action counts, phase changes, shuffles, turn skips, game
 * start, flipped-hero handling, incapacitated abilities and powers. Each method builds a decision
 * or action object, optionally appends the decision to a caller-supplied list so the caller can
 * read the answer afterwards, and hands it to MakeDecisionAction, DoAction or a
 * SelectCard(s)AndDoAction helper. The returned enumerator is then either yielded through
 * StartCoroutine when UseUnityCoroutines is set, or driven by ExhaustCoroutine followed by a
 * single yield of null. Because these are C# iterator methods, nothing runs, not even the logging
 * or the storedResults bookkeeping, until the caller iterates the returned IEnumerator.
 */
using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    public partial class GameController
    {
        #region Select

        /// <summary>
        /// Does not return the chosen number. The caller gets it by reading the
        /// SelectNumberDecision it finds in storedResults after iteration finishes, so passing null
        /// storedResults leaves the answer unreachable from here.
        /// </summary>
        public IEnumerator SelectNumber(HeroTurnTakerController hero, SelectionType selectionType, int min, int max, bool optional, bool allowAutoDecide, Func<int, bool> additionalCriteria, List<SelectNumberDecision> storedResults, CardSource cardSource)
        {
            var decision = new SelectNumberDecision(this, hero, selectionType, min, max, optional, allowAutoDecide, additionalCriteria, cardSource);
            if (storedResults != null)
            {
                // The decision is added before it is resolved, so the list holds the same object
                // that MakeDecisionAction later fills in.
                storedResults.Add(decision);
            }

            var decideE = MakeDecisionAction(decision);
            // When UseUnityCoroutines is set, the started coroutine is yielded to the caller.
            // Otherwise ExhaustCoroutine drives the enumerator and the method yields null once.
            // Every method in this file repeats this branch.
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(decideE);
            }
            else
            {
                this.ExhaustCoroutine(decideE);
                yield return null;
            }
        }
        #endregion

        #region Select and Redirect
        /// <summary>
        /// The chosen card becomes the new target of the given DealDamageAction through
        /// RedirectDamage. The decision carries the damage action, and its selection type is
        /// RedirectDamage.
        /// </summary>
        public IEnumerator SelectTargetAndRedirectDamage(HeroTurnTakerController hero, Func<Card, bool> criteria, DealDamageAction dealDamageAction, bool optional = false, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            // The damage action's current target is excluded, so a redirect can never pick the
            // card that is already being hit.
            IEnumerable<Card> choices = this.FindCardsWhere((Card card) => IsTargetable(card) && card != dealDamageAction.Target, true);

            if (criteria != null)
            {
                // This only narrows the candidate set. With null criteria the choices are every
                // targetable card other than the current target. The Where is deferred, so the
                // filter is evaluated when the decision enumerates its choices.
                choices = choices.Where(criteria);
            }

            var decision = new SelectCardDecision(this, hero, SelectionType.RedirectDamage, choices, optional, false, null, dealDamageAction, null, null, null, cardSource);
            if (storedResults != null)
            {
                storedResults.Add(decision);
            }

            // The lambda reads d.SelectedCard only when the action runs, that is, after the player
            // has chosen.
            var selectAndRedirect = SelectCardAndDoAction(decision, (SelectCardDecision d) => RedirectDamage(dealDamageAction, d.SelectedCard, cardSource));
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(selectAndRedirect);
            }
            else
            {
                this.ExhaustCoroutine(selectAndRedirect);
                yield return null;
            }

        }
        #endregion

        #region Select and Deal Damage

        /// <summary>
        /// Fixed-amount overload. Each selected target takes the same amount and damage type from
        /// source. numberOfTargets null means the count is not fixed, and requiredTargets is the
        /// minimum forwarded to the decision.
        /// </summary>
        public IEnumerator SelectTargetsAndDealDamage(HeroTurnTakerController hero, Card source, int amount, DamageType damageType, int? numberOfTargets, bool optional, int? requiredTargets, bool isIrreducible = false, bool allowAutoDecide = false, bool autoDecide = false, Func<Card, bool> additionalCriteria = null, List<SelectCardDecision> storedResultsDecisions = null, List<DealDamageAction> storedResultsDamage = null, IEnumerable<DealDamageAction> followUpDamageInformation = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, bool selectTargetsEvenIfCannotDealDamage = false, int? overrideSequenceIndex = null, CardSource cardSource = null)
        {
            // This count feeds only the pre-damage log message. With numberOfTargets null, 5
            // targets in play and an additionalCriteria matching 3 of them, the message reports 3.
            // A given numberOfTargets is used as is.
            int tempNumber = numberOfTargets ?? FindTargetsInPlay().Where(additionalCriteria ?? ((Card card) => true)).Count();
            LogPreDamageMessage(cardSource, source, amount, damageType, isIrreducible, tempNumber, (int?)requiredTargets, optional, null, followUpDamageInformation);

            // Every candidate must be targetable. additionalCriteria, when given, is ANDed on top
            // rather than replacing this check.
            Func<Card, bool> fullCriteria = (Card card) => IsTargetable(card);
            if (additionalCriteria != null)
            {
                fullCriteria = (Card card) => IsTargetable(card) && additionalCriteria(card);
            }

            // A non-null result is the card stopping source from dealing damage, and its Title
            // appears in the message below. When selectTargetsEvenIfCannotDealDamage is true,
            // selection still goes ahead, and the same flag is forwarded into the decision.
            var canDealDamage = CanDealDamage(source);
            if (canDealDamage == null || selectTargetsEvenIfCannotDealDamage)
            {
                var decision = new SelectTargetsDecision(this, hero, fullCriteria, numberOfTargets, optional, requiredTargets, allowAutoDecide, source, amount, damageType, isIrreducible, followUpDamageInformation, null, selectTargetsEvenIfCannotDealDamage, null, null, SelectionType.SelectTarget, cardSource);
                decision.OverrideSequenceIndex = overrideSequenceIndex;
                // autoDecide marks the decision as auto-decided before it runs. allowAutoDecide
                // only permits that and is passed separately to the constructor.
                if (autoDecide)
                {
                    decision.AutoDecide();
                }

                // Checked by SelectCardsAndDoAction between selections. Once source has left play
                // or sits under a card, further targets are not processed. A null source never
                // triggers this stop.
                Func<bool> stopIfSourceLeavesPlay = () => source != null && !source.IsInPlayAndNotUnderCard;

                // Each selected card gets its own DealDamage. The resulting damage actions go to
                // storedResultsDamage, the per-target decisions to storedResultsDecisions, and
                // addStatusEffect is passed along with each hit.
                var dealDamageE = SelectCardsAndDoAction(decision, (SelectCardDecision d) => DealDamage(source, d.SelectedCard, amount, damageType, isIrreducible, false, storedResultsDamage, addStatusEffect, null, cardSource), storedResultsDecisions, stopIfSourceLeavesPlay, cardSource);
                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(dealDamageE);
                }
                else
                {
                    this.ExhaustCoroutine(dealDamageE);
                    yield return null;
                }
            }
            else
            {
                // In the prevented branch no decision is created, so neither storedResults list
                // gains entries, and only this message is produced.
                var e = SendMessageAction(canDealDamage.Title + " prevented " + source.Title + " from dealing damage.", Priority.Medium, cardSource, new Card[] { canDealDamage }, true);
                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    this.ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Per-target overload. amount maps each chosen card to its damage, and
        /// dynamicNumberOfTargets supplies the count lazily. Unlike the fixed overload, there is no
        /// autoDecide parameter here, and damageSourceInfo is threaded through to both the criteria
        /// and DealDamage.
        /// </summary>
        public IEnumerator SelectTargetsAndDealDamage(HeroTurnTakerController hero, Card source, Func<Card, int?> amount, DamageType damageType, Func<int> dynamicNumberOfTargets, bool optional, int? requiredTargets, bool isIrreducible = false, bool allowAutoDecide = false, Func<Card, bool> additionalCriteria = null, List<SelectCardDecision> storedResultsDecisions = null, List<DealDamageAction> storedResultsDamage = null, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, bool selectTargetsEvenIfCannotDealDamage = false, int? overrideSequenceIndex = null, TargetInfo damageSourceInfo = null, CardSource cardSource = null)
        {
            // Uses the dynamic logging variant because no single amount or target count exists to
            // report up front.
            LogPreDamageMessageForDynamicAmounts(cardSource, source, damageType, isIrreducible, (int?)requiredTargets, optional, additionalCriteria, dynamicFollowUpDamageInformation);

            Func<Card, bool> fullCriteria = (Card card) => IsTargetable(card);
            if (additionalCriteria != null)
            {
                fullCriteria = (Card card) => IsTargetable(card) && additionalCriteria(card);
            }

            var canDealDamage = CanDealDamage(source);
            if (canDealDamage == null || selectTargetsEvenIfCannotDealDamage)
            {
                // The fixed number and fixed amount are passed as null. The decision instead calls
                // dynamicNumberOfTargets and a criteria factory wrapping GetDamageTargetCriteria,
                // which receives the same amount function, follow-ups and source info used for the
                // actual hits.
                var decision = new SelectTargetsDecision(this, hero, fullCriteria, null, optional, requiredTargets, allowAutoDecide, source, (Func<Card, int?>)null, damageType, isIrreducible, null, dynamicFollowUpDamageInformation, selectTargetsEvenIfCannotDealDamage, dynamicNumberOfTargets, () => GetDamageTargetCriteria(source, amount, damageType, isIrreducible, dynamicFollowUpDamageInformation, cardSource, damageSourceInfo), SelectionType.SelectTarget, cardSource);
                decision.OverrideSequenceIndex = overrideSequenceIndex;

                Func<bool> stopIfSourceLeavesPlay = () => source != null && !source.IsInPlayAndNotUnderCard;
                // amount is passed as the function itself, so DealDamage receives a per-card
                // amount rather than one number.
                var dealDamageE = SelectCardsAndDoAction(decision, (SelectCardDecision d) => DealDamage(source, d.SelectedCard, amount, damageType, isIrreducible, false, storedResultsDamage, addStatusEffect, damageSourceInfo, cardSource), storedResultsDecisions, stopIfSourceLeavesPlay, cardSource);
                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(dealDamageE);
                }
                else
                {
                    this.ExhaustCoroutine(dealDamageE);
                    yield return null;
                }
            }
            else
            {
                var e = SendMessageAction(canDealDamage.Title + " prevented " + source.Title + " from dealing damage.", Priority.Medium, cardSource, new Card[] { canDealDamage }, true);
                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    this.ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }

        #endregion

        #region Select TurnTaker and Do Action

        /// <summary>
        /// Candidates are all non-hero turn takers plus heroes that are neither incapacitated nor
        /// out of the game, narrowed by additionalCriteria when given. The result is read from the
        /// decision in storedResults.
        /// </summary>
        public IEnumerator SelectTurnTaker(HeroTurnTakerController hero, SelectionType selectionType, bool optional, bool allowAutoDecide, List<SelectTurnTakerDecision> storedResults, Func<TurnTaker, bool> additionalCriteria = null, int? numberOfCards = null, CardSource cardSource = null)
        {
            // The t.IsHero inside the second operand is always true once !t.IsHero is false, so
            // this keeps non-heroes and active heroes.
            IEnumerable<TurnTaker> choices = Game.TurnTakers.Where((TurnTaker t) => !t.IsHero || (t.IsHero && !t.ToHero().IsIncapacitatedOrOutOfGame));
            if (additionalCriteria != null)
            {
                choices = choices.Where(additionalCriteria);
            }

            var decision = new SelectTurnTakerDecision(this, hero, choices, selectionType, optional, allowAutoDecide, numberOfCards, null, null, cardSource);
            if (storedResults != null)
            {
                storedResults.Add(decision);
            }

            // A forced single choice skips the player entirely. Example: if additionalCriteria
            // leaves one active hero and optional is false, that hero is stored as
            // SelectedTurnTaker and FinishedSelecting is set, without MakeDecisionAction ever
            // running. With optional true, the player is still asked, so they can decline.
            if (choices.Count() == 1 && !optional)
            {
                decision.SelectedTurnTaker = decision.Choices.FirstOrDefault();
                decision.FinishedSelecting = true;
            }
            else
            {

                var decideE = MakeDecisionAction(decision);
                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(decideE);
                }
                else
                {
                    this.ExhaustCoroutine(decideE);
                    yield return null;
                }
            }
        }


        /// <summary>
        /// Runs actionWithTurnTaker once for the chosen turn taker. Used directly, and by
        /// SelectTurnTakersAndDoAction for each pick in a multi-selection.
        /// </summary>
        public IEnumerator SelectTurnTakerAndDoAction(SelectTurnTakerDecision selectTurnTaker, Func<TurnTaker, IEnumerator> actionWithTurnTaker)
        {
            // Both flags must hold. The first entry of Choices is then taken as the answer, so the
            // order of Choices decides the auto pick.
            if (selectTurnTaker.AllowAutoDecide && selectTurnTaker.AutoDecided)
            {
                selectTurnTaker.SelectedTurnTaker = selectTurnTaker.Choices.FirstOrDefault();
            }
            else
            {
                var selectCardE = MakeDecisionAction(selectTurnTaker);
                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(selectCardE);
                }
                else
                {
                    this.ExhaustCoroutine(selectCardE);
                    yield return null;
                }
            }

            // The action is skipped when the decision was cancelled, did not complete, or ended
            // with no selection, as when an optional decision is declined.
            if (!selectTurnTaker.WasCancelled && selectTurnTaker.Completed && selectTurnTaker.SelectedTurnTaker != null)
            {
                var actionE = actionWithTurnTaker(selectTurnTaker.SelectedTurnTaker);
                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(actionE);
                }
                else
                {
                    this.ExhaustCoroutine(actionE);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Repeatedly asks for one turn taker at a time and runs actionWithTurnTaker on each, until
        /// the aggregate decision completes, is cancelled, or its card source can no longer act.
        /// Each sub-decision is appended to storedResults.
        /// </summary>
        public IEnumerator SelectTurnTakersAndDoAction(SelectTurnTakersDecision selectTurnTakersDecision, Func<TurnTaker, IEnumerator> actionWithTurnTaker, List<SelectTurnTakerDecision> storedResults = null, CardSource cardSource = null)
        {
            // With no turn takers matching the criteria, the method ends without any decision. A
            // message is posted only if the criteria carry a description.
            if (this.FindTurnTakersWhere(selectTurnTakersDecision.Criteria.Criteria).Count() == 0)
            {
                if (!string.IsNullOrEmpty(selectTurnTakersDecision.Criteria.Description))
                {
                    // Built from the criteria description, e.g. a description of "heroes with
                    // cards in hand" yields "There are no heroes with cards in hand."
                    var sendMessage = this.SendMessageAction("There are no " + selectTurnTakersDecision.Criteria.Description + ".", Priority.High, cardSource, null, true);

                    if (this.UseUnityCoroutines)
                    {
                        yield return StartCoroutine(sendMessage);
                    }
                    else
                    {
                        this.ExhaustCoroutine(sendMessage);
                        yield return null;
                    }
                }
                // Also reached when the description is empty, in which case the method ends
                // silently.
                yield break;
            }

            // Stays null for a non-optional decision. The || below short-circuits on !IsOptional,
            // so DidAnswerYes is only consulted when a yes/no was actually asked.
            YesNoDecision yesNo = null;
            if (selectTurnTakersDecision.IsOptional)
            {
                bool upTo = false;
                // upTo is true only when RequiredDecisions is explicitly 0. A null or positive
                // value leaves it false.
                if (selectTurnTakersDecision.RequiredDecisions.HasValue && selectTurnTakersDecision.RequiredDecisions.Value == 0)
                {
                    upTo = true;
                }

                // The yes/no is asked up front, before any individual pick. It is given
                // NumberOfTurnTakers and the upTo flag.
                yesNo = new YesNoAmountDecision(this, selectTurnTakersDecision.HeroTurnTakerController, selectTurnTakersDecision.SelectionType, selectTurnTakersDecision.NumberOfTurnTakers, upTo, false, null, cardSource);
                var yesNoE = MakeDecisionAction(yesNo);
                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(yesNoE);
                }
                else
                {
                    this.ExhaustCoroutine(yesNoE);
                    yield return null;
                }
            }

            if (!selectTurnTakersDecision.IsOptional || DidAnswerYes(yesNo))
            {
                // All three conditions are re-checked before each pick, so a cancellation,
                // completion or loss of the card source's ability to act stops the loop before the
                // next sub-decision is made.
                while (!selectTurnTakersDecision.WasCancelled && !selectTurnTakersDecision.Completed && this.CanCardSourcePerformActions(selectTurnTakersDecision.CardSource))
                {
                    // The aggregate hands out a fresh single-pick decision each pass. Its choices
                    // come from the aggregate, not from this method.
                    var decision = selectTurnTakersDecision.GetNextSelectTurnTakerDecision();

                    if (storedResults != null)
                    {
                        storedResults.Add(decision);
                    }

                    var count = decision.Choices.Count();
                    // If a selection only has one choice and is not optional, just automatically select that.
                    if (count == 1 && !decision.IsOptional)
                    {
                        // AllowAutoDecide is forced on because SelectTurnTakerAndDoAction takes
                        // its no-prompt path only when both AllowAutoDecide and AutoDecided are
                        // true.
                        decision.AllowAutoDecide = true;
                        decision.AutoDecide();
                    }

                    var selectDoE = SelectTurnTakerAndDoAction(decision, actionWithTurnTaker);
                    if (this.UseUnityCoroutines)
                    {
                        yield return StartCoroutine(selectDoE);
                    }
                    else
                    {
                        this.ExhaustCoroutine(selectDoE);
                        yield return null;
                    }
                    // A single auto-decided pick, including the forced single-choice case above,
                    // marks the whole aggregate as auto-decided.
                    if ((decision.AllowAutoDecide && decision.AutoDecided))
                    {
                        selectTurnTakersDecision.AutoDecide();
                    }

                    // If this decision is optional and there are no more to do, we're done.
                    if (decision.Completed && decision.IsOptional && decision.SelectedTurnTaker == null)
                    {
                        selectTurnTakersDecision.FinishedSelecting = true;
                    }

                    // If this decision was cancelled, cancel the entire decisions
                    if (decision.WasCancelled)
                    {
                        selectTurnTakersDecision.WasCancelled = true;
                    }

                    // If that was the last TurnTaker, don't ask for another.
                    if (decision.Choices.Count() == 1)
                    {
                        selectTurnTakersDecision.FinishedSelecting = true;
                    }
                }
            }
        }

        #endregion

        #region TurnTakers

        /// <summary>
        /// Matches on DeckDefinition.Identifier and delegates to the TurnTaker overload. The loop
        /// does not stop at the first match, so every controller with that identifier is activated
        /// in order, and an unknown identifier does nothing.
        /// </summary>
        public IEnumerator SetActiveTurnTaker(string identifier)
        {
            foreach (var controller in _turnTakerControllers)
            {
                if (controller.TurnTaker.DeckDefinition.Identifier == identifier)
                {
                    var setActiveEnumerator = SetActiveTurnTaker(controller.TurnTaker);
                    if (this.UseUnityCoroutines)
                    {
                        yield return StartCoroutine(setActiveEnumerator);
                    }
                    else
                    {
                        this.ExhaustCoroutine(setActiveEnumerator);
                        yield return null;
                    }
                }
            }
        }

        #endregion

        #region SetHP

        /// <summary>
        /// The action is attributed to cardSource when one is given, otherwise to this controller.
        /// The later action wrappers use the same two-constructor choice.
        /// </summary>
        public IEnumerator SetHP(Card hpGainer, int amount, CardSource cardSource = null)
        {
            SetHPAction action = null;
            if (cardSource != null)
            {
                action = new SetHPAction(cardSource, hpGainer, amount);
            }
            else
            {
                action = new SetHPAction(this, hpGainer, amount);
            }

            var doActionE = DoAction(action);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(doActionE);
            }
            else
            {
                this.ExhaustCoroutine(doActionE);
                yield return null;
            }
        }

        /// <summary>
        /// Selects any number of targetable cards matching criteria and sets each one's HP to the
        /// value amountBasedOnTarget returns for that card. criteria is called without a null
        /// check, so it must be supplied.
        /// </summary>
        public IEnumerator SetHP(HeroTurnTakerController hero, Func<Card, bool> criteria, Func<Card, int> amountBasedOnTarget, int? numberOfCardsToHeal = null, bool optional = false, int? requiredHpGainers = null, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            // Targetability is required in addition to the caller's criteria.
            Func<Card, bool> fullCriteria = (Card card) => IsTargetable(card) && criteria(card);
            var selectCardsDecision = new SelectCardsDecision(this, hero, fullCriteria, SelectionType.SetHP, numberOfCardsToHeal, optional, requiredHpGainers, true, true, false, null, null, null, cardSource);
            // When ShouldAutoGainHP returns true, the selection is marked auto-decided before it
            // runs.
            if (ShouldAutoGainHP())
            {
                selectCardsDecision.AutoDecide();
            }
            // The amount is computed per selected card at the moment its action runs. The null
            // argument means no stop predicate is checked between selections.
            var selectAndHealE = SelectCardsAndDoAction(selectCardsDecision, (SelectCardDecision d) => SetHP(d.SelectedCard, amountBasedOnTarget(d.SelectedCard), cardSource), storedResults, null, cardSource);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(selectAndHealE);
            }
            else
            {
                this.ExhaustCoroutine(selectAndHealE);
                yield return null;
            }
        }
        #endregion

        #region PhaseActionCount
        /// <summary>
        /// The count is derived from how many cards match cardCriteria. That counting happens
        /// inside SetPhaseActionCountAction, not here.
        /// </summary>
        public IEnumerator SetPhaseActionCountBasedOnNumberOfMatchingCards(TurnPhase phase, CardCriteria cardCriteria, CardSource cardSource)
        {
            SetPhaseActionCountAction action = null;
            if (cardSource != null)
            {
                action = new SetPhaseActionCountAction(cardSource, phase, cardCriteria);
            }
            else
            {
                action = new SetPhaseActionCountAction(this, phase, cardCriteria);
            }

            var doActionE = DoAction(action);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(doActionE);
            }
            else
            {
                this.ExhaustCoroutine(doActionE);
                yield return null;
            }
        }

        /// <summary>
        /// amount is nullable and is passed to the action as is.
        /// </summary>
        public IEnumerator SetPhaseActionCount(TurnPhase phase, int? amount, CardSource cardSource)
        {
            SetPhaseActionCountAction action = null;
            if (cardSource != null)
            {
                action = new SetPhaseActionCountAction(cardSource, phase, amount);
            }
            else
            {
                action = new SetPhaseActionCountAction(this, phase, amount);
            }

            var doActionE = DoAction(action);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(doActionE);
            }
            else
            {
                this.ExhaustCoroutine(doActionE);
                yield return null;
            }
        }
        #endregion

        #region TurnPhases
        /// <summary>
        /// A null phase produces no action and the enumerator ends without yielding. For other
        /// phases, action counts are prepared first and then a PhaseChangeAction moves the game
        /// from the current active phase to the new one.
        /// </summary>
        public IEnumerator SetTurnPhase(TurnPhase turnPhase)
        {
            if (turnPhase != null)
            {
                // Counts are reset each time one of these phases is entered, so leftovers from an
                // earlier visit do not carry over.
                if (turnPhase.IsPlayCard || turnPhase.IsUsePower || turnPhase.IsUseIncapacitatedAbility || turnPhase.IsDrawCard)
                {
                    // Initialize phase action counts.
                    turnPhase.PhaseActionCountRoot = 1;
                    // Root 1 with modifiers and used both 0 is the baseline for a fresh phase.
                    turnPhase.PhaseActionCountModifiers = 0;
                    turnPhase.PhaseActionCountUsed = 0;
                }

                // This check must come after the reset above, which would otherwise wipe the
                // bonus. Example: a turn taker with no card plays and no power uses this turn
                // enters its draw phase with root 1 and modifiers 1.
                if (turnPhase.IsDrawCard)
                {
                    // Only journal entries from this turn count: cards owned by the phase's turn
                    // taker, and powers used by it.
                    var playCardEntries = Game.Journal.PlayCardEntriesThisTurn().Where(e => e.CardPlayed.Owner == turnPhase.TurnTaker);
                    var usePowerEntries = Game.Journal.UsePowerEntriesThisTurn().Where(e => e.PowerUser == turnPhase.TurnTaker);
                    if (playCardEntries.Count() == 0 && usePowerEntries.Count() == 0)
                    {
                        Log.Debug(turnPhase.TurnTaker.Name + " did not play a card or use a power this turn. Increasing draw count by 1.");
                        turnPhase.PhaseActionCountModifiers += 1;
                    }
                }


                TurnPhase fromPhase = Game.ActiveTurnPhase;

                // Counts are set before DoAction so anything reacting to the phase change already
                // sees the initialized values.
                var phaseChangeAction = new PhaseChangeAction(this, Game.ActiveTurnPhase, turnPhase);


                var phaseChangeEnumerator = DoAction(phaseChangeAction);
                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(phaseChangeEnumerator);
                }
                else
                {
                    this.ExhaustCoroutine(phaseChangeEnumerator);
                    yield return null;
                }
            }
        }
        #endregion

        #region Shuffling
        /// <summary>
        /// Shuffles the given location through a ShuffleCardsAction, attributed to cardSource when
        /// one is given.
        /// </summary>
        public IEnumerator ShuffleCards(Location location, CardSource cardSource = null)
        {
            ShuffleCardsAction shuffleAction = null;
            if (cardSource != null)
            {
                shuffleAction = new ShuffleCardsAction(cardSource, location);
            }
            else
            {
                shuffleAction = new ShuffleCardsAction(this, location);
            }

            var shuffleActionE = DoAction(shuffleAction);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(shuffleActionE);
            }
            else
            {
                this.ExhaustCoroutine(shuffleActionE);
                yield return null;
            }
        }

        /// <summary>
        /// necessaryToPlayCard is passed through to the action unchanged.
        /// </summary>
        public IEnumerator ShuffleTrashIntoDeck(TurnTakerController turnTakerController, bool necessaryToPlayCard = false, CardSource cardSource = null)
        {
            ShuffleTrashIntoDeckAction action = null;
            if (cardSource != null)
            {
                action = new ShuffleTrashIntoDeckAction(cardSource, turnTakerController, necessaryToPlayCard);
            }
            else
            {
                action = new ShuffleTrashIntoDeckAction(this, turnTakerController, necessaryToPlayCard);
            }

            var doActionE = DoAction(action);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(doActionE);
            }
            else
            {
                this.ExhaustCoroutine(doActionE);
                yield return null;
            }
        }

        /// <summary>
        /// Runs SkipToNextTurnAction, attributed to cardSource when given, otherwise to the
        /// controller.
        /// </summary>
        public IEnumerator SkipToNextTurn(CardSource cardSource = null)
        {
            SkipToNextTurnAction action = null;
            if (cardSource != null)
            {
                action = new SkipToNextTurnAction(cardSource);
            }
            else
            {
                action = new SkipToNextTurnAction(this);
            }

            var doActionE = DoAction(action);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(doActionE);
            }
            else
            {
                this.ExhaustCoroutine(doActionE);
                yield return null;
            }
        }

        /// <summary>
        /// The do-while advances at least one turn even if turnTakerC is already active, and then
        /// keeps advancing until it becomes active again. Game over also ends the loop.
        /// </summary>
        public IEnumerator SkipToTurnTakerTurn(TurnTakerController turnTakerC)
        {
            do
            {
                var skipE = CyclePhasesToNextTurn(1);
                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(skipE);
                }
                else
                {
                    this.ExhaustCoroutine(skipE);
                    yield return null;
                }
            }
            while (ActiveTurnTakerController != turnTakerC && !IsGameOver);
        }
        #endregion

        #region Activating TurnTakerControllers and HasGameStarted

        /// <summary>
        /// Journal recording is switched on first, so everything the turn-taker controllers do
        /// while starting is recorded. Controllers start one after another in TurnTakerControllers
        /// order.
        /// </summary>
        public IEnumerator StartGame(bool startTurnTakerControllers = true)
        {
            Game.Journal.Recording = true;
            SetupUnlockables();
            if (startTurnTakerControllers)
            {
                foreach (var controller in TurnTakerControllers)
                {
                    var e = controller.StartGame();
                    if (this.UseUnityCoroutines)
                    {
                        yield return StartCoroutine(e);
                    }
                    else
                    {
                        this.ExhaustCoroutine(e);
                        yield return null;
                    }
                }
            }
            // Set whether or not controllers were started, but only after all of them have run. An
            // enumerator abandoned midway leaves HasGameStarted false.
            HasGameStarted = true;
        }

        /// <summary>
        /// Unlike StartGame, this only sets up unlockables: it does not touch journal recording,
        /// start controllers or set HasGameStarted.
        /// </summary>
        public void ResumeGame()
        {
            SetupUnlockables();
        }

        /// <summary>
        /// Shared by StartGame and ResumeGame, so unlockable promo cards are registered on both
        /// paths.
        /// </summary>
        private void SetupUnlockables()
        {
            // Unlockable promo cards are registered through _promoCardManager.
            _promoCardManager.AddUnlockablePromoCards();
        }
        #endregion


        #region Flipping
        /// <summary>
        /// The turn is ended only when the flipped hero owns the active phase and that phase is
        /// neither the start nor the end phase. The hero's phases are updated in every case, after
        /// any forced end of turn.
        /// </summary>
        public IEnumerator UpdateTurnPhasesForFlippedHero(HeroTurnTakerController hero)
        {
            // If the hero is flipped during their own turn, end that turn immediately.
            if (ActiveTurnPhase.TurnTaker == hero.TurnTaker && !ActiveTurnPhase.IsStart && !ActiveTurnPhase.IsEnd)
            {
                var endTurn = this.ImmediatelyEndTurn(hero);

                if (this.UseUnityCoroutines)
                {
                    yield return StartCoroutine(endTurn);
                }
                else
                {
                    this.ExhaustCoroutine(endTurn);
                    yield return null;
                }
            }

            hero.HeroTurnTaker.UpdateTurnPhasesForFlipped();

        }

        #endregion

        #region Using Incapacitated Ability
        /// <summary>
        /// The phase's used-action count is raised only after the ability's action has been run
        /// through the coroutine branch, and it is raised for the UseIncapacitatedAbility phase
        /// kind.
        /// </summary>
        public IEnumerator UseIncapacitatedAbility(IncapacitatedAbility abilityToUse)
        {
            UseIncapacitatedAbilityAction useAction = new UseIncapacitatedAbilityAction(this, abilityToUse);
            var e = DoAction(useAction);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(e);
            }
            else
            {
                this.ExhaustCoroutine(e);
                yield return null;
            }

            IncreasePhaseActionUsedCountIfApplicable(null, Phase.UseIncapacitatedAbility);
        }

        /// <summary>
        /// Builds the ability from the hero and index, then goes through the overload above, so the
        /// phase count update applies here too.
        /// </summary>
        public IEnumerator UseIncapacitatedAbility(HeroTurnTakerController hero, int abilityIndex)
        {
            var ability = new IncapacitatedAbility(hero, abilityIndex);
            var usePowerE = UseIncapacitatedAbility(ability);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(usePowerE);
            }
            else
            {
                this.ExhaustCoroutine(usePowerE);
                yield return null;
            }
        }
        #endregion


        #region Power Usage

        /// <summary>
        /// Looks up the card controller by identifier and builds a Power from the card definition's
        /// power at powerIndex, with the controller's UsePower(powerIndex) as its effect. The
        /// controller is used without a null check, and ElementAt throws
        /// ArgumentOutOfRangeException for an index beyond the definition's powers.
        /// </summary>
        public IEnumerator UsePower(string cardIdentifier, int powerIndex)
        {
            // Find the card controller for that card
            CardController cc = this.FindCardController(cardIdentifier);
            // Get the right power
            Power power = new Power(cc.HeroTurnTakerController, cc, cc.Card.Definition.Powers.ElementAt(powerIndex), cc.UsePower(powerIndex), powerIndex, new CardSource(cc));

            // Both lookups end in the UsePower(Power) overload, which runs the power.
            var usePowerE = UsePower(power);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(usePowerE);
            }
            else
            {
                this.ExhaustCoroutine(usePowerE);
                yield return null;
            }
        }

        /// <summary>
        /// Unlike the identifier overload, powerIndex here indexes GetAllPowersForCardController,
        /// so it follows that list's order rather than the card definition's. An out-of-range index
        /// makes ElementAt throw.
        /// </summary>
        public IEnumerator UsePower(Card card, int powerIndex)
        {
            // Find the card controller for that card
            CardController cc = this.FindCardController(card);
            // Get the right power
            Power power = GetAllPowersForCardController(cc).ElementAt(powerIndex);

            var usePowerE = UsePower(power);
            if (this.UseUnityCoroutines)
            {
                yield return StartCoroutine(usePowerE);
            }
            else
            {
                this.ExhaustCoroutine(usePowerE);
                yield return null;
            }
        }
        #endregion

    }
}
