/*
 * At the start of its owner's turn, hits each target that is not an inmate with two separate
 * instances of damage: 2 fire and 2 toxic.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheBlock
{
    public class CharCardController : CardController
    {
        public CharCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            List<DealDamageAction> damages = new List<DealDamageAction>();
            // The target is left null because these actions act as templates that
            // DealMultipleInstancesOfDamage applies to each card matching the criteria below.
            damages.Add(new DealDamageAction(GetCardSource(), Card, null, 2, DamageType.Fire));
            damages.Add(new DealDamageAction(GetCardSource(), Card, null, 2, DamageType.Toxic));
            IEnumerator multipleDamage = DealMultipleInstancesOfDamage(damages, (Card c) => !c.IsInmate);
            //Deal 2 fire and 2 toxic damage to each non-inmate target
            if (base.UseUnityCoroutines)
            {
                // Under Unity, this method resumes only after the scheduled coroutine ends.
                // Otherwise ExhaustCoroutine runs it through first, and a single null is yielded.
                yield return base.GameController.StartCoroutine(multipleDamage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(multipleDamage);
                yield return null;
            }
            //end of Deal Damage
            yield break;

        }
    }
}
