/*
 * Sets up a card that shields environment targets and strikes everything else. Damage dealt to any
 * environment target is reduced by 1, and at the end of its owner's turn the card deals 1 melee
 * damage to each target that is not an environment card.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
	public class MdjaiCardController : CardController
    {
        public MdjaiCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The reduction covers every environment target, so, for example, a 3-damage hit on
            // one lands as 2.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target.IsEnvironment, 1);
            // TurnTaker is this card's own owner, so the damage fires at the end of that owner's
            // turn only.
            AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }
        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            IEnumerator dealDamage = DealDamage(Card, (Card card) => !card.IsEnvironment, 1, DamageType.Melee, false);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(dealDamage);
                yield return null;
            }
        }
	}
}
