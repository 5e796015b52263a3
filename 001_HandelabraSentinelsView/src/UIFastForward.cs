/*
 * Shows or hides the fast-forward button, using the button's enabled flag as the visibility state.
 * The sprite is fully opaque while fast-forwarding, at 0.3 alpha otherwise, and at 0 when hidden.
 * Pressing the button starts fast-forwarding, and releasing it stops it, so fast-forward lasts
 * only while the button is held.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UIFastForward : MonoBehaviour
	{
		public UIButton FastForwardButton;
		public UISprite FastForwardSprite;
		public UIKeyboardHint KeyboardHint;
		
		public bool IsShown
		{
			get { return FastForwardButton.enabled; }
		}
		
		public void Show()
		{
			if(!FastForwardButton.enabled)
			{
				FastForwardButton.enabled = true;
				if (UIGameView.Instance.IsFastForwarding)
				{
					FastForwardSprite.alpha = 1.0f;
				} 
				else
				{
					FastForwardSprite.alpha = 0.30f;
				}
				// Reveal the keyboard hint, if we have one displaying.
				if (GameConstants.GetKeyboardHintPolicy() == KeyboardHintPolicy.All)
				{
					KeyboardHint.gameObject.SetActive(true);
				}
			}
		}
		
		public void Hide()
		{
			if(FastForwardButton.enabled)
			{
				FastForwardButton.enabled = false;
				FastForwardSprite.alpha = 0.0f;
			}
			KeyboardHint.gameObject.SetActive(false);
		}
		
		public void OnPress(bool isDown)
		{
			Debug.Log("OnPress FastForward Sprite");
			if (isDown)
			{
				UIGameView.Instance.StartFastForwarding();
			}
			else
			{
				UIGameView.Instance.StopFastForwarding();
			}
		}
		
	}
}
