/*
 * Displays one game Card as an NGUI card view: HP label and slider, cards-under badge, highlight
 * and dim tweens, front and back faces, rotation and a copy-count label. RefreshDisplay is the
 * main entry point. It first lets UICardViewFactory swap the prefab, and only a view that survives
 * the swap updates its HP, its cards-under badge with the container layout, and its icons. HP
 * changes can be tweened; the label is driven through the DisplayedHP property, which lets HOTween
 * animate it as an int. Drop, drag-over and drag-out messages go to the nearest handler up the
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.View
{
    public class UICardView : MonoBehaviour
    {
        public UILabel TitleLabel;
        public UICardBodyArea CardBodyArea;
        public UICardIconArea CardIconArea;
        public UILabel CardAbilityLabel;
        public UILabel KeywordsLabel;
        public UILabel FlavorTextLabel;
        public UILabel FlavorTextReferenceLabel;
        public UILabel FlavorTextWithoutReferenceLabel;
        public UISprite FlavorSprite;
        
        public UISprite CardImage;
        public UITexture FullCardTexture;
        public UITexture FullCardDeckBackTexture;

        public UIAtlas Atlas;

        public UIWidget resizeWidget;
        /// <summary>
        /// Set at runtime. When it is non-null, UpdateCardsUnderAndRepositionContainer asks this
        /// location to re-lay out its container.
        /// </summary>
        [NonSerialized]
        public UICardLocation Location;
        public UISprite keywordsBox;
        public UISprite highlightSprite;
        /// <summary>
        /// Holds HP as a fraction of maximum in the range 0 to 1, written by SetHP.
        /// </summary>
        public UISlider HPSlider;
        public UILabel HPLabel;
        public UISprite HPViolatorSprite;
        public UIDepthManagedDragDropItem dragDropItem;
        public UIWidget CardsUnderWidget;
        public UILabel CardsUnderLabel;
        public TweenAlpha highlightTween;
        public UIDragScrollView dragScrollView;
        public UISprite TextBoxBackground;
        public UISprite NemesisIconSprite;
        public GameObject CardFrontSide;
        public GameObject CardBackSide;

        // Image displayed over this card when animating death transitions.
        public UISprite dimSprite;

        // Used to animate dimSprite alpha going up when damage is dealt and down when healed.
        public TweenAlpha dimTween;

       [NonSerialized]
        public UICardViewFactory.CardType CardType;

        public UICardLocation NextToCardLocation;

        /// <summary>
        /// Used to ensure HP stays at max for card views of cards that are rotated.
        /// </summary>
        [NonSerialized]
        public bool KeepHPSliderAtMax;

        public UIKeyboardHint KeyboardHint;

        public UISprite MagicNumber;

        public bool UseSmallCardFlippedPrefab;
        public bool IsSmallCardFlippedPrefab;

        [NonSerialized]
        private Card _card;

        # region Multiple Copy in Deck Logic
        /// <summary>
        /// Counts copies beyond the first one. The label shows this count plus one, and
        /// HideExtraCopies resets it to zero.
        /// </summary>
        [NonSerialized]
        private int _extraCopyCount;
        public UILabel MultipleCopyLabel;
        #endregion // Multiple Copy in Deck Logic

        public UIVoteMarker VoteMarker;

        public bool IsBeingDestroyed;

        /// <summary>
        /// When false, UpdateHPView replaces the numeric HP text with the definition's
        /// HitPointsText if that text is non-empty.
        /// </summary>
        [NonSerialized]
        public bool ResolveH = true;
        [NonSerialized]
        public bool SpritesLoadedFromResources = true;
        /// <summary>
        /// When false, the cards-under badge stays hidden whatever the count is.
        /// </summary>
        [NonSerialized]
        public bool AllowShowCardsUnder = true;

        /// <summary>
        /// Returns true for cards whose HP violator sprite has an enabled collider, which lets
        /// them toggle between current and max hp.
        /// </summary>
        public bool AllowToggleHPDisplay
        {
            get
            {
                return this.HPViolatorSprite != null 
                    && this.HPViolatorSprite.GetComponent<Collider>() != null 
                    && this.HPViolatorSprite.GetComponent<Collider>().enabled;
            }
            set
            {
                // The collider and the UIButton on the violator sprite are switched together;
                // nothing happens when there is no collider.
                if (this.HPViolatorSprite != null && this.HPViolatorSprite.GetComponent<Collider>() != null)
                {
                    this.HPViolatorSprite.GetComponent<Collider>().enabled = value;
                    this.HPViolatorSprite.GetComponent<UIButton>().enabled = value;
                }
            }
        }

        public Card Card
        {
            get
            {
                return _card;
            }
            set
            {
                _card = value;
            }
        }

        /// <summary>
        /// Exposes the label's number as an int so SetHP can tween it with HOTween. Text that
        /// doesn't parse reads as 0.
        /// </summary>
        public int DisplayedHP
        {
            get
            {
                int hp;
                int.TryParse(HPLabel.text, out hp);
                return hp;
            }
            set
            {
                // Each step of the animated HP tween arrives here and is written to the label as
                // text.
                HPLabel.text = value.ToString();
            }
        }


        #region Unity Messages

        // Use this for initialization
        void Start()
        {
            // We're dynamically destroying and creating CardViews, so we need a reference to our
            // own UIDepthManagedDragDropItem in order to enable/disable it as necessary.
            this.dragDropItem = GetComponent<UIDepthManagedDragDropItem>();

            // Make sure our highlight sprite is disabled initially.
            if (this.highlightTween != null)
            {
                this.highlightTween.enabled = false;
            }
            if (this.highlightSprite != null)
            {
                this.highlightSprite.alpha = 0.0f;
            }

            // Default to no change in HP.
            UpdateHPView(false);
        }

        // Update is called once per frame
        void Update()
        {
            // Every frame, a small card is forced front side up and its HP font shrinks for
            // three-digit values. HP 99 uses size 24, and HP 100 uses size 17.
            if (this.CardType == UICardViewFactory.CardType.SmallCard)
            {
                if (this.CardFrontSide != null && !this.CardFrontSide.activeSelf)
                {
                    this.CardFrontSide.SetActive(true);
                }

                int hp;
                if (HPLabel != null && int.TryParse(HPLabel.text, out hp))
                {
                    HPLabel.fontSize = (hp >= 100 ? 17 : 24);
                }
            }
        }

        #endregion // Unity Messages

        /// <summary>
        /// A side that isn't assigned is skipped, so a view with only one side just toggles that
        /// side.
        /// </summary>
        public void ShowFrontSide(bool showFront)
        {
            if (this.CardFrontSide != null)
            {
                this.CardFrontSide.SetActive(showFront);
            }
            if (this.CardBackSide != null)
            {
                this.CardBackSide.SetActive(!showFront);
            }
        }

        /// <summary>
        /// True when the game's active turn taker is this card's owner.
        /// </summary>
        public bool IsItMyTurn()
        {
            TurnTaker activeTurnTaker = UIGameView.Instance.GameController.ActiveTurnTaker;
            return activeTurnTaker == this.Card.Owner;
        }

        public void SetHighlighted(bool highlighted)
        {
            if (this.highlightSprite != null)
            {
                if (!highlighted)
                {
                    // Force the sprite back to fully transparent.
                    this.highlightTween.PlayForward();
                    // Playing forward and then resetting leaves the tween at its start. Disabling
                    // it stops it from driving alpha, so the alpha set just below stays at 0.
                    this.highlightTween.ResetToBeginning();
                    this.highlightTween.enabled = false;
                    this.highlightSprite.alpha = 0.0f;
                }
                else
                {
                    // Enabling the tween lets it drive the highlight alpha again.
                    this.highlightTween.enabled = true;
                }
            }
        }

        public void SetHighlightApproved(bool approved)
        {
            if (highlightSprite != null)
            {
                // An approved highlight is tinted green; otherwise it goes back to white.
                highlightSprite.color = approved ? Color.green : Color.white;
            }
        }

        public void SetDimmed(bool dimmed)
        {
            if (this.dimSprite != null && this.dimTween != null)
            {
                // The tween is enabled before either direction plays so that a stopped tween
                // restarts. Dimming plays forward and undimming plays in reverse, each from the
                // tween's current point.
                this.dimTween.enabled = true;
                if (dimmed)
                {
                    this.dimTween.PlayForward();
                }
                else
                {
                    this.dimTween.PlayReverse();
                }
            }
        }

        #region Update Display

        /// <summary>
        /// Causes the CardView to refresh its display. This may involve destroying and swapping
        /// out the UICardView for a different card view prefab.
        /// </summary>
        /// <returns>The UICardView or the new UICardView if a prefab swap was necessary.</returns>
        public UICardView RefreshDisplay(bool animated)
        {
            UICardView newCardView = UICardViewFactory.ReplaceCardViewPrefabIfNecessary(this);

            // Since ReplaceCardViewPrefabIfNecessary() destroys and recreates the CardView, we need
            // to be sure we only set properties on a CardView that survives.
            if (newCardView == this)
            {
                this.UpdateHPView(animated);
                this.UpdateCardsUnderAndRepositionContainer();

                if (CardIconArea != null)
                {
                    CardIconArea.UpdateIcons(Card);
                }
            }

            return newCardView;
        }

        /// <summary>
        /// When overrideFlipped is true the card is shown as if flipped, when false as unflipped,
        /// and when null by its own IsFlipped state.
        /// </summary>
        public void UpdateHPView(bool animated, bool? overrideFlipped = null)
        {
            // With no card or no label nothing changes, the slider and violator sprite included.
            if (this.Card != null && this.HPLabel != null)
            {
                bool usedFlippedHitPoints = false;

                // Check if the card is flipped and if we need to grab flipped HP from the card definition.
                if(overrideFlipped == true && this.Card.IsFlipped == false)
                {
                    if(Card.Definition.FlippedHitPoints != null)
                    {
                        int? effectiveMaxHp = Card.Definition.FlippedHitPoints;
                        SetHP(effectiveMaxHp, effectiveMaxHp, animated);
                        usedFlippedHitPoints = true;
                    }
                }

                if (!usedFlippedHitPoints)
                {
                    // && binds tighter than ||, so this reduces to "counts as flipped and is
                    // either a hero or has FlippedShowHitPoints off". A flipped villain card that
                    // shows hit points keeps its HP widget.
                    bool showIncap = Card.IsHero && ShouldConsiderCardFlipped(overrideFlipped) || (ShouldConsiderCardFlipped(overrideFlipped) && !Card.Definition.FlippedShowHitPoints);
                    // Hide whole HP widget
                    if(showIncap)
                    {
                        HPLabel.gameObject.SetActive(false);
                    }
                    else
                    {
                        HPLabel.gameObject.SetActive(true);
                        // Current and maximum come from the card itself. A card at 15 of 20 shows
                        // 15 with the slider at 0.75.
                        SetHP(this.Card.HitPoints, this.Card.MaximumHitPoints, animated);
                    }
                }


                // This runs after the numeric update, so HitPointsText replaces the number that
                // was just set.
                if (!ResolveH)
                {
                    if (!string.IsNullOrEmpty(Card.Definition.HitPointsText))
                    {
                        HPLabel.text = Card.Definition.HitPointsText;
                    }
                }
            }
        }

        private bool ShouldConsiderCardFlipped(bool? overrideFlipped = null)
        {
            // ?? falls back to the card's own flipped state only when no override is given.
            return overrideFlipped ?? this.Card.IsFlipped;
        }

        /// <summary>
        /// If either value is null the label is cleared and the slider left alone. The violator
        /// sprite's visibility is reset from Card.IsTarget in every case.
        /// </summary>
        public void SetHP(int? hp, int? maxHP, bool animated)
        {
            if (hp != null && maxHP != null)
            {
                if (HPSlider != null)
                {
                    // Lerp to new HP.
                    float initialValue = HPSlider.value;
                    // Negative HP is clamped to 0 before the division. HP 15 of max 20 gives 0.75,
                    // and HP -3 gives 0.
                    float finalValue = (float)Mathf.Max(hp.Value, 0) / (float)maxHP.Value;
                    // Rotated views keep the slider full while the label still shows the real HP.
                    if (KeepHPSliderAtMax)
                    {
                        finalValue = 1.0f;
                    }
                    if (animated)
                    {
                        TweenParms tweenParms = new TweenParms();
                        tweenParms.Prop("value", finalValue);
                        tweenParms.Ease(EaseType.EaseInOutQuad);
                        float hpDifference = Math.Abs(initialValue - finalValue);
                        // Duration scales with the distance the slider moves, so every change runs
                        // at the same speed. Going from 1.0 to 0.75 takes 0.25 divided by
                        // ChangeHPAnimationFractionPerSecond seconds.
                        float time = hpDifference / GameConstants.ChangeHPAnimationFractionPerSecond;
                        HOTween.To(HPSlider, time, tweenParms);
                    }
                    else
                    {
                        HPSlider.value = finalValue;
                    }
                }

                if (HPLabel != null)
                {
                    // Lerp to new HP.
                    if (animated)
                    {
                        TweenParms tweenParms = new TweenParms();
                        // The tween targets this view's DisplayedHP property rather than the
                        // label, so every step goes through the int setter into the text.
                        tweenParms.Prop("DisplayedHP", hp.Value);
                        tweenParms.PixelPerfect();
                        tweenParms.Ease(EaseType.Linear);
                        int hpDifference = Math.Abs(this.DisplayedHP - hp.Value);
                        // Uses the HP change as a fraction of max, capped at 1, so the label keeps
                        // the slider's pace. A change of 5 HP at max 20 gives 0.25. A change of 30
                        // at max 20 is capped to 1.
                        float hpFractionDifference = Mathf.Min(1.0f, hpDifference / (float)maxHP.Value);
                        float time = hpFractionDifference / GameConstants.ChangeHPAnimationFractionPerSecond;
                        HOTween.To(this, time, tweenParms);
                    }
                    else
                    {
                        HPLabel.text = hp.ToString();
                    }
                }
            }
            else if (HPLabel != null)
            {
                // A null hp or maxHP blanks the label text.
                HPLabel.text = null;
            }

            // We want to reset this always.
            if (this.HPViolatorSprite != null)
            {
                // Non-target cards hide the HP badge whatever values were passed in.
                this.HPViolatorSprite.gameObject.SetActive(this.Card.IsTarget);
            }
        }

        /// <summary>
        /// Updates the badge first and then has the owning location re-lay out its container. With
        /// no Location, only the badge changes.
        /// </summary>
        public void UpdateCardsUnderAndRepositionContainer()
        {
            UpdateCardsUnder();
            if (this.Location != null)
            {
                this.Location.RepositionContainer();
            }
        }

        public void UpdateCardsUnder()
        {
            if (CardsUnderWidget != null && CardsUnderLabel != null && this.Card != null)
            {
                // With 3 cards underneath, the badge shows "3". With 0 cards, or when
                // AllowShowCardsUnder is false, the badge is hidden.
                int cardsUnder = Card.UnderLocation.Cards.Count();
                if (cardsUnder > 0 && AllowShowCardsUnder)
                {
                    CardsUnderWidget.gameObject.SetActive(true);
                    CardsUnderLabel.text = cardsUnder.ToString();
                }
                else
                {
                    CardsUnderWidget.gameObject.SetActive(false);
                }
            }
        }

        #endregion // Update Display

        /// <summary>
        /// Flags the parent hierarchy for NGUI, and flags this object's own widget as changed and
        /// dirty if it has one.
        /// </summary>
        public void MarkAsChanged()
        {
            NGUITools.MarkParentAsChanged(this.gameObject);
            UIWidget widget = this.GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.MarkAsChanged();
                widget.SetDirty();
            }
        }

        #region Drag and Drop Callbacks
        /// <summary>
        /// A game-setup drop handler up the hierarchy takes precedence. Only when there is none
        /// does the drop go to the nearest UICardLocationDropHandler; with neither, the drop is
        /// ignored.
        /// </summary>
        public void OnDrop(GameObject gameObject)
        {
            GameSetupDropHandler gameSetupDropHandler = NGUITools.FindInParents<GameSetupDropHandler>(this.gameObject);
            if (gameSetupDropHandler != null)
            {
                gameSetupDropHandler.OnDrop(gameObject);
            }
            else
            {
                UICardLocationDropHandler dropHandler = NGUITools.FindInParents<UICardLocationDropHandler>(this.gameObject);
                if (dropHandler != null)
                {
                    dropHandler.OnDrop(gameObject);
                }
            }
        }

        /// <summary>
        /// Drag-over and drag-out skip the game-setup handler and go only to the nearest location
        /// drop handler.
        /// </summary>
        public void OnDragOver(GameObject gameObject)
        {
            UICardLocationDropHandler dropHandler = NGUITools.FindInParents<UICardLocationDropHandler>(this.gameObject);
            if (dropHandler != null)
            {
                dropHandler.OnDragOver(gameObject);
            }
        }

        public void OnDragOut(GameObject gameObject)
        {
            UICardLocationDropHandler dropHandler = NGUITools.FindInParents<UICardLocationDropHandler>(this.gameObject);
            if (dropHandler != null)
            {
                dropHandler.OnDragOut(gameObject);
            }
        }
        #endregion // Drag and Drop Callbacks

        /// <summary>
        /// Switches the label between current and maximum HP. If the label shows current HP (a null
        /// HP counts as 0), it switches to max; otherwise it switches back to current. With 12 of
        /// 20, the label shows 12, then 20 after one call, then 12 after the next. Text that isn't
        /// a number is left alone.
        /// </summary>
        public void ToggleHPDisplay()
        {
            int hp;
            if(this.HPViolatorSprite != null && this.HPLabel != null && int.TryParse(this.HPLabel.text, out hp))
            {
                if(hp == this.Card.HitPoints.GetValueOrDefault())
                {
                    this.HPLabel.text = this.Card.MaximumHitPoints.ToString();
                }
                else
                {
                    this.HPLabel.text = this.Card.HitPoints.ToString();
                }
            }
        }

        /// <summary>
        /// Cards inside of UICardLocations should not concern themselves with reproducing the
        /// changes that UICardLocation did to the card's transform,
        /// but cards that don't live within UICardLocations (such as gameStateCards)
        /// will need this method to make their positions look proper.
        /// </summary>
        public UIWidgetContainer FindWidgetContainer()
        {
            // Searches this object and then its parents for a UIWidgetContainer, returning null
            // when there is none.
            return this.gameObject.GetComponentInParent<UIWidgetContainer>();
        }

        public void ApplyRotation()
        {
            // Turns the whole card a quarter turn about Z; the counter-rotation below keeps the HP
            // text upright.
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
            if (HPLabel != null)
            {
                // NOTE: This version of NGUI seems to have a condition that to transform something it must stay the same
                // size or be smaller so we are now rotating the thing we want rotated and rotating things that shouldn't be
                // large to cancel out.
                HPLabel.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                // Set only when the view has an HPLabel. From then on, SetHP pins the slider full.
                this.KeepHPSliderAtMax = true;
            }
        }

        public void ShowExtraCopy()
        {
            if (MultipleCopyLabel != null)
            {
                // The first call shows 2, meaning the displayed copy plus one extra. Nothing is
                // counted when the label is missing.
                _extraCopyCount++;

                MultipleCopyLabel.text = (_extraCopyCount + 1).ToString();
                MultipleCopyLabel.gameObject.SetActive(true);
            }
        }

        public void HideExtraCopies()
        {
            if (MultipleCopyLabel != null)
            {
                MultipleCopyLabel.gameObject.SetActive(false);
                // The count is reset only when the label exists, which matches ShowExtraCopy
                // counting only in that case.
                _extraCopyCount = 0;
            }
        }
    }
}
