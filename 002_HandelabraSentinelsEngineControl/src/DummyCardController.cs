/*
 * A card controller with no behaviour: it registers no triggers, its play step yields once with no
 * effect, and its damage-response method does the same.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller
{
	public class DummyCardController : CardController
	{
		public DummyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
		}

		public override IEnumerator Play()
		{
			yield return null;
		}

		public IEnumerator Response(DealDamageAction dealDamage)
		{
			yield return null;
		}

        
	}
}
