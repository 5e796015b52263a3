/*
 * Card controller that reduces by 1 the damage dealt to any villain target through a single
 * trigger, with an empty Play step.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
	public class GeneBoundGuardCardController : CardController
	{
		public GeneBoundGuardCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// The predicate tests the damage target, not the source.
			AddReduceDamageTrigger((DealDamageAction d) => d.Target.IsVillain, 1);
		}

		public override IEnumerator Play()
		{
			yield break;
		}
	}
}
