/*
 * The decision maker destroys H equipment cards, then each target that is an environment card or a
 * primeval limb regains hit points.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
    public class RejuvenatingEntropyCardController : CardController
    {
        public RejuvenatingEntropyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator destroyE = this.SelectAndDestroyCards(this.DecisionMaker, new LinqCardCriteria((Card c) => c.IsEquipment, "equipment", true, false), H, false);
            // The gain is maximum minus current, which restores the target to full: a 10-HP limb
            // at 4 gains 6.
            IEnumerator gainE = this.GainHP(this.DecisionMaker, (Card c) => c.IsEnvironment || c.IsPrimevalLimb, (Card c) => c.MaximumHitPoints.Value - c.HitPoints.Value, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroyE);
                yield return base.GameController.StartCoroutine(gainE);
            }
            else
            {
                // Both steps run to completion before the single yield, so the destroy happens
                // before the healing, as in the Unity branch.
                base.GameController.ExhaustCoroutine(destroyE);
                base.GameController.ExhaustCoroutine(gainE);
                yield return null;
            }
        }
    }
}
