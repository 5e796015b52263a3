/*
 * Runs power uses, ability activations, yes/no decisions and damage redirection as coroutines, and
 * turns status effects into engine triggers. Each Add*StatusEffect method compiles the effect's
 * criteria into predicates once, wraps its response in DoStatusEffect, and registers a Trigger
 * tagged with the effect through its StatusEffect property. AddStatusEffectExpiry adds a
 * StatusEffectController to _statusEffectControllers and one After trigger per expiry criterion
 * the effect has. When any of those fires, RemoveStatusEffect drops every trigger and controller
 * tagged with that effect and removes it from Game.StatusEffects. Nested coroutines share one
 * pattern: with UseUnityCoroutines they are yielded through StartCoroutine, otherwise
 * ExhaustCoroutine runs them to completion and a single null is yielded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// The GameController acts as middle-ware between the game logic and the user interface.
    /// </summary>
    public partial class GameController
    {
        /// <summary>
        /// Builds a UsePowerAction credited to cardSource when one is given, or to the controller
        /// itself when not, and runs it through DoAction like any other game action.
        /// </summary>
        public System.Collections.IEnumerator UsePower(Power powerToUse, CardSource cardSource = null)
        {
            UsePowerAction usePowerAction = null;
            if (cardSource != null)
            {
                usePowerAction = new UsePowerAction(cardSource, powerToUse);
            }
            else
            {
                usePowerAction = new UsePowerAction(this, powerToUse);
            }
            
            IEnumerator usePowerE = DoAction(usePowerAction);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(usePowerE);
            }
            else
            {
                ExhaustCoroutine(usePowerE);
                yield return null;
            }

            // The phase action count is only updated after the power action has fully run, in
            // either coroutine mode; cardSource may be null here when the power was used directly.
            IncreasePhaseActionUsedCountIfApplicable(cardSource, Phase.UsePower);
        }

        /// <summary>
        /// Same flow as UsePower: the action is credited to cardSource or to the controller, then
        /// run through DoAction; unlike UsePower, no phase action count is changed afterwards.
        /// </summary>
        public IEnumerator ActivateAbility(ActivatableAbility abilityToUse, CardSource cardSource = null)
        {
            ActivateAbilityAction activateAbility = null;
            if (cardSource != null)
            {
                activateAbility = new ActivateAbilityAction(cardSource, abilityToUse);
            }
            else
            {
                activateAbility = new ActivateAbilityAction(this, abilityToUse);
            }

            IEnumerator e = DoAction(activateAbility);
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

        /// <summary>
        /// Resolves a yes/no decision, answering draw-card prompts automatically when
        /// ShouldAutoDrawCards allows it, then runs yesAction or noAction with the deciding hero
        /// controller and the decision.
        /// </summary>
        private IEnumerator MakeYesNoDecision(YesNoDecision decision, Func<HeroTurnTakerController, YesNoDecision, IEnumerator> yesAction, Func<HeroTurnTakerController, YesNoDecision, IEnumerator> noAction)
        {
            // Check to see if we should auto-draw cards
            if (decision.SelectionType == SelectionType.DrawCard)
            {
                // The number of cards comes from a YesNoAmountDecision's Amount, otherwise it is
                // 1; for example an amount decision for 2 asks ShouldAutoDrawCards about 2 cards,
                // a plain decision about 1.
                int amount = decision is YesNoAmountDecision ? (decision as YesNoAmountDecision).Amount.Value : 1;
                // This DrawCardAction is only built to be judged by ShouldAutoDrawCards; it is not
                // performed here, and it is credited to the decision's CardSource when there is
                // one.
                DrawCardAction da = decision.CardSource == null ? new DrawCardAction(this, decision.HeroTurnTakerController.HeroTurnTaker) : new DrawCardAction(decision.CardSource, decision.HeroTurnTakerController.HeroTurnTaker);
                bool shouldDraw = ShouldAutoDrawCards(da, amount);
                if (shouldDraw) decision.Answer = true;
            }

            // If the decision hasn't been made automatically, prompt the player
            if (!decision.Completed)
            {
                IEnumerator e = MakeDecisionAction(decision);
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

            // If they've chosen a non-null answer, do the appropriate action
            IEnumerator doAction = null;
            // A null answer runs neither callback, so the method ends after the prompt.
            if (decision.Answer != null)
            {
                if ((bool)decision.Answer)
                {
                    // Either callback may be null, meaning nothing is done for that answer; the
                    // callback's enumerator is run below in the usual coroutine mode.
                    if (yesAction != null)
                        doAction = yesAction(decision.HeroTurnTakerController, decision);
                }
                else
                {
                    if (noAction != null)
                        doAction = noAction(decision.HeroTurnTakerController, decision);
                }
            }
            if (doAction != null)
            {
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(doAction);
                }
                else
                {
                    ExhaustCoroutine(doAction);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Lets the hero choose any targetable card as the new target of dealDamage; the pending
        /// damage action is passed to the selection so the choice is made with it in view.
        /// </summary>
        protected IEnumerator SelectTargetAndRedirectDamage(HeroTurnTakerController hero, DealDamageAction dealDamage, bool optional = false, CardSource cardSource = null)
        {
            List<SelectCardDecision> selectedTargets = new List<SelectCardDecision>();
            IEnumerator selectTargetEnumerator = SelectCardAndStoreResults(hero, SelectionType.RedirectDamage, card => IsTargetable(card), selectedTargets, optional, false, dealDamage, cardSource);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(selectTargetEnumerator);
            }
            else
            {
                ExhaustCoroutine(selectTargetEnumerator);
                yield return null;
            }

            // Redirection only happens when at least one selection decision was stored, and then
            // only to the card chosen in the first one.
            if (selectedTargets.Count() > 0)
            {
                IEnumerator redirectEnumerator = RedirectDamage(dealDamage, selectedTargets.FirstOrDefault().SelectedCard);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(redirectEnumerator);
                }
                else
                {
                    ExhaustCoroutine(redirectEnumerator);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Turns a damage status effect into a trigger on DealDamageAction; CannotDealDamage
        /// effects also get a second trigger that cancels target selection by a matching source.
        /// </summary>
        private void AddDealDamageStatusEffect(DealDamageStatusEffect effect, CardSource cardSource)
        {
            Func<Card, bool> sourceMatch = effect.SourceCriteria.GetExpression();
            Func<Card, bool> targetMatch = effect.TargetCriteria.GetExpression();
            Func<DamageType, bool> typeMatch = effect.DamageTypeCriteria.GetExpression();
            Func<int, bool> amountMatch = effect.DamageAmountCriteria.GetExpression();

            List<TriggerType> applicableTriggerTypes = new List<TriggerType>();
            // GetStatusEffectResponse fills applicableTriggerTypes as a side effect, and the same
            // list is handed to whichever trigger is built below.
            Func<DealDamageAction, IEnumerator> actionResponse = GetStatusEffectResponse(effect, applicableTriggerTypes, cardSource);

            // Declared before the lambda so the closure captures the variable; by the time the
            // response runs, it holds the trigger assigned below, which DoStatusEffect then
            // receives.
            Trigger<DealDamageAction> trigger = null;
            Func<DealDamageAction, IEnumerator> statusEffectResponse = (dealDamage) => DoStatusEffect(actionResponse, dealDamage, effect, trigger);
            // Damage matches only when all four criteria hold: source, target, amount and damage
            // type.
            Func<DealDamageAction, bool> dealDamageMatch = dealDamage => sourceMatch(dealDamage.DamageSource) && targetMatch(dealDamage.Target) && amountMatch(dealDamage.Amount) && typeMatch(dealDamage.DamageType);

            // create a trigger based on the status effect
            if ((effect is ChangeDamageTypeStatusEffect))
            {
                // Type-changing effects get a ChangeDamageTypeTrigger carrying the single new
                // damage type from the effect.
                trigger = new ChangeDamageTypeTrigger(this, dealDamageMatch, statusEffectResponse, applicableTriggerTypes, 
                    new DamageType[] { (effect as ChangeDamageTypeStatusEffect).DamageType }, 
                    cardSource);
            }
            else
            {
                // All other damage effects respond before the damage resolves, so they can still
                // alter or stop it.
                trigger = new Trigger<DealDamageAction>(this, dealDamageMatch, statusEffectResponse, applicableTriggerTypes, TriggerTiming.Before, cardSource, null, false, true, null);
            }

            // This tag is how RemoveStatusEffectTriggersAndControllers later finds the trigger
            // when the effect expires.
            trigger.StatusEffect = effect;
            AddTrigger(trigger as Trigger<DealDamageAction>);

            // handle paired cancellation effects
            if (effect is CannotDealDamageStatusEffect)
            {
                // Target decisions flagged SelectEvenIfCannotPerformAction are left alone; every
                // other matched decision is cancelled.
                Func<MakeDecisionAction, IEnumerator> cancelAction = delegate (MakeDecisionAction makeDecision)
                {
                    if(makeDecision.Decision is SelectTargetDecision && (makeDecision.Decision as SelectTargetDecision).SelectEvenIfCannotPerformAction)
                    {
                        return DoNothing();
                    }
                    return CancelAction(makeDecision, cardSource, canBeCancelledByCancelAction:true);
                };
                TriggerTiming timing = (effect.BeforeOrAfter == BeforeOrAfter.Before) ? TriggerTiming.Before : TriggerTiming.After;
                // Matches target-selection decisions whose damage source meets the effect's source
                // criteria, so a source under this effect also has its choice of target cancelled,
                // not only its damage.
                Func<MakeDecisionAction, bool> makeDecisionMatch = (decision) => decision.Decision is SelectTargetDecision && sourceMatch((decision.Decision as SelectTargetDecision).DamageSource);
                Trigger<MakeDecisionAction> decisionTrigger = new Trigger<MakeDecisionAction>(this, makeDecisionMatch, cancelAction, new TriggerType[] { TriggerType.CancelAction }, timing, cardSource, null, false, true, null);
                decisionTrigger.StatusEffect = effect;
                AddTrigger(decisionTrigger);
            }
        }

        /// <summary>
        /// Turns a phase-change status effect into a trigger whose response depends on the effect's
        /// subtype; the chosen trigger type is added to applicableTriggerTypes alongside it.
        /// </summary>
        private void AddPhaseChangeStatusEffect(PhaseChangeStatusEffect effect, CardSource cardSource)
        {
            Func<TurnPhase, bool> phaseMatch = effect.TurnPhaseCriteria.GetExpression();
            // A missing To or From criterion becomes an always-false predicate, so it adds nothing
            // to the OR test in actionMatch.
            Func<TurnPhase, bool> toPhaseMatch = (effect.ToTurnPhaseCriteria != null) ? effect.ToTurnPhaseCriteria.GetExpression() : (TurnPhase p) => false;
            Func<TurnPhase, bool> fromPhaseMatch = (effect.FromTurnPhaseCriteria != null) ? effect.FromTurnPhaseCriteria.GetExpression() : (TurnPhase p) => false;
            // The phase is fixed once, when the effect is added: the first phase matching the To
            // criteria, else the first matching TurnPhaseCriteria; it can still be null if neither
            // finds one.
            TurnPhase phase = Game.FindTurnPhases(toPhaseMatch).FirstOrDefault();
            if (phase == null)
            {
                phase = Game.FindTurnPhases(phaseMatch).FirstOrDefault();
            }

            Func<PhaseChangeAction, IEnumerator> actionResponse = null;
            List<TriggerType> applicableTriggerTypes = new List<TriggerType>();
            Trigger<PhaseChangeAction> trigger = null;
            if (effect is IncreasePhaseActionCountStatusEffect)
            {
                IncreasePhaseActionCountStatusEffect increaseEffect = effect as IncreasePhaseActionCountStatusEffect;
                // Increase and Prevent responses act on the phase resolved above, not on the phase
                // of the action that fired the trigger.
                actionResponse = (increase) => IncreasePhaseActionCount(phase, increaseEffect.Amount, cardSource);
                applicableTriggerTypes.Add(TriggerType.IncreasePhaseActionCount);
            }
            else if (effect is PreventPhaseActionStatusEffect)
            {
                actionResponse = (prevent) => PreventPhaseAction(phase, cardSource: cardSource);
                applicableTriggerTypes.Add(TriggerType.PreventPhaseAction);
            }
            else if (effect is SetPhaseActionCountBaseStatusEffect)
            {
                SetPhaseActionCountBaseStatusEffect setEffect = effect as SetPhaseActionCountBaseStatusEffect;
                // Unlike the branches above, this one reads the target phase from the firing
                // action at run time.
                actionResponse = (ttPhase) => SetPhaseActionCountBasedOnNumberOfMatchingCards(ttPhase.ToPhase, setEffect.AmountBasedOnNumberOfMatchingCardsCriteria, cardSource);
                applicableTriggerTypes.Add(TriggerType.SetPhaseActionCount);
            }
            else if (effect is AllowSetNumberOfPowerUseStatusEffect)
            {
                AllowSetNumberOfPowerUseStatusEffect setEffect = effect as AllowSetNumberOfPowerUseStatusEffect;
                // Counts this turn's journal power uses where both the card with the power and its
                // card source meet UsePowerCriteria; for example Amount 3 with one matching entry
                // leaves 2.
                Func<int> remainingUses = () =>
                {
                    int num = Game.Journal.UsePowerEntriesThisTurn().Where(e => setEffect.UsePowerCriteria.GetExpression()(e.CardWithPower) && setEffect.UsePowerCriteria.GetExpression()(e.CardSource)).Count();
                    int remaining = setEffect.Amount - num;
                    return remaining;
                };
                actionResponse = (phaseChange) =>
                {
                    // Only acts when the criteria name a specific card owned by a hero, since that
                    // hero's controller is looked up to make the choice.
                    if (setEffect.UsePowerCriteria.IsSpecificCard != null && setEffect.UsePowerCriteria.IsSpecificCard.Owner.IsHero)
                    {
                        int numRemaining = remainingUses();
                        Log.Debug("Remaining uses of " + setEffect.UsePowerCriteria.IsSpecificCard.Title + ": " + numRemaining);
                        // Uses are offered only when some remain and the phase being left was not
                        // skipped.
                        if (numRemaining > 0 && !phaseChange.FromPhase.WasSkipped)
                        {
                            HeroTurnTakerController htt = FindHeroTurnTakerController(setEffect.UsePowerCriteria.IsSpecificCard.Owner.ToHero());
                            // The hero may use up to numRemaining matching powers whose card
                            // source card equals the criteria's CardSource.
                            return SelectAndUsePower(htt, true, p => setEffect.UsePowerCriteria.GetExpression()(p.CardController.Card) && p.CardSource.Card == setEffect.UsePowerCriteria.CardSource, numRemaining, false, null, cardSource);
                        }
                    }
                    return DoNothing();
                };
            }
            else
            {
                Log.Warning("Unimplemented PhaseChangeStatusEffect type. Please add it to GameController.AddPhaseChangeStatusEffect");
            }
            Func<PhaseChangeAction, IEnumerator> statusEffectResponse = (action) => DoStatusEffect(actionResponse, action, effect, trigger);
            // A phase change matches if its new phase meets TurnPhaseCriteria or the To criteria,
            // or its old phase meets the From criteria.
            Func<PhaseChangeAction, bool> actionMatch = (phaseChange) => phaseMatch(phaseChange.ToPhase) || toPhaseMatch(phaseChange.ToPhase) || fromPhaseMatch(phaseChange.FromPhase);
            TriggerTiming timing = (effect.BeforeOrAfter == BeforeOrAfter.Before) ? TriggerTiming.Before : TriggerTiming.After;
            // Assigned after statusEffectResponse was built; the closure reads the variable when
            // it runs, so DoStatusEffect gets this trigger.
            trigger = new Trigger<PhaseChangeAction>(this, actionMatch, statusEffectResponse, applicableTriggerTypes, timing, cardSource, null, false, true, null);
            trigger.StatusEffect = effect;
            AddTrigger(trigger as Trigger<PhaseChangeAction>);
        }

        /// <summary>
        /// Turns a play-card status effect into a trigger; a play matches when the playing
        /// controller's turn taker and the card being played both meet the effect's criteria.
        /// </summary>
        private void AddPlayCardStatusEffect(PlayCardStatusEffect effect, CardSource cardSource)
        {
            Func<TurnTaker, bool> turnTakerMatch = effect.TurnTakerCriteria.GetExpression();
            Func<Card, bool> cardMatch = effect.CardCriteria.GetExpression();

            Func<PlayCardAction, IEnumerator> actionResponse = null;
            List<TriggerType> applicableTriggerTypes = new List<TriggerType>();
            Trigger<PlayCardAction> trigger = null;
            if (effect is CannotPlayCardsStatusEffect)
            {
                // CannotPlayCards cancels the matching play; with Before timing the card is
                // stopped before it is played.
                actionResponse = (playCard) => CancelAction(playCard, cardSource: cardSource, canBeCancelledByCancelAction:true);
                applicableTriggerTypes.Add(TriggerType.CancelAction);
            }
            else
            {
                Log.Warning("Unimplemented PlayCardStatusEffect type. Please add it to GameController.AddPlayCardStatusEffect");
            }
            Func<PlayCardAction, IEnumerator> statusEffectResponse = (playCard) => DoStatusEffect(actionResponse, playCard, effect, trigger);
            Func<PlayCardAction, bool> actionMatch = (playCard) => turnTakerMatch(playCard.TurnTakerController.TurnTaker) && cardMatch(playCard.CardToPlay);
            TriggerTiming timing = (effect.BeforeOrAfter == BeforeOrAfter.Before) ? TriggerTiming.Before : TriggerTiming.After;
            trigger = new Trigger<PlayCardAction>(this, actionMatch, statusEffectResponse, applicableTriggerTypes, timing, cardSource, null, false, true, null);
            trigger.StatusEffect = effect;
            AddTrigger(trigger as Trigger<PlayCardAction>);
        }

        /// <summary>
        /// Turns a power-use status effect into a trigger; a use matches when the card holding the
        /// power and that card's owner both meet the criteria.
        /// </summary>
        private void AddUsePowerStatusEffect(UsePowerStatusEffect effect, CardSource cardSource)
        {
            Func<Card, bool> powerMatch = effect.UsePowerCriteria.GetExpression();
            Func<TurnTaker, bool> heroMatch = effect.TurnTakerCriteria.GetExpression();

            Func<UsePowerAction, IEnumerator> actionResponse = null;
            List<TriggerType> applicableTriggerTypes = new List<TriggerType>();
            Trigger<UsePowerAction> trigger = null;
            if (effect is IncreasePowerNumberOfUsesStatusEffect)
            {
                IncreasePowerNumberOfUsesStatusEffect increaseEffect = effect as IncreasePowerNumberOfUsesStatusEffect;
                // Adds the effect's Amount to the number of uses of the power that was just used.
                actionResponse = (usePower) => IncreasePowerNumberOfUses(usePower.Power, increaseEffect.Amount, cardSource);
                applicableTriggerTypes.Add(TriggerType.IncreasePowerNumberOfUses);
            }
            else if (effect is DealDamageAfterUsePowerStatusEffect)
            {
                DealDamageAfterUsePowerStatusEffect ddEffect = effect as DealDamageAfterUsePowerStatusEffect;
                // The damage comes from the effect itself; the power action that fired the trigger
                // is not passed on.
                actionResponse = (usePower) => DealDamageAfterUsePower(cardSource, ddEffect);
                applicableTriggerTypes.Add(TriggerType.DealDamage);
            }
            else if (effect is CannotUsePowersStatusEffect)
            {
                CannotUsePowersStatusEffect cannotEffect = effect as CannotUsePowersStatusEffect;
                actionResponse = (usePower) => CancelAction(usePower, cardSource: cardSource, canBeCancelledByCancelAction:true);
                applicableTriggerTypes.Add(TriggerType.CancelAction);
            }
            else
            {
                Log.Warning("Unimplemented UsePowerStatusEffect type. Please add it to GameController.UsePowerStatusEffect");
            }
            Func<UsePowerAction, IEnumerator> statusEffectResponse = (usePower) => DoStatusEffect(actionResponse, usePower, effect, trigger);
            Func<UsePowerAction, bool> usePowerMatch = (usePower) => heroMatch(usePower.Power.CardController.Card.Owner) && powerMatch(usePower.Power.CardController.Card);
            TriggerTiming timing = (effect.BeforeOrAfter == BeforeOrAfter.Before) ? TriggerTiming.Before : TriggerTiming.After;
            trigger = new Trigger<UsePowerAction>(this, usePowerMatch, statusEffectResponse, applicableTriggerTypes, timing, cardSource, null, false, true, null);
            trigger.StatusEffect = effect;
            AddTrigger(trigger as Trigger<UsePowerAction>);
        }

        /// <summary>
        /// Registers the effect's controller and one removal trigger per expiry criterion that
        /// HasCriteria; whichever fires first removes the effect and all its triggers.
        /// </summary>
        private void AddStatusEffectExpiry(StatusEffect effect, CardSource cardSource)
        {
            ITrigger trigger = null;
            StatusEffectController sec = new StatusEffectController(effect);
            _statusEffectControllers.Add(sec);

            // The effect is removed before any message is sent, so it is already gone when the
            // removal notice runs.
            Func<GameAction, IEnumerator> response = delegate (GameAction gameAction) {
                RemoveStatusEffect(effect);
                // Expiry caused by destroying or moving a card, changing power uses or removing
                // targets is silent; other causes announce the removal.
                if (!(gameAction is DestroyCardAction) && !(gameAction is MoveCardAction) && !(gameAction is IncreasePowerNumberOfUsesAction) 
                        && !(gameAction is RemoveTargetAction) && !(gameAction is BulkRemoveTargetsAction))
                {
                    Log.Debug(LogName.StatusEffect, "Notice: an ongoing effect just expired: " + effect.ToString());
                    IEnumerator messageEnumerator = DoAction(new StatusEffectMessageAction(cardSource, effect, StatusEffectMessageAction.StatusEffectState.Removing));
                    if (UseUnityCoroutines)
                    {
                        // In Unity mode the message enumerator is handed back for the trigger
                        // system to run; otherwise it is run here and an empty enumerator is
                        // returned.
                        return messageEnumerator;
                    }
                    else
                    {
                        ExhaustCoroutine(messageEnumerator);
                        return DoNothing();
                    }
                }
                else
                {
                    return DoNothing();
                }
            };

            // Every expiry trigger fires after its action, so the effect still applies while that
            // action resolves.
            TriggerTiming timing = TriggerTiming.After;

            if (effect.ToTurnPhaseExpiryCriteria.HasCriteria)
            {
                Func<TurnPhase, bool> toPhaseMatch = effect.ToTurnPhaseExpiryCriteria.GetExpression();
                // Round filter: by default any round; RoundNumber is applied after
                // ExcludeRoundNumber, so when both are set only RoundNumber counts, e.g.
                // RoundNumber 3 limits expiry to round 3.
                Func<int, bool> applicableRound = round => true;
                if (effect.ToTurnPhaseExpiryCriteria.ExcludeRoundNumber != null)
                {
                    applicableRound = round => round != effect.ToTurnPhaseExpiryCriteria.ExcludeRoundNumber.Value;
                }
                if (effect.ToTurnPhaseExpiryCriteria.RoundNumber != null)
                {
                    applicableRound = round => round == effect.ToTurnPhaseExpiryCriteria.RoundNumber.Value;
                }
                // Game.Round is read when the phase changes, not when the effect is added.
                trigger = new Trigger<PhaseChangeAction>(this, phaseChange => toPhaseMatch(phaseChange.ToPhase) && applicableRound(Game.Round), phaseChange => response(phaseChange), new TriggerType[] { TriggerType.RemoveTrigger }, timing, cardSource, null, false, true, null);
                trigger.StatusEffect = effect;
                AddTrigger(trigger);
            }

            if (effect.FromTurnPhaseExpiryCriteria.HasCriteria)
            {
                Func<TurnPhase, bool> fromPhaseMatch = effect.FromTurnPhaseExpiryCriteria.GetExpression();
                trigger = new Trigger<PhaseChangeAction>(this, phaseChange => fromPhaseMatch(phaseChange.FromPhase), phaseChange => response(phaseChange), new TriggerType[] { TriggerType.RemoveTrigger }, timing, cardSource, null, false, true, null);
                trigger.StatusEffect = effect;
                AddTrigger(trigger);
            }

            if (effect.CardDestroyedExpiryCriteria.HasCriteria)
            {
                Func<Card, bool> destroyCardMatch = effect.CardDestroyedExpiryCriteria.GetExpression();
                // Requires WasCardDestroyed, so an attempt that did not actually destroy the card
                // does not end the effect.
                trigger = new Trigger<DestroyCardAction>(this, destroyCard => destroyCardMatch(destroyCard.CardToDestroy.Card) && destroyCard.WasCardDestroyed, destroyCard => response(destroyCard), new TriggerType[] { TriggerType.RemoveTrigger }, timing, cardSource, null, false, true, null);
                trigger.StatusEffect = effect;
                AddTrigger(trigger);
            }

            if (effect.CardMovedExpiryCriteria.HasCriteria)
            {
                Func<Card, Location, Location, bool> moveCardMatch = effect.CardMovedExpiryCriteria.GetExpression();
                // The move criteria see the card together with where it came from and where it
                // went.
                trigger = new Trigger<MoveCardAction>(this, moveCard => moveCardMatch(moveCard.CardToMove, moveCard.Origin, moveCard.Destination), moveCard => response(moveCard), new TriggerType[] { TriggerType.RemoveTrigger }, timing, cardSource, null, false, true, null);
                trigger.StatusEffect = effect;
                AddTrigger(trigger);
            }

            if (effect.TargetRemovedExpiryCriteria.HasCriteria)
            {
                Func<Card, bool> targetRemovedMatch = effect.TargetRemovedExpiryCriteria.GetExpression();
                trigger = new Trigger<RemoveTargetAction>(this, removeTarget => targetRemovedMatch(removeTarget.CardToRemoveTarget), removeTarget => response(removeTarget), new TriggerType[] { TriggerType.RemoveTrigger }, timing, cardSource, null, false, true, null);
                trigger.StatusEffect = effect;
                AddTrigger(trigger);
            }
        }

        /// <summary>
        /// Removes the triggers and controllers first, then the effect from the game's list.
        /// </summary>
        private void RemoveStatusEffect(StatusEffect effect)
        {
            RemoveStatusEffectTriggersAndControllers(effect);
            Game.StatusEffects.Remove(effect);
        }

        private void RemoveStatusEffectTriggersAndControllers(StatusEffect effect)
        {
            // Triggers are matched by reference to this exact effect object.
            IEnumerable<ITrigger> triggers = _triggerManager.GetTriggers(t => t.StatusEffect == effect);
            foreach(ITrigger trigger in triggers)
            {
                RemoveTrigger(trigger);
            }
            // This query is lazy, so Count and ElementAt re-run it over the current list on every
            // pass.
            IEnumerable<StatusEffectController> controllers = _statusEffectControllers.Where(sec => sec.StatusEffect == effect);

            // remove controllers from end to beginning, everyone else may want to remove themselves from this list
            for (int i = controllers.Count() - 1; i >= 0; i--)
            {
                // With two matching controllers, Count is 2: index 1 removes the second, and the
                // re-run query still puts the first at index 0, so removing from the end keeps
                // earlier indices valid.
                _statusEffectControllers.Remove(controllers.ElementAt(i));
            }
        }

        /// <summary>
        /// Logs the title of each card that is in play and not under another card.
        /// </summary>
        private void DEBUG_PrintCardsInPlay()
        {
            IEnumerable<Card> cards = FindCardsWhere(card => card.IsInPlayAndNotUnderCard);
            cards.ForEach(card => Log.Debug(card.Title));
        }

        /// <summary>
        /// Runs the action's step meant for after it and its triggers have finished, in the usual
        /// coroutine mode.
        /// </summary>
        private IEnumerator CleanupAction(GameAction action)
        {
            IEnumerator e = action.RunAfterActionAndAfterTriggers();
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
}
