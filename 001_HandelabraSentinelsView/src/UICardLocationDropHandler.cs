using UnityEngine;
using Handelabra.Sentinels.View;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Exists only to possibly be added to the UICardLocation depth manage container when an action involves
    /// selecting from that container.
    /// </summary>
    public class UICardLocationDropHandler : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void OnDragOver(GameObject gameObject)
        {
            var answer = gameObject.GetComponent<UIDecisionAnswer>();
            var cardView = gameObject.GetComponent<UICardView>();
            var dragDrop = gameObject.GetComponent<UIDragDropItem>();
            // Only a draggable, enabled card view that is also a decision answer reacts, so other
            // dragged objects are ignored.
            if (answer != null && cardView != null && dragDrop != null && dragDrop.enabled)
            {
                // Highlight the card
                cardView.SetHighlightApproved(true);
            }
        }

        public void OnDragOut(GameObject gameObject)
        {
            var answer = gameObject.GetComponent<UIDecisionAnswer>();
            var cardView = gameObject.GetComponent<UICardView>();
            var dragDrop = gameObject.GetComponent<UIDragDropItem>();
            if (answer != null && cardView != null && dragDrop != null && dragDrop.enabled)
            {
                // Clear the highlight
                cardView.SetHighlightApproved(false);
            }
        }

        public void OnDrop(GameObject gameObject)
        {
            var answer = gameObject.GetComponent<UIDecisionAnswer>();
            var cardView = gameObject.GetComponent<UICardView>();
            var dragDrop = gameObject.GetComponent<UIDragDropItem>();
            if (answer != null && cardView != null && dragDrop != null && dragDrop.enabled)
            {
                // The location is set before choosing the answer, so the choice sees the location
                // the card was dropped on.
                cardView.Location = GetComponentInParent<UICardLocation>();
                answer.Choose(DecisionAnswerInteraction.DragDropped);
            }
        }
    }
}
