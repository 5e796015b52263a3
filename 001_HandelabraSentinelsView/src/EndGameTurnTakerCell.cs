/*
 * Fills one row of the end game summary, either from a hero's character card or from the villain
 * turn taker. It sets the name, color, sprite and hit point text from engine model data, and in a
 * multiplayer room it adds a marker for the hero's owner.
 */
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class EndGameTurnTakerCell : MonoBehaviour
	{
		public UILabel NameLabel;
		public UISprite HeroSprite;
		public UISprite HeroSpriteFlipped;
		public UILabel HPLabel;
		public UISprite HPSprite;
		public GameObject AdvancedIndicator;

		public GameObject PlayerMarkerPrefab;
		public GameObject PlayerMarkerWidget;

		/// <summary>
		/// Configures with hero character card.
		/// </summary>
		/// <param name="heroCharacterCard">Hero character card.</param>
		public void ConfigureWithHeroCharacterCard(Card heroCharacterCard)
		{
			// The name is tinted with the card's background color. The sprite uses the promo
			// identifier when the card has one, otherwise the card identifier.
			this.NameLabel.text = heroCharacterCard.Title;
			this.NameLabel.color = HexColor.HexToRGB(heroCharacterCard.Definition.BackgroundColor);
            this.HeroSprite.spriteName = heroCharacterCard.Definition.PromoIdentifier ?? heroCharacterCard.Identifier;
			// A non-null HitPoints value shows that number with the normal sprite. A null value
			// shows 0 and switches to the flipped sprite.
			if (heroCharacterCard.HitPoints != null)
			{
				this.HPLabel.text = heroCharacterCard.HitPoints.ToString();

                this.HeroSpriteFlipped.gameObject.SetActive(false);
                this.HeroSprite.gameObject.SetActive(true);
			}
			else
			{
				this.HPLabel.text = "0";

                // Both sprites end up with the "Flipped" suffix, so "Legacy" becomes
                // "LegacyFlipped", and then only the flipped sprite stays active.
                this.HeroSpriteFlipped.spriteName = this.HeroSprite.spriteName = this.HeroSprite.spriteName + "Flipped";

                this.HeroSprite.gameObject.SetActive(false);
                this.HeroSpriteFlipped.gameObject.SetActive(true);
            }

            // The marker is keyed by the identifier of the card's owner.
            if (MultiplayerManager.IsInRoom)
            {
                GameObject playerMarkerGO = NGUITools.AddChild(this.PlayerMarkerWidget.gameObject, this.PlayerMarkerPrefab);
                UIPlayerMarker playerMarker = playerMarkerGO.GetComponent<UIPlayerMarker>();
                playerMarker.ConfigureWithHeroIdentifier(heroCharacterCard.Owner.Identifier);
            }
        }

        /// <summary>
        /// Configures with villain.
        /// </summary>
        /// <param name="villain">Villain.</param>
        public void ConfigureWithVillain(TurnTaker villain)
        {
            // Promo villains show their character card title; other villains show the turn taker
            // name.
            if (villain.CharacterCard.IsPromoCard)
			{
				this.NameLabel.text = villain.CharacterCard.Title;
			}
			else
			{
				this.NameLabel.text = villain.Name;
			}

			this.HeroSprite.color = HexColor.HexToRGB(villain.CharacterCard.Definition.BackgroundColor);

			// Hit points show only while the character card is in play with more than 0; otherwise
			// the label reads 0. When HitPoints is null, the HP sprite is hidden and the label
			// text is left as it was.
			if (villain.CharacterCard.HitPoints != null)
			{
				if (villain.CharacterCard.IsInPlay && villain.CharacterCard.HitPoints > 0)
				{
					this.HPLabel.text = villain.CharacterCard.HitPoints.ToString();
				}
				else
				{
					this.HPLabel.text = "0";
				}
			}
			else
			{
				this.HPSprite.gameObject.SetActive(false);
			}

            this.AdvancedIndicator.SetActive(villain.Game.IsAdvanced);
        }
	}
}
