/*
 * Agent damage sources deal 1 more damage and agent targets take 1 less. At the start of this turn
 * taker's turn, the inmate with the lowest HP is destroyed, or a message is sent if no inmate is
 * in play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;


namespace Handelabra.Sentinels.Engine.Controller.TheBlock
{
	public class WardenHoefleCardController : CardController
	{
		public WardenHoefleCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// When an agent damages an agent, both this increase and the reduction on the next
			// line apply to the same action.
			AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource.IsAgent, 1);
			AddReduceDamageTrigger((DealDamageAction dd) => dd.Target.IsAgent, 1);
			AddStartOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DestroyInmateResponse), TriggerType.PhaseChange);
		}

		private IEnumerator DestroyInmateResponse(PhaseChangeAction p)
		{
            // The in-play test uses IsInPlayAndNotUnderCard, but the lowest-HP search below
            // filters only on IsInmate. FindTargetWithLowestHitPoints decides which target
            // qualifies and writes its choice into storedResults.
            if (FindCardsWhere((Card c) => c.IsInmate && c.IsInPlayAndNotUnderCard).Count() > 0)
            {
                List<Card> storedResults = new List<Card>();
				IEnumerator coroutine7 = FindTargetWithLowestHitPoints(1, (Card c) => c.IsInmate, storedResults);

				if (UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(coroutine7);
				}
				else
				{
					this.GameController.ExhaustCoroutine(coroutine7);
					yield return null;
				}
				// The earlier check does not guarantee that the search chose a card. Testing the
				// count first keeps First() from throwing on an empty list.
				if (storedResults.Count() > 0)
                {
					IEnumerator coroutine = DestroyCard(storedResults.First(), false);
					if (UseUnityCoroutines)
					{
						yield return this.GameController.StartCoroutine(coroutine);
					}
					else
					{
						this.GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}
				}
			}
            else
            {
				// Runs only when no inmate is in play and not under a card, so the turn still
				// produces visible feedback.
				IEnumerator coroutine = SendMessage("There are no Inmates in play for Warden Hoefle to destroy.");
				if (UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(coroutine);
				}
				else
				{
					this.GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}
			}
		}
	}
}
