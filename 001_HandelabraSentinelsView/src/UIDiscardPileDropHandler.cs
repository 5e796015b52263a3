/*
 * Receives drag events on a discard pile made available for drop. Hovering in or out toggles an
 * approved highlight only for a dragged card view that is also a decision answer with an enabled
 * drag item. A drop chooses that answer as drag-dropped and destroys the dragged card view.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UIDiscardPileDropHandler : MonoBehaviour
	{
		public void OnDragOver(GameObject gameObject)
		{
			UIDecisionAnswer answer = gameObject.GetComponent<UIDecisionAnswer>();
			UICardView cardView = gameObject.GetComponent<UICardView>();
			UIDragDropItem dragDropItem = gameObject.GetComponent<UIDragDropItem>();
			
			if (answer != null && cardView != null && dragDropItem != null && dragDropItem.enabled)
			{
				cardView.SetHighlightApproved(true);
			}
		}

		public void OnDragOut(GameObject gameObject)
		{
			UIDecisionAnswer answer = gameObject.GetComponent<UIDecisionAnswer>();
			UICardView cardView = gameObject.GetComponent<UICardView>();
			UIDragDropItem dragDropItem = gameObject.GetComponent<UIDragDropItem>();
			
			if (answer != null && cardView != null && dragDropItem != null && dragDropItem.enabled)
			{
				cardView.SetHighlightApproved(false);
			}
		}

		public void OnDrop(GameObject gameObject)
		{
			UIDecisionAnswer answer = gameObject.GetComponent<UIDecisionAnswer>();
			UICardView cardView = gameObject.GetComponent<UICardView>();
			Debug.Log("CardView is " + cardView + " and answer is " + answer);
			// Unlike the hover checks, a drop requires only the answer and card view, not an
			// enabled drag item.
			if (answer != null && cardView != null)
			{
				answer.Choose(DecisionAnswerInteraction.DragDropped);
				UICardViewFactory.DestroyCardView(cardView);
			}
		}
	}
}
