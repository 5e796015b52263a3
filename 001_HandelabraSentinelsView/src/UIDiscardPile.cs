/*
 * Shows a turn taker's trash and lets it be a drop target. Update and OnEnable both look up the
 * parent character panel each time and ask it to refresh its discard-pile display. A click opens
 * the trash of the turn taker from the panel or popup, the popup winning, and reports it to the
 * tutorial. MakeAvailableForDrop turns the highlight and the drop handler component on or off
 * together.
 */
using System;
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;

 namespace Handelabra.Sentinels.View
{
	public class UIDiscardPile : MonoBehaviour
	{
		public UISprite sprite;
		public UILabel label;
		public UISprite highlightSprite;

		[NonSerialized]
		private UIDiscardPileDropHandler dropHandler;
		
		void Update()
		{
			UICharacterPanel characterPanel = NGUITools.FindInParents<UICharacterPanel>(gameObject);
			if (characterPanel != null)
			{
				characterPanel.UpdateDiscardPileHUD();
			}
		}

		public void OnEnable()
		{
			UICharacterPanel characterPanel = NGUITools.FindInParents<UICharacterPanel>(gameObject);
			if (characterPanel != null)
			{
				characterPanel.UpdateDiscardPileHUD();
			}
		}

		public void OnClick()
		{
			Debug.Log("Discard pile clicked");
			TurnTaker turnTaker = null;
			UICharacterPanel characterPanel = GetComponentInParent<UICharacterPanel>();
			if (characterPanel != null)
			{
				turnTaker = characterPanel.turnTaker;
			}
			UIHeroDetailPopup popup = GetComponentInParent<UIHeroDetailPopup>();
			if (popup != null)
			{
				turnTaker = popup.heroTurnTaker;
			}
			if (turnTaker != null)
			{
				Debug.Log("Showing trash for " + turnTaker.Name);
				UIGameView.Instance.showCardsWindow.ShowCardsForLocation(turnTaker.Trash);
				if (UIGameView.Instance.IsTutorialMode)
				{
					// In tutorial mode, opening a trash is reported as a special action with the
					// turn taker's identifier.
					StartCoroutine(UIGameView.Instance.HandleTutorialSpecialActionEvent(TutorialSpecialAction.ShowTrash, turnTaker.Identifier));
				}
			}
		}

		public void MakeAvailableForDrop(bool available)
		{
			SetHighlighted(available);
			if (available)
			{
				// AddMissingComponent returns an existing handler, so repeated calls do not stack
				// components.
				dropHandler = NGUITools.AddMissingComponent<UIDiscardPileDropHandler>(gameObject);
			}
			else if (dropHandler != null)
			{
				// Removing the handler stops the pile from accepting drops.
				Destroy(dropHandler);
				dropHandler = null;
			}
		}

		public void SetHighlighted(bool highlighted)
		{
			highlightSprite.gameObject.SetActive(highlighted);
		}
	}
}
