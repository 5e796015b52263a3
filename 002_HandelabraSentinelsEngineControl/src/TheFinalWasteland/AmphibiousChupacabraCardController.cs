using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheFinalWasteland
{
    public class AmphibiousChupacabraCardController : CardController
    {
        public AmphibiousChupacabraCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // At the end of the villain turn: Amphibious Chupacabra deals the non-environment target with the lowest HP {H-1} melee damage. If damage is dealt in this way, and the target has 5 or more HP remaining after the damage is dealt, Amphibious Chupacabra deals that target 1 toxic damage.
            this.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.DealDamageResponse(p), TriggerType.DealDamage);
        }

        /// <summary>
        /// Deals H - 1 melee to the lowest-HP non-environment target. A follow-up 1 toxic lands
        /// only if that target still has 5 or more HP. With a target at 8 and H of 4, it drops to 5
        /// and gets hit again; at 7 it drops to 4 and does not.
        /// </summary>
        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            List<DealDamageAction> storedResults = new List<DealDamageAction>();
            IEnumerator coroutine = this.DealDamageToLowestHP(base.Card, 1, (Card c) => !c.IsEnvironment, base.H - 1, DamageType.Melee, false, false, storedResults, new int?(1));
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            DealDamageAction dd = storedResults.FirstOrDefault<DealDamageAction>();
            // IsTarget is checked first, so HitPoints is never read on a card that stopped being a
            // target.
            if (dd != null && dd.DidDealDamage && dd.Target.IsTarget && dd.Target.HitPoints.Value >= 5)
            {
                coroutine = this.DealDamage(base.Card, dd.Target, 1, DamageType.Toxic);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }
    }
}
