/*
 * Plays a card effect that has the character card regain 2 HP and then has this hero draw 2 cards.
 * The two engine coroutines run one after the other, through Unity or by exhausting each one in
 * turn.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
    public class TransmutiveRecoveryCardController : CardController
    {
		public TransmutiveRecoveryCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override IEnumerator Play()
        {
            //"{TheScholar} regains 2 HP and draws 2 cards."
            IEnumerator coroutine = base.GainHP(base.CharacterCard, 2);
            // Both coroutines are created before either starts. The order of the calls below
            // decides sequence, so the HP gain completes before the draws.
            IEnumerator coroutine2 = base.DrawCards(base.HeroTurnTakerController, 2);
            if (base.UseUnityCoroutines)
            {
                // Play the coroutine
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                // Exhaust the coroutine and return null
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
                // Without Unity, both steps are already done at this point, and a single null is
                // yielded.
                yield return null;
            }
            yield break;
        }
    }
}
