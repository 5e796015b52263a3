/*
 * At the end of its turn taker's turn, this card deals melee damage to the highest-HP non-villain
 * target and attaches TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse to it.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
	public class WhipacornCardController : CardController
	{
		public WhipacornCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}

        public override void AddTriggers()
        {
            // The trailing null is passed as the fourth argument of AddEndOfTurnTrigger.
            base.AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage, null);
        }
        
        private IEnumerator DealDamageResponse(PhaseChangeAction a)
        {
            // The source is this card, not the character card. The criteria !c.IsVillain lets any
            // non-villain target be chosen, including ones that are not heroes, and the damage
            // amount is H - 2.
            IEnumerator coroutine = DealDamageToHighestHP(Card, 1, c => !c.IsVillain, H - 2, DamageType.Melee, false, false, null, 1, TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
