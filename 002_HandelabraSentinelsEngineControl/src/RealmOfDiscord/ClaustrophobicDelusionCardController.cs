/*
 * Makes non-hero targets immune to damage unless they hold the lowest HP among non-hero targets.
 * The lowest-HP check runs only in the engine's pretend mode. Its answer is kept in PerformImmune,
 * which the real resolution of the same damage then reads and clears.
 */
using System;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    public class ClaustrophobicDelusionCardController : DistortionCardController
    {
        public ClaustrophobicDelusionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override bool AllowFastCoroutinesDuringPretend
        {
            get
            {
                // Fast coroutines during pretend are allowed only when both the lowest and the
                // highest non-hero HP belong to a single card each, so ties force the full check.
                bool result = IsLowestHitPointsUnique((Card card) => !card.IsHero) && IsHighestHitPointsUnique((Card card) => !card.IsHero);
                return result;
            }
        }

        public override void AddTriggers()
        {
            // Whenever a non-hero target would be dealt damage, it is immune to that damage unless it has the lowest HP.
            AddTrigger((DealDamageAction dd) => !dd.Target.IsHero, new Func<DealDamageAction, IEnumerator>(MaybeImmuneToDamageResponse), TriggerType.ImmuneToDamage, TriggerTiming.Before);
        }

        protected IEnumerator MaybeImmuneToDamageResponse(DealDamageAction dd)
        {
            Card target = dd.Target;
            // The lowest-HP test runs only here. Outside pretend mode, PerformImmune is whatever
            // the pretend pass left behind, and if it is still null the damage goes through.
            if (this.GameController.PretendMode)
            {
                List<bool> storedResults = new List<bool>();
                IEnumerator coroutine4 = this.DetermineIfGivenCardIsTargetWithLowestOrHighestHitPoints(target, false, (Card card) => !card.IsHero, dd, storedResults);
                if (base.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine4);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine4);
                }
                // The damage is immune only when a result was stored and it is false, meaning the
                // target is not the lowest. An empty result list gives false, and the damage is
                // allowed.
                this.PerformImmune = new bool?(storedResults.Count<bool>() > 0 && !storedResults.First<bool>());
            }
            bool? performImmune = this.PerformImmune;
            if (performImmune != null && performImmune.Value)
            {
                IEnumerator coroutine7 = base.ImmuneToDamage(dd, false, null);
                if (base.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine7);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine7);
                }
            }
            // Clearing PerformImmune after the real pass makes each new damage event compute a
            // fresh answer instead of reusing a stale one.
            if (!base.GameController.PretendMode)
            {
                this.PerformImmune = null;
            }
            yield break;
        }

        /// <summary>
        /// PerformImmune has three states: null means not yet decided, true means block the damage,
        /// and false means allow it.
        /// </summary>
        public bool? PerformImmune;
    }
}
