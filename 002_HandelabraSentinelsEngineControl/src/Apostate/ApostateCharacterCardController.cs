/*
 * Controls the two-sided villain character, whose survival depends on villain relics in play. On
 * the front, the card cannot be destroyed while a relic is in play; a destroy attempt destroys the
 * lowest-HP relic and flips the card. On the back, damage that would finish the card is cancelled,
 * the highest-HP relic is destroyed, and the card flips back. Each side adds its own end-of-turn
 * damage trigger. Flipping onto the back resets HP to 20. Every coroutine is either started
 * through the controller under Unity or exhausted at once, followed by a single null yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
	public class ApostateCharacterCardController : VillainCharacterCardController
	{
        public ApostateCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        /// <summary>
        /// On the front face, any villain relic in play blocks destruction. On the back face the
        /// card can always be destroyed, and the relic is instead protected by the damage trigger
        /// in AddSideTriggers.
        /// </summary>
        public override bool CanBeDestroyed
        {
            get
            {
                if (!this.Card.IsFlipped && this.IsRelicInPlay())
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The result depends on whether the lowest-HP relic (front) or highest-HP relic (back) is
        /// unique by HP. This is the same ordering DestroyAttempted and
        /// DestroyRelicAndFlipCharacterCardResponse use when they pick which relic to destroy.
        /// </summary>
        public override bool AllowFastCoroutinesDuringPretend
        {
            get
            {
                if (!this.Card.IsFlipped)
                {
                    return this.GameController.IsLowestHitPointsUnique((Card c) => c.IsRelic);
                }
                return this.GameController.IsHighestHitPointsUnique((Card c) => c.IsRelic);
            }
        }

        /// <summary>
        /// Triggers are registered per face, so they change when the card flips. The front has only
        /// the end-of-turn attack, while the back adds lethal-damage interception, the back attack,
        /// and in advanced games a demon trigger.
        /// </summary>
        public override void AddSideTriggers()
        {
            if (!this.Card.IsFlipped)
            {
                base.AddSideTrigger(base.AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DealFrontDamageResponse), TriggerType.DealDamage, null));
            }
            else
            {
                // Fires Before the damage resolves, so the response can cancel it. The damage must
                // target this card, be at least its current HP (5 damage at 5 HP qualifies, 4 does
                // not), and a villain relic must be in play.
                base.AddSideTrigger(this.AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.Target == this.Card && dd.Amount >= dd.Target.HitPoints.Value && IsRelicInPlay(), new Func<DealDamageAction, IEnumerator>(this.DestroyRelicAndFlipCharacterCardResponse), new TriggerType[]
                {
                    TriggerType.DestroyCard,
                    TriggerType.FlipCard
                }, TriggerTiming.Before, null, false, true, null));
                base.AddSideTrigger(base.AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DealBackDamageResponse), TriggerType.DealDamage, null));
                if (this.GameController.Game.IsAdvanced)
                {
                    // WasCardDestroyed limits this to demons that were actually destroyed, not
                    // mere attempts, and it is registered only on the back face in advanced games.
                    base.AddSideTrigger(this.AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.IsDemon && d.WasCardDestroyed, new Func<DestroyCardAction, IEnumerator>(this.PlayTheTopCardOfTheVillainDeckWithMessageResponse), TriggerType.PlayCard, TriggerTiming.After, ActionDescription.Unspecified, false, true, null));
                }
            }
            // Added after the face-specific triggers on both faces.
            base.AddDefeatedIfDestroyedTriggers(false);
        }

        /// <summary>
        /// The two planned hits are described in ddInfo so the highest-HP search can take them into
        /// account. Each hit is H - 2, so with H of 5 the hero takes 3 melee and then 3 infernal.
        /// </summary>
        private IEnumerator DealFrontDamageResponse(PhaseChangeAction p)
        {
            var storedResults = new List<Card>();
            var ddInfo = new List<DealDamageAction>();
            ddInfo.Add(new DealDamageAction(GetCardSource(), this.CharacterCard, null, this.H - 2, DamageType.Melee, false, null));
            ddInfo.Add(new DealDamageAction(GetCardSource(), this.CharacterCard, null, this.H - 2, DamageType.Infernal, false, null));
            IEnumerator find = FindTargetWithHighestHitPoints(1, (Card c) => c.IsHero, storedResults, ddInfo);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(find);
            }
            else
            {
                base.GameController.ExhaustCoroutine(find);
                yield return null;
            }
            // If no hero target is found, neither hit is dealt.
            if (storedResults.Count() > 0)
            {
                var highest = storedResults.First();
                // Both hits go to the same stored hero, and the melee hit fully resolves before
                // the infernal one starts.
                IEnumerator melee = base.DealDamage(this.CharacterCard, highest, this.H - 2, DamageType.Melee, false, false, false, null, null, null);
                IEnumerator infernal = base.DealDamage(this.CharacterCard, highest, this.H - 2, DamageType.Infernal, false, false, false, null, null, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(melee);
                    yield return base.GameController.StartCoroutine(infernal);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(melee);
                    base.GameController.ExhaustCoroutine(infernal);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// With H of 4, the lowest-HP hero takes 2 melee and the character then gains 6 HP. Because
        /// both calls sit inside the Count check, the heal also depends on finding a hero target.
        /// </summary>
        private IEnumerator DealBackDamageResponse(PhaseChangeAction p)
        {
            var storedResults = new List<Card>();
            IEnumerator find = FindTargetWithLowestHitPoints(1, (Card c) => c.IsHero, storedResults, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(find);
            }
            else
            {
                base.GameController.ExhaustCoroutine(find);
                yield return null;
            }
            if (storedResults.Count() > 0)
            {
                var lowest = storedResults.First();
                IEnumerator damage = base.DealDamage(this.CharacterCard, lowest, this.H - 2, DamageType.Melee, false, false, false, null, null, null);
                IEnumerator gain = base.GainHP(this.CharacterCard, this.H + 2);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(damage);
                    yield return base.GameController.StartCoroutine(gain);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(damage);
                    base.GameController.ExhaustCoroutine(gain);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// The lowest-HP villain relic target, if any, is destroyed instead of this card, and the
        /// card is then flipped to its back.
        /// </summary>
        public override IEnumerator DestroyAttempted(DestroyCardAction destroyCard)
        {
            var storedResults = new List<Card>();
            IEnumerator e = FindTargetWithLowestHitPoints(1, (Card c) => c.IsVillain && c.IsRelic, storedResults, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
            if (storedResults.Count() > 0)
            {
                var card = storedResults.First();
                e = base.DestroyCard(card, false, null, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(e);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(e);
                    yield return null;
                }
            }
            // The flip runs even when no relic was found or destroyed.
            e = FlipCard(this);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }

        /// <summary>
        /// Cancelling first means the lethal damage never lands. The highest-HP villain relic then
        /// pays for it and the card flips back to its front, and the Count check still guards an
        /// empty search.
        /// </summary>
        private IEnumerator DestroyRelicAndFlipCharacterCardResponse(DealDamageAction action)
        {
            IEnumerator e = CancelAction(action, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
            var storedResults = new List<Card>();
            e = FindTargetWithHighestHitPoints(1, (Card c) => c.IsVillain && c.IsRelic, storedResults, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
            if (storedResults.Count() > 0)
            {
                var card = storedResults.First();
                e = base.DestroyCard(card, false, null, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(e);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(e);
                    yield return null;
                }
            }
            // Flipping from the back lands on the front, so AfterFlipCardImmediateResponse leaves
            // HP unchanged in this path.
            e = FlipCard(this);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }

        /// <summary>
        /// The base response runs first. HP is set to 20 only when the flip has left the card on
        /// its back.
        /// </summary>
        public override IEnumerator AfterFlipCardImmediateResponse()
        {
            IEnumerator e = base.AfterFlipCardImmediateResponse();
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
            if (this.Card.IsFlipped)
            {
                e = SetHP(CharacterCard, 20);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(e);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Counts villain relics in play that are not under another card. CanBeDestroyed and the
        /// back-face damage condition both rely on this check.
        /// </summary>
        private bool IsRelicInPlay()
        {
            return this.GameController.FindCardsWhere((Card c) => c.IsVillain && c.IsRelic && c.IsInPlayAndNotUnderCard, true).Count() > 0;
        }
    }
}
