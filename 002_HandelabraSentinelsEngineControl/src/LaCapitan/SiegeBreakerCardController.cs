/*
 * Reduces damage dealt to this card by 1. At the end of its owner's turn, the card deals fire
 * damage of H - 2 to the hero target with the highest HP.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class SiegeBreakerCardController : CardController
    {
        public SiegeBreakerCardController(Card card, TurnTakerController controller) : base(card, controller) { }

        public override void AddTriggers()
        {
            // Only damage aimed at this card is cut, so a 4-damage hit lands as 3.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == Card, 1);
            base.AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // The source is this card, not the character card. If H is 5, the hit is 3 fire before
            // any modifiers.
            IEnumerator coroutine = DealDamageToHighestHP(Card, 1, (Card c) => c.IsHero, H - 2, DamageType.Fire, true, false, null, 2);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
            yield break;
        }
    }
}
