using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Holoville.HOTween;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public partial class UIGameAction : MonoBehaviour
	{
        /// <summary>
        /// Optional; with no clip assigned, PlaySoundEffect does nothing.
        /// </summary>
        public AudioClip SoundEffect = null;

		/// <summary>
		/// Set per use by UIGameActionFactory.GetAction; kept out of Unity serialization because it
		/// is a runtime engine object.
		/// </summary>
		[NonSerialized]
		public GameAction gameAction;
	
		/// <summary>
		/// The four hooks default to a one-frame no-op, so subclasses override only the stages they
		/// present.
		/// </summary>
		public virtual IEnumerator WillPerformAction()
		{
			yield return null;
		}
		
		public virtual IEnumerator DidPerformAction()
		{
			yield return null;
		}
		
		public virtual IEnumerator WillApplyActionChanges()
		{
			yield return null;
		}
		
		public virtual IEnumerator DidApplyActionChanges()
		{
			yield return null;
		}

        /// <summary>
        /// Needs both a clip and an AudioSource on this object; either missing means silence, not
        /// an error.
        /// </summary>
        public void PlaySoundEffect()
        {
            if (SoundEffect != null)
            {
                AudioSource audioSource = GetComponent<AudioSource>();
                if (audioSource != null)
                {
                    audioSource.PlayOneShot(SoundEffect);
                }
            }
        }

        /// <summary>
        /// Raises a full-size card from below the screen, flips it face up unless it belongs to a
        /// hidden opponent hand, holds it, waits for any foreground element to clear, then fades
        /// and destroys it.
        /// </summary>
        protected IEnumerator PerformDrawCardAnimation(Card cardToShow)
        {
            PlaySoundEffect();

            // Create a card view for this card and scale/position it
            GameObject fullCardParent = UIGameView.Instance.TemporaryFullCardPanel.gameObject;
            GameObject fullCardObject = UICardViewFactory.CreateCard(cardToShow, UICardViewFactory.CardType.FullCard, fullCardParent, true, true, true, false);

            // Move the card so that it is draggable
            UIDepthManagedDragDropContainer container = fullCardParent.GetComponent<UIDepthManagedDragDropContainer>();
            // Puts the card on top of the depth-managed container so it draws above other cards.
            container.AddDepthManagedItemToTop(fullCardObject);

            UICardView bigCard = fullCardObject.GetComponent<UICardView>();
            // Starts back-side up; the front is revealed mid-flip.
            bigCard.ShowFrontSide(false);
            if (MultiplayerManager.IsClosedHandView(bigCard.Card))
            {
                // Flip the "card back" horizontally. This makes it face the opposite way, which makes it face towards the opponent in a multiplayer match. 
                // Normally you would directly set the scale to Vector(-1,1,1) but this was causing an assertion error when this tween tried to animate the scale
                bigCard.FullCardDeckBackTexture.flip = UIBasicSprite.Flip.Horizontally;
            }

            // Scaling must happen first, because the off-screen start below uses the scaled
            // height.
            PositionCardView(bigCard);

            // Show the card start below the bottom screen edge and rotated
            float adjustment = UIRoot.GetPixelSizeAdjustment(bigCard.resizeWidget.gameObject);
            float actualHeight = bigCard.resizeWidget.height * bigCard.transform.localScale.y;
            float screenHeight = Screen.height * adjustment;
            Vector3 targetLocation = bigCard.transform.localPosition;

            // Start the position just below the bottom of the screen, not counting any HUD/element space at the bottom
            Vector3 startLocation = bigCard.transform.localPosition;
            // Anchors update only on enable, so they do not pull the card back while its position
            // is tweened.
            bigCard.resizeWidget.updateAnchors = UIRect.AnchorUpdate.OnEnable;
            float bottomEdge = -screenHeight / 2.0f;
            // Places the card's top edge 1% of screen height below the bottom edge, e.g. screen
            // 1000 and card 750: -500 - 10 - 375 = -885.
            startLocation.y = bottomEdge - (screenHeight * 0.01f) - (actualHeight / 2.0f);
            startLocation.z = -100;
            targetLocation.z = startLocation.z;

            bigCard.transform.localPosition = startLocation;
            // Rotated 180° about Y so the back faces the viewer; turning to 90° and then 0° shows
            // the edge and then the front.
            bigCard.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);

            Tweener tweener = HOTween.To(bigCard.transform, GameConstants.CardDrawFullCardAppearDuration, new TweenParms().Prop("localPosition", targetLocation).Ease(EaseType.EaseOutCubic));
            if (!MultiplayerManager.IsClosedHandView(bigCard.Card))
            {
                float rotateDelay = GameConstants.CardDrawFullCardAppearDuration * 0.33f;
                float rotateHalfDuration = GameConstants.CardDrawFullCardAppearDuration * 0.8f;
                // Rotates to edge-on starting a third into the rise; the front is swapped in only
                // once the card is edge-on, so the swap cannot be seen.
                yield return StartCoroutine(HOTween.To(bigCard.transform, rotateHalfDuration, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(90, Vector3.up)).Ease(EaseType.EaseInCubic).Delay(rotateDelay)).WaitForCompletion());
                // The frame waits on both sides of the swap let the side change render before the
                // second half of the rotation starts.
                yield return new WaitForEndOfFrame();
                bigCard.ShowFrontSide(true);
                yield return new WaitForEndOfFrame();
                yield return StartCoroutine(HOTween.To(bigCard.transform, rotateHalfDuration, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(0, Vector3.up)).Ease(EaseType.EaseOutCubic)).WaitForCompletion());

                // Show the card for just a bit longer
                ShowForDuration showForDuration = bigCard.resizeWidget.GetComponent<ShowForDuration>();
                yield return StartCoroutine(showForDuration.Show(GameConstants.CardDrawFullCardShowDuration));
            }
            else
            {
                // If this is a multiplayer match, this is the opponent's card, and we don't want to show it. Just sit for the normal tween duration
                yield return StartCoroutine(tweener.WaitForCompletion());
            }

            // Holds the card until the view reports no foreground element for this action.
            while (UIGameView.Instance.IsForegroundElementPresent(this))
            {
                yield return null;
            }

            // Fade out
            yield return StartCoroutine(HOTween.To(bigCard.resizeWidget, GameConstants.CardDrawFullCardDisappearDuration, new TweenParms().Prop("alpha", 0.0f).Ease(EaseType.EaseInOutCubic)).WaitForCompletion());

            // Destroy the card
            UICardViewFactory.DestroyCardView(bigCard);
        }

        protected IEnumerator PerformFlipAnimation(Card card, TurnTaker turnTaker)
        {
            yield return StartCoroutine(PerformFlipAnimation(new Card[] { card }, turnTaker));
        }

        /// <summary>
        /// Scales to 75% of screen height, e.g. card 500 high with adjustment 1 on a 1000-high
        /// screen gives scale 1.5.
        /// </summary>
        private void PositionCardView(UICardView view)
        {
            // Scale the card so that it fills three quarters of the screen height
            UIWidget widget = view.resizeWidget;
            float cardHeight = widget.height / UIRoot.GetPixelSizeAdjustment(view.gameObject);
            float targetHeight = Screen.height * 0.75f;
            float scale = targetHeight / cardHeight;
            view.transform.localScale = new Vector3(scale, scale, 1.0f);
        }
    }
}
