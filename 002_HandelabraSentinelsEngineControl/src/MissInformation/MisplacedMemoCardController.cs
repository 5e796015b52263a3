/*
 * Makes the non-hero target with the lowest hit points immune to damage. At the start of its
 * owner's turn it calls DealDamageToSelf with a hero criterion for 2 psychic damage. Immunity is
 * decided in two passes. During the engine's pretend pass, the target's rank is checked and cached
 * in PerformImmune. The later real pass reads that cached value, applies immunity and clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class MisplacedMemoCardController : CardController
    {
        public MisplacedMemoCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Null means no decision is cached. It is set only in pretend mode and cleared after each
        /// non-pretend pass, so a value carries from one pretend pass into the real pass that
        /// follows.
        /// </summary>
        private bool? PerformImmune { get; set; }

        public override bool AllowFastCoroutinesDuringPretend
        {
            get
            {
                // Fast coroutines in pretend mode are allowed only when neither the lowest nor the
                // highest hit point total among non-hero cards is tied.
                return this.IsLowestHitPointsUnique((Card card) => !card.IsHero) && this.IsHighestHitPointsUnique((Card card) => !card.IsHero);
            }
        }

        public override void AddTriggers()
        {
            // The trigger criterion admits any non-hero target that could count as lowest. The
            // exact check happens in MaybeImmuneToDamageResponse.
            AddTrigger<DealDamageAction>((DealDamageAction dd) => CanCardBeConsideredLowestHitPoints(dd.Target, (Card c) => !c.IsHero, 1), (DealDamageAction dd) => MaybeImmuneToDamageResponse(dd), TriggerType.ImmuneToDamage, TriggerTiming.Before, ActionDescription.Unspecified, false, true, null);
            AddStartOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(SelfDamageResponse), TriggerType.DealDamage);
        }

        private IEnumerator MaybeImmuneToDamageResponse(DealDamageAction dd)
        {
            if (this.GameController.PretendMode)
            {
                List<bool> storedResults = new List<bool>();
                IEnumerator coroutine = DetermineIfGivenCardIsTargetWithLowestOrHighestHitPoints(dd.Target, false, (Card card) => !card.IsHero, dd, storedResults);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine, true);
                    yield return null;
                }
                this.PerformImmune = new bool?(storedResults.Count<bool>() > 0 && storedResults.First<bool>());
            }
            // If no pretend pass ran first, PerformImmune is still null and the damage goes
            // through without immunity.
            if (this.PerformImmune != null)
            {
                if (this.PerformImmune.Value)
                {
                    IEnumerator coroutine = ImmuneToDamage(dd);
                    if (this.UseUnityCoroutines)
                    {
                        yield return this.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(coroutine, true);
                        yield return null;
                    }
                }
            }
            if (!this.GameController.PretendMode)
            {
                this.PerformImmune = null;
            }
            yield break;
        }

        private IEnumerator SelfDamageResponse(PhaseChangeAction phaseChange)
        {
            IEnumerator e = this.DealDamageToSelf((Card c) => c.IsHero, 2, DamageType.Psychic);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(e);
            }
            else
            {
                this.GameController.ExhaustCoroutine(e, true);
                yield return null;
            }
            yield break;
        }
    }
}
