/*
 * Sits next to a target and alters the damage that target deals. The damage type can be changed,
 * and before each such damage the hero picks an increase or a reduction of 1. Play moves the card
 * next to a chosen target. The triggers find the damage source through the card's location owner,
 * and the card is destroyed when that target leaves play. During a pretend pass the pick is stored
 * with its target, so the following real pass for the same target reuses it instead of asking
 * twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{
    public class TwistTheEtherCardController : CardController
    {
        public TwistTheEtherCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
		{
            AllowFastCoroutinesDuringPretend = false;
            RunModifyDamageAmountSimulationForThisCard = false;
			AllowAddingTriggersBeforePlay = false;
        }

        /// <summary>
        /// Holds the damage being modified so the parameterless IncreaseFunction and ReduceFunction
        /// can reach it. It is set at the start of each response, before either of them runs.
        /// </summary>
        private DealDamageAction DealDamageAction { get; set; }
        /// <summary>
        /// The pick kept from a pretend pass, with Target as the damage target it was made for. The
        /// decision is cleared after a real pass; Target is not.
        /// </summary>
        private SelectFunctionDecision SelectFunctionDecision { get; set; }
        private Card Target { get; set; }

        public override void AddTriggers()
        {
            AddTrigger(new ChangeDamageTypeTrigger(GameController, (DealDamageAction dd) => dd.DamageSource == base.Card.Location.OwnerCard, SelectDamageTypeForDealDamageAction, new TriggerType[] { TriggerType.ChangeDamageType }, null, GetCardSource()));
            // Before timing lets the amount change before the damage is applied.
            AddTrigger<DealDamageAction>((DealDamageAction dealDamage) => dealDamage.DamageSource == base.Card.Location.OwnerCard, ModifyDamageAmountResponse, TriggerType.ModifyDamageAmount, TriggerTiming.Before);

            AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger();
        }

        public override IEnumerator Play()
        {
            // Move onto another target.
            IEnumerator moveE = SelectCardAndMoveThisCardNextToIt((Card c) => c.IsTarget, null, true);
            // With Unity coroutines the step is started through the controller. Otherwise
            // ExhaustCoroutine runs it to completion and a single null is yielded.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(moveE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(moveE);
                yield return null;
            }

            yield break;
        }

        private IEnumerator IncreaseFunction()
        {
            IEnumerator increaseE = base.IncreaseDamage(this.DealDamageAction, 1, false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(increaseE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(increaseE);
                yield return null;
            }

            yield break;
        }

        private IEnumerator ModifyDamageAmountResponse(DealDamageAction dealDamage)
        {
            this.DealDamageAction = dealDamage;
            // A new choice is made on a pretend pass, when no pick is stored, or when the target
            // differs from the last one asked about; the real pass for the same target reuses the
            // stored pick instead of asking again.
            if (base.GameController.PretendMode || dealDamage.Target != Target || this.SelectFunctionDecision == null)
            {   // This part is responsible for choosing whether to increase or decrease.
                IEnumerable<Function> increaseOrReduce = new Function[]
                {
                    new Function(HeroTurnTakerController, "Increase by 1.", SelectionType.IncreaseDamage, IncreaseFunction),
                    new Function(HeroTurnTakerController, "Reduce by 1.", SelectionType.ReduceDamage, ReduceFunction)
                };
                List<SelectFunctionDecision> selectFunction = new List<SelectFunctionDecision>();
                // The choice is not optional, so one must be made. The decision made is appended
                // to selectFunction, and the damage action is passed along as an optional
                // parameter.
                IEnumerator selectFunctionE = base.SelectAndPerformFunction(base.HeroTurnTakerController, increaseOrReduce, false, selectFunction, optionalParameters: dealDamage as object);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(selectFunctionE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(selectFunctionE);
                    yield return null;
                }

                // If no decision was recorded, the earlier stored one, possibly null, is kept.
                if (selectFunction.Count<SelectFunctionDecision>() > 0)
                {
                    this.SelectFunctionDecision = selectFunction.FirstOrDefault<SelectFunctionDecision>();
                }

                Target = dealDamage.Target;
            }

            else if (this.SelectFunctionDecision.SelectedFunction != null)
            {   // This part is responsible for storing the decision so pretends use the same results.
                // Replays the stored pick for the same target without a new prompt. For example, a
                // pretend pass for damage to X stores Reduce and sets Target to X; the real pass
                // for X then lands here, runs ReduceFunction, and afterwards clears the pick.
                IEnumerator functionE = this.SelectFunctionDecision.SelectedFunction.FunctionToExecute();
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(functionE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(functionE);
                    yield return null;
                }
            }

            // The pick is kept through pretend passes so it can be replayed, and cleared after a
            // real pass so the next damage asks again.
            if (!base.GameController.PretendMode)
            {
                this.SelectFunctionDecision = null;
                this.DealDamageAction = null;
            }
            yield break;
        }

        private IEnumerator ReduceFunction()
        {
            // Relies on DealDamageAction having been set by ModifyDamageAmountResponse.
            IEnumerator reduceE = base.ReduceDamage(this.DealDamageAction, 1);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(reduceE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(reduceE);
                yield return null;
            }

            yield break;
        }
    }
}
