/*
 * Replays one damage event on a panel, step by step. ConfigureWithDealDamageAction shows the
 * source and target cards and the starting amount. DisplayModifier is then run once for each
 * modifying action, adding a list entry and updating the running amount, damage type, outline or
 * target. ShowDamageAnimation applies the final amount to the target's HP and plays an effect.
 * These coroutines wait on displayWaitingTime, which Update counts down and Skip zeroes;
 * configuration must come first because the other steps read the card views, displayedAmount and
 * priorTargetHP it sets.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Holoville.HOTween;
using ExitGames.Client.Photon;

namespace Handelabra.Sentinels.View
{
    public class UIDealDamagePanel : MonoBehaviour
    {
        /// <summary>
        /// Set by ConfigureWithDealDamageAction and set back to null by ClearMinimal, so it is null
        /// after an immediate hide.
        /// </summary>
        public DealDamageAction DealDamageAction { get; private set; }

        public GameObject sourceCardContainer;
        public UIPanel sourceCardPanel;
        /// <summary>
        /// Kept between damage events and reused when the next action has the same damage source;
        /// it is replaced only on a source change or destroyed by ClearEverything.
        /// </summary>
        [NonSerialized]
        private UICardView sourceCardView;

        public GameObject targetCardContainer;
        public UIPanel targetCardPanel;
        /// <summary>
        /// Replaced on configuration when the original target differs, and again by a
        /// RedirectDamageAction in DisplayModifier.
        /// </summary>
        [NonSerialized]
        private UICardView targetCardView;

        /// <summary>
        /// False while fast-forwarding, after Skip, or when animated modifiers are turned off in
        /// GameConstants; every wait loop and tween branch checks it, so it turning false mid-wait
        /// ends those waits and values are set directly instead of tweened.
        /// </summary>
        private bool AnimateModifiers
        {
            get { return !UIGameView.Instance.IsFastForwarding && !skipRequested && GameConstants.AnimatedDealDamageModifiers; }
        }

        public GameObject DamageContainer;

        public UISprite DamageTypeSprite;

        public UILabel DamageAmountLabel;
        /// <summary>
        /// Running amount after the modifiers shown so far; it starts at the action's original
        /// amount and is what ShowDamageAnimation subtracts from priorTargetHP.
        /// </summary>
        [NonSerialized]
        private int displayedAmount;
        /// <summary>
        /// Only used to choose the label colours: below it reads as reduced, above it as increased.
        /// </summary>
        [NonSerialized]
        private int originalAmount;
        /// <summary>
        /// Target HP captured before any damage, or the new target's HP after a redirect.
        /// </summary>
        [NonSerialized]
        private int priorTargetHP;

        public UIDamageModifierList DamageModifierList;

        /// <summary>
        /// Counts down displayWaitingTime for whichever coroutine is waiting, and after Hide(false)
        /// counts down hideWaitingTime, then calls Hide(true), which clears HideRequested so the
        /// teardown runs once.
        /// </summary>
        void Update()
        {
            if (displayWaitingTime > 0)
            {
                displayWaitingTime -= Time.deltaTime;
            }
            if (HideRequested)
            {
                if (hideWaitingTime > 0)
                {
                    hideWaitingTime -= Time.deltaTime;
                }
                else
                {
                    Hide(true);
                }
            }
        }

        /// <summary>
        /// Full teardown used by an immediate hide: the minimal reset plus destroying both card
        /// views.
        /// </summary>
        private void ClearEverything()
        {
            this.ClearMinimal();
            // Destroy the source card view
            UICardViewFactory.DestroyCardView(this.sourceCardView);
            this.sourceCardView = null;

            // Destroy the target card view
            UICardViewFactory.DestroyCardView(this.targetCardView);
            this.targetCardView = null;
        }

        /// <summary>
        /// Resets the label, type sprite, effect and flags for a new damage event but keeps the
        /// card views, so ConfigureWithDealDamageAction can reuse cards that match.
        /// </summary>
        private void ClearMinimal()
        {
            this.DealDamageAction = null;
            this.DamageModifierList.Clear();

            this.DamageAmountLabel.gradientTop = GameConstants.DamageUnchangedTopColor;
            this.DamageAmountLabel.gradientBottom = GameConstants.DamageUnchangedBottomColor;
            this.DamageAmountLabel.effectColor = GameConstants.DamageNormalOutlineColor;
            this.DamageAmountLabel.transform.localScale = Vector3.one;
            this.DamageAmountLabel.text = null;

            this.DamageTypeSprite.spriteName = null;

            if (this.damageEffect != null)
            {
                this.damageEffect.gameObject.SetActive(false);
                Destroy(this.damageEffect.gameObject);
                this.damageEffect = null;
            }

            // Cleared so a Skip from the previous damage event does not cut the next one short.
            this.skipRequested = false;

            this.TargetCardWasDestroyed = false;
        }

        /// <summary>
        /// Coroutine that finishes after the initial display duration, or at once when modifiers
        /// are not animated.
        /// </summary>
        public IEnumerator ConfigureWithDealDamageAction(DealDamageAction action)
        {
            this.ClearMinimal();

            this.DealDamageAction = action;

            // Show the source card, if necessary
            if (this.sourceCardView == null || this.sourceCardView.Card != action.DamageSource)
            {
                UICardViewFactory.DestroyCardView(this.sourceCardView);
                this.sourceCardView = this.ShowCard(action.DamageSource, this.sourceCardPanel, this.sourceCardContainer);
            }

            // Show the target card, if necessary
            if (this.targetCardView == null || this.targetCardView.Card != action.OriginalTarget)
            {
                UICardViewFactory.DestroyCardView(this.targetCardView);
                this.targetCardView = this.ShowCard(action.OriginalTarget, this.targetCardPanel, this.targetCardContainer);
            }

            // Set prior state
            this.originalAmount = action.OriginalAmount;
            this.displayedAmount = action.OriginalAmount;
            // Captured before damage so the end result can be computed, e.g. 10 HP and 3 damage
            // show 7.
            this.priorTargetHP = action.OriginalTarget.HitPoints.Value;
            this.DamageAmountLabel.text = this.displayedAmount.ToString();
            this.DamageAmountLabel.effectColor = (action.IsIrreducible ? GameConstants.DamageIrreducibleOutlineColor : GameConstants.DamageNormalOutlineColor);
            this.DamageTypeSprite.spriteName = action.OriginalDamageType.ToString();

            // When the action came from a card, a first entry shows that card with action.Amount,
            // the current amount, which may differ from OriginalAmount.
            if (action.CardSource != null && action.CardSource.Card != null)
            {
                var entry = this.DamageModifierList.AddDamagePreviewEntry(null);
                entry.ConfigureWithCard(action.CardSource.Card, action.Amount);
                this.DamageModifierList.RepositionNextFrame();
            }

            // Wait some time before allowing it to go further
            this.displayWaitingTime = GameConstants.DealDamageInitialDisplayDuration;
            // Ends when Update has run the timer down, or right away once AnimateModifiers turns
            // false, e.g. on fast-forward or Skip.
            while (this.displayWaitingTime > 0 && this.AnimateModifiers)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Shows one modifying action: adds its entry under the last one, updates the running
        /// state, recolours the label and then waits; an immunity or cancel ends the event and
        /// starts a delayed hide.
        /// </summary>
        public IEnumerator DisplayModifier(GameAction action)
        {
            // Capped by the display duration so the animation cannot outlast the wait that follows
            // it.
            var animationDuration = Mathf.Min(GameConstants.DealDamageModifierAnimationDuration, GameConstants.DealDamageModifierDisplayDuration);

            // Calculate where the new entry should go. It should go under the last entry
            var lastEntryTransform = this.DamageModifierList.DamageCalculationTable.transform.GetChild(this.DamageModifierList.DamageCalculationTable.transform.childCount - 1);
            var entry = this.DamageModifierList.AddDamagePreviewEntryForAction(action, false);
            // Placed by hand one row below the last entry, e.g. last entry at y 0 with height 40
            // and padding 4 puts the new one at y -44.
            entry.transform.localPosition = lastEntryTransform.localPosition + (Vector3.down * (lastEntryTransform.GetComponent<UIWidget>().height + this.DamageModifierList.DamageCalculationTable.padding.y));
            bool interrupted = false;

            // Animate in the new entry
            if (this.AnimateModifiers)
            {
                var entryWidget = entry.GetComponent<UIWidget>();
                entryWidget.alpha = 0;
                var entryPosition = entry.transform.localPosition;
                entry.transform.localPosition = entryPosition + (Vector3.down * 100);
                HOTween.To(
                    entry.transform,
                    animationDuration * 0.5f,
                    new TweenParms()
                        .Prop("localPosition", entryPosition)
                        .Ease(EaseType.EaseOutCubic)
                );
                HOTween.To(
                    entryWidget,
                    animationDuration * 0.5f,
                    new TweenParms()
                        .Prop("alpha", 1f)
                        .Ease(EaseType.EaseOutCubic)
                );
            }

            if (action is IncreaseDamageAction)
            {
                var increase = action as IncreaseDamageAction;
                // Increases add with no cap; the label scales up to 1.3 while its text changes.
                this.displayedAmount += increase.AmountToIncrease;

                // Animate change of text
                this.StartCoroutine(this.AnimateLabelTextChange(this.displayedAmount.ToString(), 1.3f, animationDuration));
            }
            else if (action is ReduceDamageAction)
            {
                var reduce = action as ReduceDamageAction;
                // Reductions stop at zero, e.g. 2 reduced by 5 shows 0; the label scales down to
                // 0.7.
                this.displayedAmount = Mathf.Max(0, this.displayedAmount - reduce.AmountToReduce);
                this.StartCoroutine(this.AnimateLabelTextChange(this.displayedAmount.ToString(), 0.7f, animationDuration));
            }
            else if (action is ChangeDamageTypeAction)
            {
                var change = action as ChangeDamageTypeAction;

                // Animate change of damage type
                this.StartCoroutine(this.AnimateDamageTypeChange(change.DamageType, 0.25f, animationDuration));
            }
            else if (action is RedirectDamageAction)
            {
                var redirect = action as RedirectDamageAction;
                UICardViewFactory.DestroyCardView(this.targetCardView);
                this.targetCardView = this.ShowCard(redirect.NewTarget, this.targetCardPanel, this.targetCardContainer);
                // The HP base switches to the new target so the final subtraction applies to it;
                // the displayed amount carries over unchanged.
                this.priorTargetHP = redirect.NewTarget.HitPoints.Value;
            }
            else if (action is MakeDamageIrreducibleAction)
            {
                if (this.AnimateModifiers)
                {
                    HOTween.To(
                        this.DamageAmountLabel,
                        animationDuration,
                        new TweenParms()
                            .Prop("effectColor", GameConstants.DamageIrreducibleOutlineColor)
                            .Ease(EaseType.EaseInOutCubic)
                    );
                }
                else
                {
                    DamageAmountLabel.effectColor = GameConstants.DamageIrreducibleOutlineColor;
                }
            }
            else if (action is ImmuneToDamageAction || action is CancelAction)
            {
                // The amount drops to 0 and the event is marked interrupted, which ends it after
                // this step.
                displayedAmount = 0;
                interrupted = true;
                this.StartCoroutine(this.AnimateLabelTextChange(this.displayedAmount.ToString(), 0.7f, animationDuration));
            }

            // Colour follows the running amount against the original, e.g. original 3 now 2 gives
            // reduce colours, and back at 3 gives unchanged colours.
            var labelTop = GameConstants.DamageUnchangedTopColor;
            var labelBottom = GameConstants.DamageUnchangedBottomColor;
            if (displayedAmount < originalAmount)
            { 
                labelTop = GameConstants.DamageReduceTopColor;
                labelBottom = GameConstants.DamageReduceBottomColor;
            }
            else if (displayedAmount > originalAmount)
            {
                labelTop = GameConstants.DamageIncreaseTopColor;
                labelBottom = GameConstants.DamageIncreaseBottomColor;
            }
            this.StartCoroutine(this.AnimateLabelColorChange(labelTop, labelBottom, animationDuration));

            // Wait some time after all this before allowing it to go further
            if (interrupted)
            {
                // Waits the ending duration less the hide delay unless skipped, then requests a
                // delayed hide so the panel closes after this step.
                displayWaitingTime = GameConstants.DealDamageEndingDisplayDuration - GameConstants.DealDamagePanelHideDelay;
                this.skipRequested = false;
                while (displayWaitingTime > 0 && !this.skipRequested)
                {
                    yield return null;
                }
                Hide(false);
            }
            else if (this.AnimateModifiers)
            {
                // Non-interrupting modifiers wait only while animating, so fast-forward moves
                // straight on.
                this.displayWaitingTime = GameConstants.DealDamageModifierDisplayDuration;
                while (this.displayWaitingTime > 0 && this.AnimateModifiers)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Set by Hide(false) and polled by Update; Show and Hide(true) clear it.
        /// </summary>
        public bool HideRequested { get; private set; }

        /// <summary>
        /// Three steps: scale over 40% of the duration, pause 20%, swap the text, scale back over
        /// 40%, e.g. 0.4 s, 0.2 s and 0.4 s for 1 s; each step checks AnimateModifiers again, so a
        /// skip mid-way still sets the text and restores the scale.
        /// </summary>
        private IEnumerator AnimateLabelTextChange(string text, float scale, float duration)
        {
            if (this.AnimateModifiers)
            {
                yield return this.StartCoroutine(HOTween.To(this.DamageAmountLabel.transform, duration * 0.4f, new TweenParms()
                    .Prop("localScale", Vector3.one * scale)
                    .Ease(EaseType.EaseInCubic)
                ).WaitForCompletion());
            }

            if (this.AnimateModifiers)
            {
                yield return new WaitForSeconds(duration * 0.2f);
            }
            this.DamageAmountLabel.text = text;

            if (this.AnimateModifiers)
            {
                yield return this.StartCoroutine(HOTween.To(this.DamageAmountLabel.transform, duration * 0.4f, new TweenParms()
                    .Prop("localScale", Vector3.one)
                    .Ease(EaseType.EaseOutCubic)
                ).WaitForCompletion());
            }
            else
            {
                this.DamageAmountLabel.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Both gradient colours are tweened together, or set at once when not animating.
        /// </summary>
        private IEnumerator AnimateLabelColorChange(Color topColor, Color bottomColor, float duration)
        {
            if (this.AnimateModifiers)
            {
                // Animate change of color
                TweenParms parms = new TweenParms()
                        .Prop("gradientTop", topColor)
                        .Prop("gradientBottom", bottomColor)
                        .Ease(EaseType.EaseInOutCubic);
                yield return this.StartCoroutine(HOTween.To(this.DamageAmountLabel, duration, parms).WaitForCompletion());
            }
            else
            {
                DamageAmountLabel.gradientTop = topColor;
                DamageAmountLabel.gradientBottom = bottomColor;
            }
        }

        /// <summary>
        /// Same three-step pattern as the text change, applied to the type sprite.
        /// </summary>
        private IEnumerator AnimateDamageTypeChange(DamageType type, float scale, float duration)
        {
            if (this.AnimateModifiers)
            {
                // Animate change of type size
                yield return this.StartCoroutine(HOTween.To(this.DamageTypeSprite.transform, duration * 0.4f, new TweenParms()
                    .Prop("localScale", Vector3.one * scale)
                    .Ease(EaseType.EaseInCubic)
                ).WaitForCompletion());
            }
            if (this.AnimateModifiers)
            {
                yield return new WaitForSeconds(duration * 0.2f);
            }
            // The sprite name is the enum name; ShowDamageAnimation later uses it to find the
            // effect prefab and to play the effect.
            this.DamageTypeSprite.spriteName = type.ToString();
            if (this.AnimateModifiers)
            {
                yield return this.StartCoroutine(HOTween.To(this.DamageTypeSprite.transform, duration * 0.4f, new TweenParms()
                    .Prop("localScale", Vector3.one)
                    .Ease(EaseType.EaseOutCubic)
                ).WaitForCompletion());
            }
            else
            {
                this.DamageTypeSprite.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Shared countdown for every waiting coroutine; each wait sets its own value, Update
        /// decrements it and Skip zeroes it.
        /// </summary>
        [NonSerialized]
        private float displayWaitingTime;
        [NonSerialized]
        private bool skipRequested;
        /// <summary>
        /// Reset to false by ClearMinimal for each damage event.
        /// </summary>
        [NonSerialized]
        public bool TargetCardWasDestroyed;
        /// <summary>
        /// Matched by GameObject name against the current damage type sprite name.
        /// </summary>
        public GameObject[] DamageEffectPrefabs;
        /// <summary>
        /// Instance created by ShowDamageAnimation and destroyed by ClearMinimal.
        /// </summary>
        [NonSerialized]
        private UIDamageEffect damageEffect;

        /// <summary>
        /// No floor is applied here, e.g. 10 HP with 4 damage shows 6.
        /// </summary>
        public IEnumerator ShowDamageAnimation()
        {
            // Update target HP
            var newHP = this.priorTargetHP - this.displayedAmount;
            targetCardView.SetHP(newHP, targetCardView.Card.MaximumHitPoints, true);
            // A card that damages itself shows the new HP on both views.
            if (sourceCardView.Card == targetCardView.Card)
            {
                sourceCardView.SetHP(newHP, sourceCardView.Card.MaximumHitPoints, true);
            }

            // Wait a bit for the change to display
            this.displayWaitingTime = GameConstants.DealDamageEndingDisplayDuration;

			// FirstOrDefault yields null when no prefab has the type's name, and the effect is
			// skipped.
			var prefab = DamageEffectPrefabs.Where( d => d.name == DamageTypeSprite.spriteName ).FirstOrDefault();

            // Display animation
			if (prefab != null)
			{
                var effectObject = NGUITools.AddChild(targetCardView.gameObject, prefab);
                effectObject.SetActive(true);
                damageEffect = effectObject.GetComponent<UIDamageEffect>();
                this.displayWaitingTime = GameConstants.GetPromptTextDuration(damageEffect.Duration, true); // Effect duration plus a guard time
                // Launch damage animation coroutine
                this.StartCoroutine(this.damageEffect.Play(false));
            }

            // Played under the damage type name whether or not a prefab matched.
            EffectsHelper.PlayEffect(DamageTypeSprite.spriteName, null, true);

            // Wait a bit for the animation to display
            this.displayWaitingTime -= GameConstants.DealDamagePanelHideDelay;
            // Cleared so only a Skip made during this wait ends it early.
            this.skipRequested = false;
            while (this.displayWaitingTime > 0 && !this.skipRequested)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Clears a pending delayed hide so it cannot close the newly shown panel.
        /// </summary>
        public void Show()
        {
            UIGameView.Instance.ShowFastForwardingNow();
            this.HideRequested = false;
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// An immediate hide tears everything down now; otherwise Update does it after
        /// DealDamagePanelHideDelay.
        /// </summary>
        public void Hide(bool immediate = false)
        {
            if (immediate)
            {
                // Hide immediately
                this.HideRequested = false;
                this.ClearEverything();
                this.gameObject.SetActive(false);
            }
            else
            {
                this.HideRequested = true;
                this.hideWaitingTime = GameConstants.DealDamagePanelHideDelay;
            }
        }

        /// <summary>
        /// Deactivates without clearing state or HideRequested; Unity stops Update and this
        /// behaviour's coroutines while inactive.
        /// </summary>
        public void TemporarilyHide()
        {
            this.gameObject.SetActive(false);
        }

        [NonSerialized]
        private float hideWaitingTime;

        /// <summary>
        /// Zeroes the countdown and sets skipRequested, which also makes AnimateModifiers false so
        /// remaining steps set values at once.
        /// </summary>
        public void Skip()
        {
            this.displayWaitingTime = 0;
            this.skipRequested = true;
        }

        /// <summary>
        /// Creates a full card view under the panel with HP toggling and its collider turned off,
        /// then scales it.
        /// </summary>
        private UICardView ShowCard(Card card, UIPanel panel, GameObject container)
        {
            // Create the card
            GameObject parent = panel.gameObject;
            GameObject overview = UICardViewFactory.CreateCard(card, UICardViewFactory.CardType.FullCard, parent, true, true);
            UICardView cardView = overview.GetComponent<UICardView>();
            cardView.AllowToggleHPDisplay = false;
            cardView.resizeWidget.GetComponent<Collider>().enabled = false;

            // Resize the card
            this.PositionFullCardView(cardView, container);

            // Return the card GameObject
            return cardView;
        }

        /// <summary>
        /// Scales the card to half the screen height, e.g. a 600 px card on a 1080 px screen gives
        /// 540 / 600 = 0.9.
        /// </summary>
        private void PositionFullCardView(UICardView view, GameObject container)
        {
            // Resize the card to fit exactly
            UIWidget panelWidget = view.resizeWidget;
            float cardHeight = panelWidget.height / UIRoot.GetPixelSizeAdjustment(view.gameObject);
            float screenHalfHeight = Screen.height * 0.5f;
            float toResize = screenHalfHeight / cardHeight;
            view.transform.localScale = new Vector3(toResize, toResize, 1);
        }
    }
}
