using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Covers the board with a message while another player is deciding, such as "Legacy is
    /// making a decision...". Like a decision dialog it can be put aside to look at the board.
    /// </summary>
    public class UIBlockingTextPanel : MonoBehaviour
    {
        public UILabel TextLabel;
        public UIButton TemporaryHideButton;

        public void SetText(string text)
        {
            TextLabel.text = text;
        }

        public void Show()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                TweenAlpha.Begin(gameObject, GameConstants.DialogAppearDuration, 1f);
            }
            if (TemporaryHideButton != null)
            {
                TemporaryHideButton.gameObject.SetActive(UIGameView.Instance.AllowTemporaryDecisionHiding());
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void TemporarilyHide()
        {
            UIGameView.Instance.TemporarilyHideDecisionDialog(gameObject);
        }
    }
}
