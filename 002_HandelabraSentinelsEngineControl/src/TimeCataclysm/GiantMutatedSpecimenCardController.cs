/*
 * At the end of its own turn, this card deals 1 toxic damage each to the H - 1 targets with the
 * highest HP.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class GiantMutatedSpecimenCardController : CardController
    {
        public GiantMutatedSpecimenCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // At the end of your turn, this card deals the {H} - 1 targets with the highest HP 1 toxic damage each.
            base.AddEndOfTurnTrigger(tt => tt == TurnTaker, (PhaseChangeAction phaseChange) => DealDamageResponse(phaseChange), TriggerType.DealDamage);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // The last argument sets the number of targets: with H = 4, the three highest-HP
            // targets are hit. The filter excludes nothing, not even this card.
            IEnumerator damage = this.DealDamageToHighestHP(base.Card, 1, (Card card) => true, 1, DamageType.Toxic, false, false, null, H - 1);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damage);
                yield return null;
            }
            yield break;
        }
    }
}
