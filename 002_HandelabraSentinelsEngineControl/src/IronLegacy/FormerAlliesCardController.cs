/*
 * When played, every player discards one card, and then the top card of this turn taker's deck is
 * played. The two steps run strictly in that order.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class FormerAlliesCardController : CardController
	{
		public FormerAlliesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}

        public override IEnumerator Play()
        {
            // EachPlayerDiscardsCards gets 1 for both of its counts.
            IEnumerator coroutine = EachPlayerDiscardsCards(1, 1);
            // The card played comes from this controller's own deck, not from a hero's deck.
            IEnumerator playCoroutine = PlayTopCardOfDeck(this.TurnTakerController, false, 1);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
                yield return GameController.StartCoroutine(playCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                GameController.ExhaustCoroutine(playCoroutine);
                yield return null;
            }
        }
    }
}
