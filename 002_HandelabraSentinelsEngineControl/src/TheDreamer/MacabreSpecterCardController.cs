/*
 * Deals 2 psychic damage to every non-villain target at the end of its turn taker's turn. It also
 * restores itself to full HP whenever some other target is destroyed.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
	public class MacabreSpecterCardController : CardController
	{
		public MacabreSpecterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}
        
        public override void AddTriggers()
        {
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, c => !c.IsVillain, TargetType.All, 2, DamageType.Psychic);
            // The trigger fires only after a destruction that actually happened
            // (WasCardDestroyed), only when the destroyed card is a target, and never for this
            // card itself.
            AddTrigger<DestroyCardAction>(d => d.CardToDestroy.Card.IsTarget && d.WasCardDestroyed && d.CardToDestroy.Card != Card, RestoreHPResponse, TriggerType.GainHP, TriggerTiming.After);
        }
        private IEnumerator RestoreHPResponse(DestroyCardAction d)
        {
            // Sets HP straight to the maximum instead of adding to it: at 3 of 10 HP it goes to
            // 10, and at 10 it stays at 10.
            IEnumerator coroutine = SetHP(Card, (int)Card.MaximumHitPoints);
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
