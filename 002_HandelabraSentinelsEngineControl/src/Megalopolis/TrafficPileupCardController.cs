/*
 * While its trigger is active, this card stops card drawing for every turn taker controller, since
 * its predicate accepts any controller; playing it has no further effect.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Megalopolis
{
	public class TrafficPileupCardController : CardController
	{
		public TrafficPileupCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// Heroes cannot draw cards.
			CannotDrawCards((TurnTakerController hero) => true);
		}

		public override IEnumerator Play()
		{
			yield return null;
		}

	}
}
