/*
 * An equipment card that protects the hero's character card from heavy hits. A trigger checks each
 * damage action against the character card before it resolves. If the amount is 3 or more, the
 * card cancels that damage and then destroys itself, so it absorbs exactly one such hit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class FlakJacketCardController : CardController
    {
        public FlakJacketCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            base.AddTrigger(delegate (DealDamageAction dd)
            {
                // The threshold is inclusive: 2 damage passes through untouched, while 3 or more,
                // if it can be dealt at all, is stopped. Damage that already cannot be dealt does
                // not use up the card.
                if (dd.Target == CharacterCard && dd.Amount >= 3)
                {
                    return dd.CanDealDamage;
                }
                return false;
            }, new Func<DealDamageAction, IEnumerator>(PreventAndDestroyResponse), TriggerType.WouldBeDealtDamage, TriggerTiming.Before);
        }

        private IEnumerator PreventAndDestroyResponse(DealDamageAction dd)
        {
            // Both coroutines are created up front but run in order: the damage is cancelled
            // first, and then this card is destroyed, which also removes its trigger.
            IEnumerator coroutine = this.CancelAction(dd, true);
            IEnumerator coroutine2 = this.DestroyCard(Card);
            if (base.UseUnityCoroutines)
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
