/*
 * At the end of its owner's turn, deals toxic damage of H - 1 from this card to a non-agent target
 * chosen through DealDamageToHighestHP, passing 2 as the argument after the source.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class FilterSpyCardController : CardController
    {
        public FilterSpyCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // When H is 5 the hit is 4 toxic. Agents are left out of the candidates.
            IEnumerator damage = DealDamageToHighestHP(Card, 2, (Card c) => !c.IsAgent, H - 1, DamageType.Toxic);
            //Dealt damage
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damage);
                yield return null;
            }
            //end of Deal Damage
            yield break;
        }
    }
}
