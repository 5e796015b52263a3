/*
 * Builds a full-size UICardView for one Card under CardContainer, scales it to the screen and
 * keeps the buttons around it in step. Show is the one place that swaps the displayed card. Both
 * ShowFullCard overloads set the context fields before calling it, and NextCard, PreviousCard and
 * NextVariant call back into it. UpdateButtons reads those same fields to choose which controls
 * appear. The BlockingButton's active state serves as the panel's open flag, which Update and Show
 * both read. HideFullCard undoes Show, and PrimaryAction passes the choice on to the
 * UIDecisionAnswer of the small card view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Holoville.HOTween;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Shows one card full size over the screen. From there the player can step through the
    /// cards around it, turn it over, look at its variants, or give the answer the card stands
    /// for in a pending decision. Clicking beside the card, or the back button, closes it. In a
    /// game the panel holds up the game's animations while it is open.
    /// </summary>
    public class UIFullCardPanel : MonoBehaviour
    {
        /// <summary>
        /// Awake sets this and OnDestroy clears it only while it still points at this panel, so
        /// destroying an older panel leaves a newer one reachable.
        /// </summary>
        public static UIFullCardPanel Instance { get; private set; }

        /// <summary>
        /// Covers the screen behind the card; clicking it closes the card.
        /// </summary>
        public UIButton BlockingButton;
        public UIButton PrimaryActionButton;
        public UIButton NextCardButton;
        public UIButton PreviousCardButton;
        public UIButton FlipCardButton;
        public UIButton VariantsButton;

        /// <summary>
        /// Parent of the full card view; its top edge places the card in CreateFullCardView.
        /// </summary>
        public UIWidget CardContainer;
        public UIComplexityDifficulty ComplexityDifficulty;
        public UILabel SpecialStringsLabel;

        /// <summary>
        /// The card is scaled to this share of the screen's height.
        /// </summary>
        private const float FullCardScale = 0.8f;

        /// <summary>
        /// The small card the panel was opened from. It supplies ResolveH, the primary answer, the
        /// variants and the position in _context. It may be null, and every use checks for that.
        /// </summary>
        [System.NonSerialized]
        private UICardView _smallCardView;

        /// <summary>
        /// The views NextCard and PreviousCard step through; null entries are dropped when it is
        /// set.
        /// </summary>
        [System.NonSerialized]
        private List<UICardView> _context = new List<UICardView>();

        /// <summary>
        /// Passed to the card factory; it also lets non-character cards be flipped to their back.
        /// </summary>
        [System.NonSerialized]
        private bool _showBackSide;

        [System.NonSerialized]
        private bool _showComplexityDifficulty;

        [System.NonSerialized]
        private bool _showVariantCards;

        [System.NonSerialized]
        private bool _showSpecialStrings;

        /// <summary>
        /// The card on display. It differs from _smallCardView.Card while stepping through
        /// variants, and that difference turns the primary action off.
        /// </summary>
        [System.NonSerialized]
        private Card _card;

        /// <summary>
        /// Side override for character cards: null shows the side the game has. AnimateFlip sets it
        /// and Show resets it.
        /// </summary>
        [System.NonSerialized]
        private bool? _overrideFlipped;

        /// <summary>
        /// For non-character cards, whether the deck back is showing; such a view is flipped in
        /// place, not rebuilt.
        /// </summary>
        [System.NonSerialized]
        private bool _showingBack;

        [System.NonSerialized]
        private UICardView _fullCardView;

        /// <summary>
        /// Kept so that Update can hide the button once the decision completes elsewhere, and
        /// PrimaryAction can use it.
        /// </summary>
        [System.NonSerialized]
        private UIDecisionAnswer _primaryAnswer;

        /// <summary>
        /// True while AnimateFlip runs. It blocks a second flip, and when Show or HideFullCard
        /// clears it, a running flip stops after its first half.
        /// </summary>
        [System.NonSerialized]
        private bool _isFlipping;

        void Awake()
        {
            Instance = this;
            EventDelegate.Add(BlockingButton.onClick, new EventDelegate.Callback(Hide));
            EventDelegate.Add(PrimaryActionButton.onClick, new EventDelegate.Callback(PrimaryAction));
            EventDelegate.Add(NextCardButton.onClick, new EventDelegate.Callback(NextCard));
            EventDelegate.Add(PreviousCardButton.onClick, new EventDelegate.Callback(PreviousCard));
            EventDelegate.Add(FlipCardButton.onClick, new EventDelegate.Callback(FlipCard));
            EventDelegate.Add(VariantsButton.onClick, new EventDelegate.Callback(NextVariant));
            // Everything starts hidden, so an inactive BlockingButton means the panel is closed.
            SetButtonsActive(false);
        }

        void OnDestroy()
        {
            // Repeated here in case the panel is destroyed while open.
            MenuController.UnregisterForBackButton(this);
            if (Instance == this)
            {
                Instance = null;
            }
        }

        void Update()
        {
            if (BlockingButton.gameObject.activeSelf)
            {
                if (MenuController.ShouldGoBack(this))
                {
                    HideFullCard(true);
                }
                else if (PrimaryActionButton.gameObject.activeSelf && !CanUsePrimaryAction(_primaryAnswer))
                {
                    // The decision was answered elsewhere, for example by another player.
                    PrimaryActionButton.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the card of a small card view. The context views are the cards that Next and
        /// Previous step through, in order.
        /// </summary>
        public void ShowFullCard(UICardView cardView, IEnumerable<UICardView> context, bool showBackSide, bool showComplexityDifficulty, bool showVariantCards, bool showSpecialStrings)
        {
            _smallCardView = cardView;
            // Copied into a list, so later changes to the caller's sequence don't shift the Next
            // and Previous positions.
            _context = context != null ? context.Where(v => v != null).ToList() : new List<UICardView>();
            _showBackSide = showBackSide;
            _showComplexityDifficulty = showComplexityDifficulty;
            _showVariantCards = showVariantCards;
            _showSpecialStrings = showSpecialStrings;
            // Show and UpdateButtons read the fields set above, so they must be set first.
            Show(cardView.Card);
        }

        /// <summary>
        /// Shows a card on its own, such as one named in the effects list.
        /// </summary>
        public void ShowFullCard(UICardView cardView, Card card)
        {
            _smallCardView = cardView;
            _context = new List<UICardView>();
            // With no context, flags or variants, the only controls that can appear are the flip
            // button for a character card and the primary action.
            _showBackSide = false;
            _showComplexityDifficulty = false;
            _showVariantCards = false;
            _showSpecialStrings = false;
            Show(card);
        }

        public void HideFullCard(bool animated)
        {
            // Makes BlockingButton inactive, which Update and Show read as the panel being closed.
            SetButtonsActive(false);
            _primaryAnswer = null;
            // A flip still turning sees this and stops after its first half.
            _isFlipping = false;
            if (_fullCardView != null)
            {
                // A coroutine can't start on an inactive object, so in that case the view is
                // destroyed at once.
                if (animated && gameObject.activeInHierarchy)
                {
                    StartCoroutine(FadeOutAndDestroy(_fullCardView));
                }
                else
                {
                    UICardViewFactory.DestroyCardView(_fullCardView);
                }
                // Cleared while the fade still runs, so a following Show builds a new view instead
                // of destroying the fading one.
                _fullCardView = null;
            }
            if (UIGameView.Instance != null)
            {
                UIGameView.Instance.RemoveVisibleForegroundElement(this);
            }
            MenuController.UnregisterForBackButton(this);
        }

        public void Hide()
        {
            HideFullCard(true);
        }

        public void PrimaryAction()
        {
            // Taken before HideFullCard, which sets _primaryAnswer to null.
            UIDecisionAnswer answer = _primaryAnswer;
            HideFullCard(true);
            // Checked after hiding, so the panel closes whether or not the decision is still open.
            if (CanUsePrimaryAction(answer))
            {
                // A card picked for a later confirmation is selected as a click on it would;
                // any other answer is given at once.
                if (answer.AllowSelect)
                {
                    answer.OnClick();
                }
                else
                {
                    answer.Choose(DecisionAnswerInteraction.Clicked);
                }
            }
        }

        public void NextCard()
        {
            // ShowContextCard ignores an index outside the context.
            ShowContextCard(ContextIndex() + 1);
        }

        public void PreviousCard()
        {
            ShowContextCard(ContextIndex() - 1);
        }

        public void FlipCard()
        {
            // Ignored while a flip runs, so repeated clicks don't stack rotations.
            if (_fullCardView != null && !_isFlipping)
            {
                StartCoroutine(AnimateFlip());
            }
        }

        /// <summary>
        /// Steps through the deck's variants that may be looked at, wrapping at the end.
        /// </summary>
        public void NextVariant()
        {
            List<Card> variants = AvailableVariants();
            int? index = variants.IndexOf(_card);
            // With one variant or none there is nothing to step to.
            if (variants.Count > 1)
            {
                // With three variants and _card at index 2, (2 + 1) % 3 shows index 0. If _card is
                // not in the list, IndexOf gives -1 and the first variant is shown.
                Show(variants[((index ?? -1) + 1) % variants.Count]);
            }
        }

        private void Show(Card card)
        {
            // The old view is destroyed without a fade, so stepping between cards swaps at once.
            if (_fullCardView != null)
            {
                UICardViewFactory.DestroyCardView(_fullCardView);
            }
            _card = card;
            // A new card starts on the side the game gives it, front facing.
            _overrideFlipped = null;
            _showingBack = false;
            _isFlipping = false;
            _fullCardView = CreateFullCardView();
            _fullCardView.resizeWidget.alpha = 0f;
            TweenAlpha.Begin(_fullCardView.resizeWidget.gameObject, GameConstants.ShowFullCardAppearDuration, 1f);

            // Registers only when the panel was closed, so stepping between cards does not
            // register again.
            if (!BlockingButton.gameObject.activeSelf)
            {
                MenuController.RegisterForBackButton(this);
            }
            if (UIGameView.Instance != null)
            {
                UIGameView.Instance.AddVisibleForegroundElement(this);
            }
            // Marks the panel open, after the check above and before UpdateButtons.
            BlockingButton.gameObject.SetActive(true);
            UpdateButtons();
        }

        private UICardView CreateFullCardView()
        {
            // Without a small card view, ResolveH is true.
            bool resolveH = _smallCardView != null ? _smallCardView.ResolveH : true;
            GameObject cardObject = UICardViewFactory.CreateCard(_card, UICardViewFactory.CardType.FullCard, CardContainer.gameObject, resolveH, true, _showBackSide, false, true, _overrideFlipped);
            UICardView view = cardObject.GetComponent<UICardView>();

            UIWidget resizeWidget = view.resizeWidget;
            resizeWidget.topAnchor.target = CardContainer.transform;
            resizeWidget.topAnchor.relative = 1f;
            // Only the top edge is tied to the container; the other anchors are cleared, so the
            // card keeps its own size.
            resizeWidget.leftAnchor = new UIRect.AnchorPoint();
            resizeWidget.rightAnchor = new UIRect.AnchorPoint(1f);
            resizeWidget.bottomAnchor = new UIRect.AnchorPoint();
            resizeWidget.ResetAndUpdateAnchors();
            // Dividing by the root's pixel size adjustment gives the height in screen pixels,
            // whatever scaling UIRoot applies.
            float height = resizeWidget.height / UIRoot.GetPixelSizeAdjustment(cardObject);
            // On a 1080-pixel-high screen, a card 540 pixels high gets a scale of 1080 × 0.8 / 540
            // = 1.6.
            float scale = Screen.height * FullCardScale / height;
            view.transform.localScale = new Vector3(scale, scale, 1f);
            return view;
        }

        private void UpdateButtons()
        {
            UIGameView gameView = UIGameView.Instance;
            // Restriction hides navigation, flip and variants, but the primary action can still
            // show.
            bool restricted = gameView != null && gameView.ShouldRestrictFullCardPanel();
            // For a card in a hand the local player may not see, there is no flip and no special
            // strings.
            bool closedHand = MultiplayerManager.IsClosedHandView(_card);
            int index = ContextIndex();

            // With five context cards and the current one at index 4, Next is hidden. At index 0
            // Previous is hidden, and at -1 both are.
            NextCardButton.gameObject.SetActive(!restricted && index >= 0 && index < _context.Count - 1);
            PreviousCardButton.gameObject.SetActive(!restricted && index > 0);
            FlipCardButton.gameObject.SetActive(!restricted && !closedHand && (_card.IsCharacter || _showBackSide));
            VariantsButton.gameObject.SetActive(!restricted && _showVariantCards && AvailableVariants().Count > 1);

            // An answer exists only while the shown card is the small card's own card; a variant
            // on display has none.
            _primaryAnswer = _smallCardView != null && _smallCardView.Card == _card ? _smallCardView.GetComponent<UIDecisionAnswer>() : null;
            bool showPrimary = CanUsePrimaryAction(_primaryAnswer);
            PrimaryActionButton.gameObject.SetActive(showPrimary);
            if (showPrimary)
            {
                PrimaryActionButton.GetComponentInChildren<UILabel>().text = _primaryAnswer.DecisionPresentation.FullCardPrimaryAction;
            }

            // Show leaves the rating's active state alone when the card has none, so it is hidden
            // first.
            ComplexityDifficulty.gameObject.SetActive(false);
            if (_showComplexityDifficulty)
            {
                ComplexityDifficulty.Show(_card);
            }

            string specialStrings = null;
            // Special strings come from the game controller, so outside a game none are shown.
            if (_showSpecialStrings && gameView != null && !closedHand)
            {
                specialStrings = string.Join("\n", gameView.GameController.GetSpecialStringsForCard(_card).Select(ss => ss.GeneratedString()).ToArray());
            }
            // An empty or null result hides the label instead of leaving it blank.
            SpecialStringsLabel.gameObject.SetActive(!string.IsNullOrEmpty(specialStrings));
            SpecialStringsLabel.text = specialStrings;
        }

        private bool CanUsePrimaryAction(UIDecisionAnswer answer)
        {
            // Usable only while the decision is open and the answer takes some way of choosing it.
            return answer != null && answer.DecisionPresentation != null && !answer.DecisionPresentation.Decision.Completed
                && (answer.AllowClick || answer.AllowSelect || answer.AllowDragDrop);
        }

        private int ContextIndex()
        {
            // -1 when there is no small card view or it is not in the context.
            return _smallCardView != null ? _context.IndexOf(_smallCardView) : -1;
        }

        private void ShowContextCard(int index)
        {
            // An index out of range is ignored, so stepping past either end does nothing.
            if (index >= 0 && index < _context.Count && _context[index] != null)
            {
                _smallCardView = _context[index];
                Show(_smallCardView.Card);
            }
        }

        /// <summary>
        /// The variants of a setup card, leaving out promos not yet unlocked.
        /// </summary>
        private List<Card> AvailableVariants()
        {
            // Only setup cards carry variants; for any other card the list is empty and the
            // variants button stays hidden.
            GameSetupCardView setupCardView = _smallCardView != null ? _smallCardView.GetComponent<GameSetupCardView>() : null;
            if (setupCardView == null || setupCardView.Variants == null)
            {
                return new List<Card>();
            }
            // In a fixed scenario every variant may be looked at. Otherwise a promo must be earned
            // or entered by code.
            return setupCardView.Variants.Where(c => !c.IsPromoCard || MultiplayerManager.IsFixedScenario || PromoHelper.IsPromoUnlocked(c.Definition.PromoIdentifier, true)).ToList();
        }

        /// <summary>
        /// Turns the card edge-on, swaps the side shown, and turns it back. A character card shows
        /// its other side; any other card shows its deck back.
        /// </summary>
        private IEnumerator AnimateFlip()
        {
            _isFlipping = true;
            // Each half takes half of FlipDuration: a quarter turn to edge-on, then back.
            float halfDuration = GameConstants.FlipDuration / 2f;
            // Captured so that a Show during the first half, which replaces _fullCardView, can be
            // noticed.
            UICardView view = _fullCardView;
            yield return StartCoroutine(HOTween.To(view.transform, halfDuration, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(90, Vector3.up)).Ease(EaseType.EaseInCubic)).WaitForCompletion());
            // If the panel was hidden or another card was shown meanwhile, this view is already
            // fading or destroyed, so the flip ends here.
            if (!_isFlipping || view != _fullCardView)
            {
                yield break;
            }

            if (_card.IsCharacter)
            {
                // The first flip inverts the side the game has, and later flips invert the
                // override: IsFlipped false gives true, then false.
                _overrideFlipped = !(_overrideFlipped ?? _card.IsFlipped);
                // A character's other side needs a new view. It starts edge-on so the second half
                // turns it into sight.
                UICardViewFactory.DestroyCardView(view);
                view = CreateFullCardView();
                _fullCardView = view;
                view.transform.localRotation = Quaternion.AngleAxis(90, Vector3.up);
            }
            else
            {
                _showingBack = !_showingBack;
                // Other cards keep their view and only switch which side is drawn.
                view.ShowFrontSide(!_showingBack);
            }

            yield return StartCoroutine(HOTween.To(view.transform, halfDuration, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(0, Vector3.up)).Ease(EaseType.EaseOutCubic)).WaitForCompletion());
            _isFlipping = false;
        }

        private IEnumerator FadeOutAndDestroy(UICardView view)
        {
            // The view is no longer _fullCardView by now, so a later Show can't destroy it twice.
            yield return StartCoroutine(HOTween.To(view.resizeWidget, GameConstants.ShowFullCardAppearDuration, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInOutCubic)).WaitForCompletion());
            UICardViewFactory.DestroyCardView(view);
        }

        private void SetButtonsActive(bool active)
        {
            // Every caller passes false; Show turns controls back on one by one through
            // UpdateButtons.
            foreach (UIButton button in new UIButton[] { BlockingButton, PrimaryActionButton, NextCardButton, PreviousCardButton, FlipCardButton, VariantsButton })
            {
                button.gameObject.SetActive(active);
            }
            ComplexityDifficulty.gameObject.SetActive(active);
            SpecialStringsLabel.gameObject.SetActive(active);
        }
    }
}
