/*
 * A button on a card view that opens the show-cards window for the cards under that card. It
 * passes drag-over, drag-out and drop events to the parent UICardView, so drags on the button act
 * as drags on the card.
 */
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIUnderCardsButton : MonoBehaviour
	{
		public UICardView cardView;

		// Use this for initialization
		void Start ()
		{
			// Any value set in the inspector is replaced by the nearest UICardView among the
			// parents.
			cardView = NGUITools.FindInParents<UICardView>(this.gameObject);
			if (cardView == null) 
			{
				Debug.LogError("UICardView Component not found.", this);
			}
		}

		public void OnClick() 
		{
            Location location = cardView.Card.UnderLocation;
            UIGameView.Instance.showCardsWindow.ShowCardsForLocation(location);
        }

        public void OnDragOver(GameObject gameObject)
        {
            cardView.OnDragOver(gameObject);
        }

        public void OnDragOut(GameObject gameObject)
        {
            cardView.OnDragOut(gameObject);
        }

        public void OnDrop(GameObject gameObject)
        {
            cardView.OnDrop(gameObject);
        }
	}
}
