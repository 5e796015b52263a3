/*
 * When played, the hero draws five cards and then ends the turn at once. Drawing comes first, so
 * the cards are in hand before the turn stops.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class KnowWhenToHoldFastCardController : CardController
	{
		public KnowWhenToHoldFastCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override IEnumerator Play()
        {
            IEnumerator coroutine = DrawCards(HeroTurnTakerController, 5);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
            }

            // The turn ends right after the draw, so no further phases of this turn take place.
            coroutine = ImmediatelyEndTurn(HeroTurnTakerController);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            yield break;
        }
    }
}
