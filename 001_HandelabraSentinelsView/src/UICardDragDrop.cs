/*
 * Gates NGUI drag-and-drop on a card. The sibling UIDragDropItem is enabled on a press only when
 * the card's UIDecisionAnswer allows dragging. It is disabled when an enclosing scroll view starts
 * dragging, so scrolling and card dragging don't start together. For the length of a drag,
 * _dragging makes presses be ignored and the prompt display's colliders are switched off.
 * OnDragEnd turns those colliders back on.
 */
using System;
using UnityEngine;
using Handelabra;
using Holoville.HOTween;

namespace Handelabra.Sentinels.View
{
    [RequireComponent(typeof(UIDragDropItem))]
    [RequireComponent(typeof(UICardView))]
    public class UICardDragDrop : MonoBehaviour
    {
        public const float DraggingScaleFactor = 1.3f;
        public const float DraggingScaleAnimationDuration = 0.1f;


        [NonSerialized]
        private UIPanel panel;
        [NonSerialized]
        private UIDragDropItem dragDropItem;
        [NonSerialized]
        private UICardView cardView;
        [NonSerialized]
        private UIScrollView scrollView;

        [NonSerialized]
        private bool _dragging;

        // Use this for initialization
        void Start()
        {
            panel = GetComponentInChildren<UIPanel>();

            dragDropItem = GetComponent<UIDragDropItem>();
            if (dragDropItem == null)
            {
                Debug.LogError("dragDropItem is null");
            }

            cardView = GetComponent<UICardView>();
            if (cardView == null)
            {
                Debug.LogError("cardView is null");
            }

            // The scroll view handler is subscribed here and removed in OnDestroy, so a destroyed
            // card no longer receives scroll callbacks.
            scrollView = NGUITools.FindInParents<UIScrollView>(this.gameObject);
            if (scrollView != null)
            {
                scrollView.onDragStarted += ScrollViewDragStarted;
            }
        }

        void OnDestroy()
        {
            if (scrollView != null)
            {
                scrollView.onDragStarted -= ScrollViewDragStarted;
            }
        }

        /// <summary>
        /// Turns dragging off as soon as the scroll view starts moving, so a press that began a
        /// scroll can't also drag the card. The next allowed press turns it back on.
        /// </summary>
        void ScrollViewDragStarted()
        {
            if (dragDropItem != null && dragDropItem.enabled)
            {
                dragDropItem.enabled = false;
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnPress(bool isPressed)
        {
            // A press arriving during a drag would otherwise toggle the drag item underneath the
            // drag that is running.
            if (_dragging)
            {
                Debug.Log("Ignoring OnPress while dragging.");
                return;
            }

            UIDecisionAnswer uia = GetComponent<UIDecisionAnswer>();

            // Only a press-down enables dragging. A release leaves the item as it is, and a card
            // with no allowing UIDecisionAnswer gets dragging switched off.
            if (uia != null && uia.AllowDragDrop)
            {
               if (isPressed)
               {
                   dragDropItem.enabled = true;
               }
            }
            else if (dragDropItem != null)
            {
                // Disable drag drop but let the underlying UIButtons take over.
                dragDropItem.enabled = false;
            }
        }

        void OnDragStart()
        {
            // The prompt display's colliders stay off for the whole drag. OnDragEnd restores them,
            // provided the game view instance still exists.
            _dragging = true;

            if (UIGameView.Instance != null)
            {
                UIGameView.Instance.promptDisplay.EnableColliders(false);
            }
        }

        void OnDragEnd()
        {
            // Clearing the flag lets later presses gate the drag item again.
            _dragging = false;

            if (UIGameView.Instance != null)
            {
                UIGameView.Instance.promptDisplay.EnableColliders(true);
            }
        }
    }
}
