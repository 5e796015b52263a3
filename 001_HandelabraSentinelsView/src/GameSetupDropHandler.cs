/*
 * Accepts a dropped setup card and asks the view controller to move it, if this client may move
 * it.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class GameSetupDropHandler : UICardLocationDropHandler
    {
        public GameSetupViewController ViewController;
        public AvailableDecksArea AvailableArea;
        public bool IsInAvailableArea;

        private void Start()
        {}

        private void Update()
        {}

        public void OnDrop(GameObject gameObject)
        {
            if (GameSetupCardView.CanMoveGameSetupCardView(gameObject) && ViewController != null)
            {
                UICardView cardView = gameObject.GetComponent<UICardView>();
                if (cardView != null)
                {
                    // The third argument is the negation of IsInAvailableArea; drops lacking a
                    // UICardView, or with no ViewController set, are ignored.
                    ViewController.CardViewWasMoved(AvailableArea, cardView, !IsInAvailableArea, null, true);
                }
            }
        }
    }
}
