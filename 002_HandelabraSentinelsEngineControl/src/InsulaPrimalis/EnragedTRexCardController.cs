/*
 * Environment card with no effect on play; at the end of its own turn a trigger runs a melee
 * damage call that picks targets by highest HP, and the card itself is left out of the candidates.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.InsulaPrimalis
{
    public class EnragedTRexCardController : CardController
    {
        public EnragedTRexCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // At the end of its turn, this card deals melee damage to a high-HP target other than itself.
            base.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.EndOfTurnResponse(p), TriggerType.DealDamage, null);
        }

        public override IEnumerator Play()
        {
            yield break;
        }

        private IEnumerator EndOfTurnResponse(PhaseChangeAction action)
        {
            // The criterion c != this.Card removes the T-Rex from the candidates, so this call
            // cannot hit it; the two numbers pass straight to DealDamageToHighestHP.
            IEnumerator damage = DealDamageToHighestHP(base.Card, 2, (Card c) => c != this.Card, 5, DamageType.Melee);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damage);
            }
            yield break;
        }
    }
}
