using UnityEngine;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Sentinels.View
{
	public class UIShowFullCard : MonoBehaviour
	{
		public UICardView cardView;
		public IEnumerable<UICardView> ContextCardViews = null;
		public bool ShowBackSide;
		public bool ShowComplexityDifficulty;
		public bool ShowVariantCards;
		public bool ShowSpecialStrings;
        private float? _lastClickTime = null;
        private bool _shouldCancelSingleClick = false;

        /// <summary>
        /// Stops any pending "SingleClick" coroutine on this object so a double click does not also
        /// fire its single click.
        /// </summary>
        private void CancelSingleClick()
        {
            // This dirty dirty hack is necessary because single click is asynchronous, but double click is events.
            // So, the event comes through first, then the single click follows because unity doesn't know you double
            // clicked, it just thought, 'oh, it's a click that happens to have a double tap'... so it thinks you've
            // single clicked AND double clicked. We need to check if we've double clicked and cancel this inital
            // single click BEFORE it has finished waiting.
            foreach (var u in GetComponents<MonoBehaviour>())
            {
                var type = u.GetType();
                // Only components that define OnClick are asked to stop the coroutine.
                if (type.GetMethod("OnClick") != null)
                {
                    u.StopCoroutine("SingleClick");
                }
            }
            _shouldCancelSingleClick = false;
        }

        private void OnDoubleClick()
        {
            // Try and avoid doing anything if we shouldn't be doing things.
            if (!enabled) return;

            // Touch ID -1 is the left mouse button; on touch input a double tap opens the full
            // card.
            if (UICamera.currentTouchID == -1 || UICamera.currentScheme == UICamera.ControlScheme.Touch)
            {
                _shouldCancelSingleClick = true;
                ShowFullCard();
            }
        }

        private void OnClick()
        {
            // Try and avoid doing anything if we shouldn't be doing things.
            if (!enabled) return;

            // Touch ID -2 is the right mouse button, which opens the full card with a single
            // click.
            if (UICamera.currentTouchID == -2)
            {
                ShowFullCard();
            }
        }

        private void LateUpdate()
        {
            // Cancelling in LateUpdate runs after this frame's click handlers have started their
            // coroutines.
            if (_shouldCancelSingleClick)
            {
                CancelSingleClick();
            }
        }

		public void ShowFullCard()
		{
            if (UIFullCardPanel.Instance != null) // For some reason, tutorial has this issue.
            {
                MultiplayerManager.ClearAfk();

				bool permitted = true;
				// Without a game view every card is permitted; the tutorial can forbid specific
				// cards.
				if(UIGameView.Instance != null)
					permitted = UIGameView.Instance.CanShowFullCard(cardView.Card.Identifier);

				if(!permitted)
				{
					Debug.Log("ShowFullCard not permitted by tutorial");
					return;
				}

				// Without given context cards, the card's own location provides the browse order.
				IEnumerable<UICardView> ctx = ContextCardViews;
                if (ctx == null && cardView.Location != null)
                    ctx = cardView.Location.GetOrderedCardViews();

                Analytics.LogShowFullCard(cardView.Card);

                UIFullCardPanel.Instance.ShowFullCard(cardView, ctx, ShowBackSide, ShowComplexityDifficulty, ShowVariantCards, ShowSpecialStrings);
            }
            else
            {
                Debug.LogWarning("Full card panel instance is null", this);
            }
		}
	}
}
