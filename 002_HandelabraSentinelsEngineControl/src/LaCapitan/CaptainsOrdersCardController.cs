/*
 * At the end of its owner's turn, the villain target with the lowest HP is found first. That
 * villain then deals melee damage to the lowest-HP hero target. The lookup's result is passed back
 * through a shared list, so the two coroutines must run in this order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class CaptainsOrdersCardController : CardController
    {
        public CaptainsOrdersCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DealDamageToLowestResponse), TriggerType.DealDamage, null);
        }

        private IEnumerator DealDamageToLowestResponse(PhaseChangeAction phaseChange)
        {
            // FindTargetWithLowestHitPoints fills this list. It may only be read after the
            // coroutine below has fully run.
            List<Card> storedResults = new List<Card>();
            IEnumerator coroutine = this.FindTargetWithLowestHitPoints(1, (Card c) => c.IsVillain, storedResults, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // FirstOrDefault gives null when no villain target was found, and then no damage is
            // dealt.
            Card lowestVillain = storedResults.FirstOrDefault<Card>();
            if (lowestVillain != null)
            {
                // The value passed here is H - 1, so if H were 3 it would be 2.
                coroutine = this.DealDamageToLowestHP(lowestVillain, 1, (Card c) => c.IsHero, base.H - 1, DamageType.Melee, false, false, null, 1, null, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }
    }
}
