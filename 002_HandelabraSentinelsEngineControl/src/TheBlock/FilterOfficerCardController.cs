/*
 * At the end of its owner's turn, deals projectile damage of H - 1 from this card to a non-agent
 * target chosen through DealDamageToLowestHP, passing 2 where the block guard passes 1.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheBlock
{
    public class FilterOfficerCardController : CardController
    {
        public FilterOfficerCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            //Dealt damage to lowest HP non-agent
            IEnumerator damage = DealDamageToLowestHP(Card, 2, (Card c) => !c.IsAgent, H - 1, DamageType.Projectile);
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
