/*
 * Shows a turn taker's deck back and opens that deck's card list on click. The turn taker comes
 * from an enclosing character panel or hero detail popup, with the popup winning when both exist.
 * When MultiplayerManager reports a closed-hand view for it, a prompt is shown instead. Each frame
 * Update asks the parent character panel to refresh its deck display.
 */
using System;
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;
 using Handelabra.Sentinels.View;

 namespace Handelabra.Sentinels.View
{
	public class UIDeck : MonoBehaviour
	{
		public UISprite sprite;
		public UILabel label;
		public UIHeroDetailPopup popup;

		[NonSerialized]
		private UICharacterPanel _parentPanel;

		void Start()
		{
			UpdateSprite();
		}

		void Update()
		{
			if (_parentPanel == null)
			{
				// The lookup is cached once found and retried each frame until then.
				_parentPanel = NGUITools.FindInParents<UICharacterPanel>(gameObject);
			}
			if (_parentPanel != null)
			{
				_parentPanel.UpdateDeckHUD();
			}
		}

		public void UpdateSprite()
		{
			TurnTaker tt = FindTurnTaker();
			if (tt != null)
			{
				string resourcePath = ResourceHelper.PathForSpriteAtlas(tt.Identifier);
				ResourceHelper.LoadSpriteAtlas(sprite, resourcePath, tt.DeckDefinition.ExpansionIdentifier);
				// Sprite name is the identifier plus "DeckBack", inside the atlas loaded for that
				// identifier.
				sprite.spriteName = tt.Identifier + "DeckBack";
			}
		}

		private TurnTaker FindTurnTaker()
		{
			TurnTaker tt = null;
			UICharacterPanel characterPanel = GetComponentInParent<UICharacterPanel>();
			if (characterPanel != null)
			{
				tt = characterPanel.turnTaker;
			}
			// Checked second, so a popup's turn taker overrides the panel's.
			UIHeroDetailPopup popup = GetComponentInParent<UIHeroDetailPopup>();
			if (popup != null)
			{
				tt = popup.heroTurnTaker;
			}
			return tt;
		}

		public void OnClick()
		{
			Debug.Log("Deck clicked");
			TurnTaker turnTaker = FindTurnTaker();
			if (turnTaker != null)
			{
				var canViewDeck = true;
				if (MultiplayerManager.IsClosedHandView(turnTaker))
				{
					canViewDeck = false;
				}

				if (canViewDeck)
				{
					Debug.Log("Showing deck for " + turnTaker.Name);
					UIGameView.Instance.showCardsWindow.ShowCardsForLocation(turnTaker.Deck);
				}
				else
				{
					var prompt = "You may not view the deck of a hero you do not control.";
					// The refusal goes to the popup's hint label when that popup is showing,
					// otherwise to the game-wide prompt.
					if (popup != null && popup.gameObject.activeSelf)
					{
						popup.actionHintLabel.gameObject.SetActive(true);
						popup.actionHintLabel.text = prompt;
					}
					else
					{
						UIGameView.Instance.ShowPrompt(prompt);
					}
				}
			}
		}
	}
}
