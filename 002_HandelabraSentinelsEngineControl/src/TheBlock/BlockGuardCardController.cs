/*
 * At the end of its owner's turn, deals lightning damage from this card to a non-agent target
 * chosen through DealDamageToLowestHP. It also passes an inherited response as the additional
 * effect, which is applied to the target that was dealt the damage. AddTriggers registers this
 * once, and the engine runs it at each end of that turn.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheBlock
{
    public class BlockGuardCardController : CardController
    {
        public BlockGuardCardController(Card card, TurnTakerController turnTakerController)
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
            IEnumerator damage = DealDamageToLowestHP(Card, 1, (Card c) => !c.IsAgent, H - 2, DamageType.Lightning, additionalEffectFromOne: TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse);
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
