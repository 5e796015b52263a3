using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Tells the player about keeping their game in step with the other players: either that it
    /// could not be saved, or that another player's game has arrived to continue from. The game
    /// view waits for OK to close the panel before loading an arrived game.
    /// </summary>
    public class UIResyncPanel : MonoBehaviour
    {
        public UILabel MessageLabel;
        public UIButton OKButton;

        void Awake()
        {
            EventDelegate.Add(OKButton.onClick, new EventDelegate.Callback(OK));
        }

        public void Show(bool isResyncReady)
        {
            gameObject.SetActive(true);
            if (isResyncReady)
            {
                MessageLabel.text = "Your game was out of step with the other players. Their game has arrived: press OK to continue from it.";
            }
            else
            {
                MessageLabel.text = "Your game could not be saved, so it may fall out of step with the other players.";
            }
        }

        public void OK()
        {
            gameObject.SetActive(false);
        }
    }
}
