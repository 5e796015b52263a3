/*
 * Adds 2 to damage that the character card deals to a villain target when that target is found to
 * be the highest-HP villain. The check runs only in pretend mode and stores its answer in
 * PerformIncrease. The real pass then applies the increase and resets the flag. Unlike Punish the
 * Weak, a negative answer leaves the damage unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
    public class GeneBoundShacklesCardController : CardController
    {
        /// <summary>
        /// Null means no cached decision. It is set during pretend and cleared after each
        /// non-pretend response.
        /// </summary>
        public bool? PerformIncrease { get; set; }

        public GeneBoundShacklesCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            this.PerformIncrease = null;
        }

        public override bool AllowFastCoroutinesDuringPretend
        {
            get
            {
                // Preview mode always allows fast coroutines. Otherwise they are allowed only when
                // a single villain holds the highest HP.
                return GameController.PreviewMode || GameController.IsHighestHitPointsUnique((Card card) => card.IsVillain);
            }
        }

        public override void AddTriggers()
        {
            // The criteria already demand a villain target, so damage to non-villain targets never
            // reaches the response.
            AddTrigger<DealDamageAction>((DealDamageAction dealDamage) => dealDamage.DamageSource == CharacterCard && dealDamage.Target.IsVillain, IncreaseDamageIfHighest, TriggerType.IncreaseDamage, TriggerTiming.Before);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator IncreaseDamageIfHighest(DealDamageAction dealDamage)
        {
            if (GameController.PretendMode)
            {
                List<bool> storedResults = new List<bool>();
                // Only the first entry of storedResults is read. An empty list leaves the flag
                // null.
                IEnumerator determineE = DetermineIfGivenCardIsTargetWithLowestOrHighestHitPoints(dealDamage.Target, true, (Card card) => card.IsVillain, dealDamage, storedResults);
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
                    PerformIncrease = null;
                }
            }
            // A null or false flag skips the increase, since there is no reduce branch. For
            // example, 3 damage to the highest-HP villain becomes 5.
            if (PerformIncrease != null)
            {
                if (PerformIncrease.Value)
                {
                    IEnumerator increaseE = IncreaseDamage(dealDamage, 2);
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
            }
            // The value is cleared only after the real pass, so that pass can still use the
            // pretend result. The next damage needs a fresh check.
            if (!GameController.PretendMode)
            {
                PerformIncrease = null;
            }
        }
    }
}
