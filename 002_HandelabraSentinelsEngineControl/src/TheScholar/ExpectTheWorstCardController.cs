/*
 * While in play, all damage to this hero's character card is reduced by its own amount, which
 * cancels it. At the start of the owner's next turn, the character card gains 2 HP and then this
 * card destroys itself.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class ExpectTheWorstCardController : CardController
	{
		public ExpectTheWorstCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override void AddTriggers()
        {
            // Passing dd.Amount reduces the damage to zero, for example 4 incoming becomes 4 - 4 =
            // 0. Before timing applies this reduction before the damage is dealt.
            this.AddTrigger((DealDamageAction dd) => dd.Target == CharacterCard, (DealDamageAction dd) => ReduceDamage(dd, dd.Amount), new TriggerType[] { TriggerType.ReduceDamage, TriggerType.WouldBeDealtDamage }, TriggerTiming.Before);
            AddStartOfTurnTrigger(TurnTaker, GainHPAndDestroy, new TriggerType[] { TriggerType.GainHP, TriggerType.DestroyCard });
        }

        /// <summary>
        /// The heal comes before self-destruction, so the 2 HP is gained while this card is still
        /// in play.
        /// </summary>
        private IEnumerator GainHPAndDestroy(PhaseChangeAction phaseChange)
        {
            IEnumerator coroutine = GainHP(CharacterCard, 2);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
            coroutine = DestroyCard(Card);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}
