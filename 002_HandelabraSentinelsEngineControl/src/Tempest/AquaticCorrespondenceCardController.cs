/*
 * Plays as a one-shot that draws 3 cards for its hero's player.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
	public class AquaticCorrespondenceCardController : CardController
	{
		public AquaticCorrespondenceCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			// Draw 3 cards.
			IEnumerator action = DrawCards(HeroTurnTakerController, 3, false, false, null, true);
			// With Unity coroutines the draw runs through the engine's scheduler. Otherwise it is
			// drained at once and a single null is yielded.
			if (UseUnityCoroutines)
				yield return GameController.StartCoroutine(action);
			else
			{
				GameController.ExhaustCoroutine(action);
				yield return null;
			}
		}
	}
}
