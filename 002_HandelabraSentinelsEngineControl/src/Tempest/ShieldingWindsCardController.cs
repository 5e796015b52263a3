/*
 * While in play, this card lowers any damage of 5 or more aimed at a hero target by 2. A 6 becomes
 * 4, while a 4 passes through unchanged.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
	public class ShieldingWindsCardController : Handelabra.Sentinels.Engine.Controller.CardController
	{
		public ShieldingWindsCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// Reduce damage of 5 or more dealt to hero targets by 2.
			AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target.IsHero && dealDamage.Amount >= 5, 2);
		}

		public override IEnumerator Play()
		{
			// No Play text
			yield return null;
			yield break;
		}

		/// <summary>
		/// Returns true only for damage to hero targets. The 5-or-more test reads the current
		/// amount, so other modifiers applied first can change whether the reduction applies.
		/// </summary>
		public override bool CanOrderAffectOutcome(GameAction action)
		{
			return action is DealDamageAction && (action as DealDamageAction).Target.IsHero;
		}
	}
}
