/*
 * Reveals cards from this deck, passing H and a primeval-limb filter to
 * RevealCards_PutSomeIntoPlay_DiscardRemaining, then plays the top card of this deck.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
    public class PrimevalEruptionCardController : CardController
    {
        public PrimevalEruptionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator revealE = this.RevealCards_PutSomeIntoPlay_DiscardRemaining(base.TurnTaker.Deck, H, new LinqCardCriteria((Card c) => c.IsPrimevalLimb, "primeval limb", true, false), true);
            // Yielded through Unity when that is enabled; otherwise exhausted synchronously before
            // moving on.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(revealE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(revealE);
                yield return null;
            }

            // Runs only after the reveal has finished, so the card played is whatever is on top
            // once the revealed cards have been handled.
            IEnumerator playE = this.PlayTopCardOfDeck(base.TurnTakerController, false, 1, false);
            if(base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(playE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(playE);
                yield return null;
            }
            yield break;
        }
    }
}
