/*
 * Playing this card first gives this turn taker's trash, a crew filter and a count of H - 2 to a
 * reveal-and-play helper, then plays the top card of the same turn taker's deck. Both steps are
 * built up front and always run in that order.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;


namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
	public class AMotleyCrewCardController : CardController
	{
		public AMotleyCrewCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }

        public override IEnumerator Play()
        {
            IEnumerator coroutine = RevealCards_PlayCard_ReturnNonMatchingCards(base.TurnTaker.Trash, (Card c) => c.IsCrew, H - 2, "crew", true, true, false);
            IEnumerator coroutine2 = PlayTopCardOfDeck(this.TurnTakerController, false);
            // Under Unity each step is yielded to the game controller; otherwise ExhaustCoroutine
            // drives it to the end before the next one starts.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
            }
            yield break;
        }
	}
}
