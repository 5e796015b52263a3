/*
 * Changes every damage dealt by Haka's character card by 1. The damage goes up when the target is
 * found to be the lowest-HP non-hero target and goes down otherwise. The check runs only in
 * pretend mode, and its answer is cached in PerformIncrease. The real pass then reads that cache
 * and clears it. The card's power destroys the card itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class PunishTheWeakCardController : CardController
    {
        /// <summary>
        /// Null means no cached decision. The pretend pass sets this value, and it is reset to null
        /// after each non-pretend response.
        /// </summary>
        public bool? PerformIncrease { get; set; }

        public PunishTheWeakCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            this.PerformIncrease = null;
        }

        public override bool AllowFastCoroutinesDuringPretend
        {
            get
            {
                // Returns true only when a single non-hero target holds the lowest HP, so a tie
                // turns off fast coroutines during pretend.
                return GameController.IsLowestHitPointsUnique((Card card) => !card.IsHero);
            }
        }

        public override void AddTriggers()
        {
            // The trigger runs before the damage resolves. It checks only the source, so hero
            // targets are also adjusted, and since they never count as the lowest non-hero, their
            // damage is reduced.
            AddTrigger<DealDamageAction>((DealDamageAction dealDamage) => dealDamage.DamageSource == CharacterCard, ModifyDamageResponse, TriggerType.ModifyDamageAmount, TriggerTiming.Before);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator destroyE = DestroyCard(this.Card);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroyE);
            }
            else
            {
                GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
        }

        private IEnumerator ModifyDamageResponse(DealDamageAction dealDamage)
        {
            if (GameController.PretendMode)
            {
                List<bool> storedResults = new List<bool>();
                // Only the first entry of storedResults is read afterward.
                IEnumerator determineE = DetermineIfGivenCardIsTargetWithLowestOrHighestHitPoints(dealDamage.Target, false, (Card card) => !card.IsHero, dealDamage, storedResults);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(determineE);
                }
                else
                {
                    GameController.ExhaustCoroutine(determineE);
                    yield return null;
                }
                if (storedResults.Count() > 0)
                {
                    PerformIncrease = new bool?(storedResults.First());
                }
                else
                {
                    // An empty result clears the cache, and the check below treats that the same
                    // as false.
                    PerformIncrease = null;
                }
            }
            // A null or false flag means reduce. For example, 3 damage to a target that is not the
            // lowest becomes 2, and 3 damage to the lowest becomes 4.
            if (PerformIncrease != null && PerformIncrease.Value)
            {
                IEnumerator increaseE = IncreaseDamage(dealDamage, 1);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(increaseE);
                }
                else
                {
                    GameController.ExhaustCoroutine(increaseE);
                    yield return null;
                }
            }
            else
            {
                IEnumerator reduceE = ReduceDamage(dealDamage, 1);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(reduceE);
                }
                else
                {
                    GameController.ExhaustCoroutine(reduceE);
                    yield return null;
                }
            }
            // Clearing only outside pretend mode keeps the pretend result available for the real
            // pass. Each new damage then needs its own pretend pass.
            if (!GameController.PretendMode)
            {
                PerformIncrease = null;
            }
        }
    }
}
