/*
 * Play does nothing. Each time a mechanical golem is actually destroyed, this hero's character
 * deals 2 fire damage to the non-hero target with the lowest HP. Any golem counts, not only the
 * hero's own, because the criterion does not check the owner.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class VolatilePartsCardController : CardController
    {
        public VolatilePartsCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // The WasCardDestroyed check, made after the action, skips destructions that did not
            // go through.
            base.AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.IsMechanicalGolem && d.WasCardDestroyed, DealDamageResponse, TriggerType.DealDamage, TriggerTiming.After);
        }

        private IEnumerator DealDamageResponse(DestroyCardAction destroy)
        {
            IEnumerator deal = DealDamageToLowestHP(CharacterCard, 1, (Card c) => !c.IsHero, 2, DamageType.Fire);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(deal);
            }
            else
            {
                GameController.ExhaustCoroutine(deal);
                yield return null;
            }

            yield break;
        }
    }
}
