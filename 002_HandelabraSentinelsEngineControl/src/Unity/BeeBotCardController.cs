/*
 * When this golem is destroyed, it deals damage and then destroys a card. Play does nothing. The
 * whole effect runs from the destruction trigger registered in AddTriggers, so nothing happens
 * while the card is simply in play.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class BeeBotCardController : MechanicalGolemCardController
    {
        public BeeBotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // The TriggerType array names both effects the response carries out: dealing damage
            // and destroying a card.
            this.AddWhenDestroyedTrigger(DealDamageResponse, new TriggerType[]
            {
               TriggerType.DealDamage, TriggerType.DestroyCard
            });
        }

        /// <summary>
        /// The hero's character card, not this destroyed golem, is the damage source. Damage is
        /// dealt first, and only then does the hero pick an ongoing or equipment card to destroy.
        /// </summary>
        private IEnumerator DealDamageResponse(DestroyCardAction destroy)
        {
            // 2 projectile damage to a target
            IEnumerator coroutine = this.SelectTargetAndDealDamage(this.CharacterCard, (int)2, DamageType.Projectile, false, false);
            // Destroy an ongoing or equipment card
            IEnumerator coroutine2 = this.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsOngoing || c.IsEquipment, "ongoing or equipment", true), true);

            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }
            yield break;
        }
    }
}
