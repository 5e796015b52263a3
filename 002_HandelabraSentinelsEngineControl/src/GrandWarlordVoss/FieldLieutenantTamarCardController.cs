/*
 * Card controller whose only ongoing effect is a trigger cutting by 1 the damage dealt to any
 * target that is a minion or a Thorathian.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
	public class FieldLieutenantTamarCardController : CardController
	{
		public FieldLieutenantTamarCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			//  “Reduce damage dealt to minions and Thorathians by 1.”
			AddReduceDamageTrigger((DealDamageAction d) => d.Target.IsMinion || d.Target.IsThorathian, 1);
		}

		/// <summary>
		/// Nothing happens on play, so the card's whole effect comes from the trigger registered in
		/// AddTriggers.
		/// </summary>
		public override IEnumerator Play()
		{
			yield break;
		}
	}
}
