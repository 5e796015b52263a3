/*
 * Shields the weakest hero from villain damage by shifting hits to the sturdiest other hero, at 1
 * less damage. A before-damage trigger catches villain damage to a hero that may be the lowest-HP
 * hero and hands it to RedirectAndLowerDamage, which settles ties and then redirects and reduces.
 * A second trigger lowers villain damage to this card's own hero by 1 while only one hero target
 * remains.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;


namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class SmokeBombsCardController : CardController
    {
        public SmokeBombsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }

        /// <summary>
        /// Fast coroutines in pretend mode are allowed only when both the lowest-HP and the
        /// highest-HP hero are unique, because then no tie has to be settled.
        /// </summary>
        public override bool AllowFastCoroutinesDuringPretend
        {
            get
            {
                return GameController.IsLowestHitPointsUnique((Card card) => card.IsHero) && GameController.IsHighestHitPointsUnique((Card card) => card.IsHero);
            }
        }

        public override void AddTriggers()
        {
            List<TriggerType> triggers = new List<TriggerType> { TriggerType.RedirectDamage, TriggerType.ReduceDamage };

            // The filter uses CanCardBeConsideredLowestHitPoints, so a hero tied for lowest still
            // triggers; the real decision is left to RedirectAndLowerDamage.
            AddTrigger((DealDamageAction dealDamage) => 
                dealDamage.DamageSource.IsVillain
                && dealDamage.Target.IsHero
                && CanCardBeConsideredLowestHitPoints(dealDamage.Target, (Card c) => c.IsHero, 1)
            , RedirectAndLowerDamage, triggers, TriggerTiming.Before);

            // The count of ordered hero targets equals 1 only when exactly one hero target exists,
            // so this reduction applies only then.
            AddReduceDamageTrigger(dd => dd.DamageSource.IsVillain && dd.Target == this.CharacterCard && OrderTargetsByLowestHitPoints((Card c) => c.IsHero).Count() == 1, 1);
        }

        /// <summary>
        /// Runs before the damage resolves, so changing the target and amount here alters the hit
        /// itself.
        /// </summary>
        private IEnumerator RedirectAndLowerDamage(DealDamageAction dealDamage)
        {
            List<bool> shouldRedirect = new List<bool>();

            // Stores one bool in shouldRedirect saying whether the target is treated as the
            // lowest-HP hero, with any tie resolved here.
            IEnumerator decideE = this.DetermineIfGivenCardIsTargetWithLowestOrHighestHitPoints(dealDamage.Target, false, (Card card) => card.IsHero, dealDamage, shouldRedirect);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(decideE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(decideE);
                yield return null;
            }

            // First() assumes the decision above added an entry; a false result leaves the damage
            // untouched.
            if (shouldRedirect.First())
            {
                List<Card> storedResults = new List<Card>();
                // The current target is excluded, so the damage moves to a different hero; the
                // helper fills storedResults and may resolve ties for highest HP.
                IEnumerator highestE = base.GameController.FindTargetWithHighestHitPoints(1, (Card card) => card.IsHero && card != dealDamage.Target, storedResults, dealDamage, cardSource: base.GetCardSource());
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(highestE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(highestE);
                    yield return null;
                }
                // With no other hero target the list stays empty and the damage proceeds
                // unchanged.
                if (storedResults.Count() > 0)
                {
                    Card highest = storedResults.FirstOrDefault();


                    // Example: a villain deals 3 to a hero at 4 HP while another hero has 25 HP;
                    // the hit moves to the 25-HP hero and is cut to 2.
                    IEnumerator redirect = this.RedirectDamage(dealDamage, highest, optional: false);
                    IEnumerator reduce = this.ReduceDamage(dealDamage, 1);

                    // Redirect happens before the reduction in both branches.
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(redirect);
                        yield return base.GameController.StartCoroutine(reduce);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(redirect);
                        base.GameController.ExhaustCoroutine(reduce);
                        yield return null;
                    }
                }
            }
        }
    }
}
