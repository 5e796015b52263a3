/*
 * At the end of its owner's turn, deals 1 infernal from this card to a target chosen through
 * DealDamageToHighestHP. For the target hit, it then adds a status effect that raises damage dealt
 * by that target by 1 until the start of the owner's next turn. IncreaseDamageEffect is handed to
 * the damage call as its last argument and receives the DealDamageAction for the hit.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class TendrilsOfMadnessCardController : CardController
    {
        public TendrilsOfMadnessCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // Any target qualifies, this card included if it is one. The damage amount is the
            // fourth argument, 1.
            IEnumerator damage = DealDamageToHighestHP(Card, 1, (Card c) => c.IsTarget, 1, DamageType.Infernal, false, false, null, 1, IncreaseDamageEffect);
            //Dealt damage to target with highest HP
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

        private IEnumerator IncreaseDamageEffect(DealDamageAction dd)
        {
            IncreaseDamageStatusEffect effect = new IncreaseDamageStatusEffect(1);
            //increase damage dealt by that target by 1
            effect.SourceCriteria.IsSpecificCard = dd.Target;
            // The effect expires at the start of this card's owner's next turn.
            effect.UntilStartOfNextTurn(TurnTaker);
			// The effect is added through the base AddStatusEffect, with true passed as its second
			// argument.
			IEnumerator coroutine2 = AddStatusEffect(effect, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }
            //end of increase damage dealt
            yield break;
        }
    }
}
