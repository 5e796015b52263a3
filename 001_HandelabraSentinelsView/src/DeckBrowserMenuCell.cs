/*
 * Draws one deck row in the deck browser menu: it labels the row with the deck name, tints it with
 * the first character card's background color, and on click saves the deck for the detail screen
 * and opens it.
 */
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View {
    public class DeckBrowserMenuCell : MonoBehaviour {
        public UILabel Label;
        public UISprite BackgroundSprite;
        public UIButton Button;

        // Use this for initialization
        void Start() {
        }

        // Update is called once per frame
        void Update() {

        }
		
		/// <summary>
		/// The GameObject name holds the deck identifier set in ConfigureWithDeckDefinition; it is
		/// saved under the key the detail controller reads in Start.
		/// </summary>
		public void OnClick() {
			Debug.Log("Row clicked: " + name);
			Analytics.LogDeckBrowserMenuSelect(name);
			PlayerPrefsX.SetString(GameConstants.DeckBrowserIdentifierKey, name);
			MenuController.PushViewController("DeckBrowserDetail");
		}

		public void ConfigureWithDeckDefinition(DeckDefinition definition) {
			name = definition.Identifier;
			Label.text = definition.Name;
			
			var characterDefinition = definition.CardDefinitions.FirstOrDefault(d => d.IsCharacter);
			// Without a character card or a color the sprite and button keep their current colors.
			if (characterDefinition != null && !string.IsNullOrEmpty(characterDefinition.BackgroundColor)) {
				var color = HexColor.HexToRGB(characterDefinition.BackgroundColor);
				BackgroundSprite.color = color;
				Button.SetDynamicColors(color, 0.7f, 0.97f);
			}
		}
    }
}
