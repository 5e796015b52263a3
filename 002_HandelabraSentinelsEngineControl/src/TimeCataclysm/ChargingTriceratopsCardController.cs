using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class ChargingTriceratopsCardController : CardController
    {
        public ChargingTriceratopsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Reduce damage to this card by 1.
            this.AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == this.Card, 1);

            // At the start of your turn, this card deals the target other than itself with the second lowest HP 3 melee damage.
            AddStartOfTurnTrigger((TurnTaker tt) => tt == TurnTaker, (PhaseChangeAction phaseChange) =>  DealDamageResponse(phaseChange), new TriggerType[] { TriggerType.DealDamage });
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // Asks for the second lowest HP among targets other than this card. Example: with
            // targets at 2, 5 and 7 HP, the 5-HP target takes 3 melee.
            IEnumerator damage = this.DealDamageToLowestHP(base.Card, 2, card => card != base.Card, 3, DamageType.Melee);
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
