/*
 * Builds and refreshes the on-screen views of cards for an NGUI-based Unity interface. CreateCard
 * is the main path: it picks a prefab by size, card kind and flipped state, instantiates it under
 * a parent, then fills title, keywords, nemesis icon, magic number, flavor text, body, colors,
 * artwork and neighbouring cards. Several of its steps are public on their own, so an existing
 * view can be refreshed without being rebuilt. ReplaceTemplates turns braced placeholders in card
 * text into NGUI markup: names, evaluated H expressions and icon glyphs. Prefab templates are held
 * in static fields that the selection logic reads.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	/// <summary>
	/// Holds only static members and constants; every method works on the UICardView or Card passed
	/// in, plus the static prefab fields.
	/// </summary>
	public class UICardViewFactory : MonoBehaviour
	{
		/// <summary>
		/// NGUI inline color tag put in front of H values and the H glyph; each use is closed with
		/// "[-]".
		/// </summary>
		public const string HColorCode = "[041163]";
		/// <summary>
		/// NGUI color tag used around the icon glyphs that ReplaceTemplates emits.
		/// </summary>
		public const string WhiteColorCode = "[FFFFFF]";
        /// <summary>
        /// Code point of the glyph that stands for H in unresolved text, turned into a string with
        /// Char.ConvertFromUtf32.
        /// </summary>
        public const int HSpecialCharacter = 211;//"Ó"
        /// <summary>
        /// Glyph code points for the magic, sun, elements and ankh placeholders in
        /// ReplaceTemplates.
        /// </summary>
        public const int MagicNumberIconSpecialCharacter = 194;
        public const int SunIconSpecialCharacter = 205;
        public const int ElementsIconSpecialCharacter = 180;
        public const int AnkhIconSpecialCharacter = 206;

        /// <summary>
        /// Prefab templates that CreateCard instantiates. A template left null makes that branch
        /// pick no transform, so CreateCard logs an error and returns null.
        /// </summary>
        public static Transform FullHeroCharacterCardPrefab;
        public static Transform FullHeroCardPrefab;
        public static Transform FullVillainCharacterCardPrefab;
        public static Transform FullVillainCardPrefab;
        public static Transform FullEnvironmentCardPrefab;
		public static Transform SmallHeroCardPrefab;
        public static Transform SmallHeroHPCardPrefab;
        public static Transform SmallVillainCardPrefab;
        public static Transform SmallVillainHPCardPrefab;
        public static Transform SmallEnvironmentCardPrefab;
        public static Transform SmallEnvironmentHPCardPrefab;
        public static Transform SmallCharacterHPCardPrefab;
        public static Transform SmallCardFlippedPrefab;
        /// <summary>
        /// Card identifiers whose full-size view uses a dedicated prefab loaded from Resources at
        /// "Prefabs/FullCard_&lt;identifier&gt;" instead of the shared full prefabs.
        /// </summary>
        private static HashSet<string> SpecialFullCardPrefabs = new HashSet<string>() { 
            "Anubis",
            "LostInThePast",
            "SafeHouse",
            "SelfDestructSequence",
            "TheShrineOfTheEnnead" 
        };
		
		/// <summary>
		/// Selects between the full-size prefab family and the small prefab family in CreateCard.
		/// </summary>
		public enum CardType
		{
			FullCard,
			SmallCard
		}

        /// <summary>
        /// Curly quote characters that wrap each flavor quote in PopulateFlavorText.
        /// </summary>
        private static string LeftQuote = char.ConvertFromUtf32(8220);
        private static string RightQuote = char.ConvertFromUtf32(8221);

		/// <summary>
		/// Null views are ignored. Unity's Destroy only takes effect at the end of the frame, so
		/// until then the object stays in the scene.
		/// </summary>
		public static void DestroyCardView( UICardView cardView )
		{
            if (cardView != null)
            {
                // Need to set IsBeingDestroyed to true before actually destroying a card, otherwise when this destroyed card object
                // checks to see if it's card is still around, it'll see that it is (because we haven't actually destroyed it!)
                cardView.IsBeingDestroyed = true;

                // Detaching from the parent and moving far off screen removes the dying view from
                // its container and from sight for the rest of the frame.
                cardView.transform.parent = null;
                cardView.transform.localPosition = new Vector3(10000, 10000, 0);
                UnityEngine.GameObject.Destroy(cardView.gameObject);
            }
		}
		
		/// <summary>
		/// Returns null when no prefab fits the card, for example a small card that is neither
		/// character, hero, villain nor environment, or a special full prefab missing from
		/// Resources. overrideFlipped, when set, replaces card.IsFlipped for face and back choices.
		/// resolveH controls whether H expressions are evaluated or shown symbolically.
		/// showNextToCards takes priority over showParent.
		/// </summary>
		public static GameObject CreateCard( Card card, CardType cardType, GameObject parent = null, bool resolveH = true, bool useDeckAtlas = true, bool loadBackTexture = false, bool showParent = false, bool showNextToCards = true, bool? overrideFlipped = null )
		{
			string identifier = card.Definition.Identifier;
			string deckIdentifier = card.ParentDeck.Identifier;
			
			GameObject cardViewObject = null;
			Transform parentTransform = null;

            // Non-character cards that are flipped, or hidden in a closed multiplayer hand, need
            // the deck back texture loaded later by UpdateImageForCardView.
            if (!card.IsCharacter && ShouldShowCardBack(card, overrideFlipped))
            {
                loadBackTexture = true;
            }

			// For small cards the branches are checked in order, and the first match wins. The
			// flipped prefab comes first, so a flipped hero card gets it rather than a hero
			// prefab. Targets get the HP variant of their kind.
			if( cardType == CardType.SmallCard )
			{
				if (SmallCardFlippedPrefab != null && ShouldUseSmallCardFlippedPrefab(card))
				{
					parentTransform = SmallCardFlippedPrefab;
				}
				else if( card.IsCharacter )
				{
					parentTransform = SmallCharacterHPCardPrefab;
				}
				else if( card.IsHero )
				{
					parentTransform = card.IsTarget ? SmallHeroHPCardPrefab : SmallHeroCardPrefab;
				}
				else if( card.IsVillain )
				{
					parentTransform = card.IsTarget ? SmallVillainHPCardPrefab : SmallVillainCardPrefab;
				}
				else if( card.IsEnvironment )
				{
					parentTransform = card.IsTarget ? SmallEnvironmentHPCardPrefab : SmallEnvironmentCardPrefab;
				}
			}
			else if( cardType == CardType.FullCard )
			{
                // Special identifiers are checked before card kind, so their dedicated prefab wins
                // over the hero, villain and environment prefabs.
                if (SpecialFullCardPrefabs.Contains(card.Identifier))
                {
                    string specialResourcePath = string.Format("Prefabs/FullCard_{0}", card.Identifier);
                    parentTransform = Resources.Load<Transform>(specialResourcePath);
				}
                else if (card.IsHero)
				{
                    parentTransform = card.IsCharacter ? FullHeroCharacterCardPrefab : FullHeroCardPrefab;
				}
                else if (card.IsVillain)
				{
                    parentTransform = card.IsCharacter ? FullVillainCharacterCardPrefab : FullVillainCardPrefab;
				}
                else if (card.IsEnvironment)
				{
                    parentTransform = FullEnvironmentCardPrefab;
				}
			}
			
			// With no parent given, the view goes under the scene's UIRoot.
			if( parent == null )
			{
				parent = FindObjectOfType<UIRoot>().gameObject;
			}
			
			if( parentTransform != null )
			{
				// The copy is reparented, then its local scale and position are reset, so it shows
				// at unit size at the parent's origin whatever the parent's transform is.
				cardViewObject = ((Transform) Instantiate( parentTransform )).gameObject;
				cardViewObject.transform.parent = parent.transform;
				cardViewObject.transform.localScale = Vector3.one;
				cardViewObject.transform.localPosition = Vector3.zero;
                NGUITools.SetActive(cardViewObject, true);
			}
			else
			{
				Debug.LogError( "Could not select a transform for the card!" );
				return null;
			}
			
			// Names the object after the card definition identifier, for example "CardFoo" for
			// identifier "Foo".
			cardViewObject.name = "Card" + identifier;

			UICardView cardView = cardViewObject.GetComponent<UICardView>();

            // These fields are set before the steps below because UpdateHPView and the other
            // refresh calls read them from the view.
            cardView.CardType = cardType;
            cardView.ResolveH = resolveH;
            cardView.ShowFrontSide(true);
            cardView.Card = card;
            cardView.UseSmallCardFlippedPrefab = ShouldUseSmallCardFlippedPrefab(card);

            if (cardView.TitleLabel != null)
            {
                cardView.TitleLabel.text = card.Definition.Title.ToLower();
            }

            // Relative-depth widgets are initialized before any content is filled in.
            foreach (var widget in cardView.GetComponentsInChildren<UIWidgetRelativeDepthUnit>())
            {
                widget.Initialize();
            }

            UpdateKeywordsForCardView(cardView);

            if (cardView.CardIconArea != null)
            {
                cardView.CardIconArea.UpdateIcons(card, overrideFlipped);
            }

			// The nemesis icon is shown only when the definition has nemesis icons. With no owner,
			// no game, or resolveH false, it stays visible, since no game can be asked whether a
			// nemesis is present.
			if( cardView.NemesisIconSprite != null )
			{
				if( card.HasNemesisIcons )
				{
                    bool anyNemesisCards = true;
                    
                    // Sometimes there is no owner and hence no game, which would cause a null reference exception
                    if (card.Owner != null && card.Owner.Game != null && resolveH)
                    {
                        anyNemesisCards = card.Owner.Game.GetAllCards().Any(c => card.Owner.Game.AreNemeses(c, card));
                    }

                    cardView.NemesisIconSprite.gameObject.SetActive(anyNemesisCards);

                    if (anyNemesisCards)
                    {
                        // When the keywords box is hidden, the icon's bottom is anchored to the
                        // top edge of the icon area (relative 1, offset 0) to fill the freed
                        // space.
                        if (cardView.keywordsBox != null && !cardView.keywordsBox.gameObject.activeSelf)
                        {
                            cardView.NemesisIconSprite.bottomAnchor.target = cardView.CardIconArea.transform;
                            cardView.NemesisIconSprite.bottomAnchor.relative = 1f;
                            cardView.NemesisIconSprite.bottomAnchor.absolute = 0;
                            cardView.NemesisIconSprite.ResetAndUpdateAnchors();
                        }

                        // Only the first nemesis identifier picks the sprite, for example "Foo"
                        // gives "FooIcon".
                        cardView.NemesisIconSprite.spriteName = card.Definition.NemesisIdentifiers.First() + "Icon";
                    }
				}
                else
				{
                    cardView.NemesisIconSprite.gameObject.SetActive(false);
				}
			}

            if (cardView.Card.MagicNumber != null && cardView.MagicNumber != null)
            {
                // Use the small version of the magic number sprite if the card is being shown small
                string spritePrefix = (cardType == CardType.SmallCard) ? "SmallMagicNumber" : "MagicNumber";

                // For example, a magic number of 3 on a small card gives the sprite
                // "SmallMagicNumber3".
                cardView.MagicNumber.spriteName = spritePrefix + cardView.Card.MagicNumber.Value;
                cardView.MagicNumber.gameObject.SetActive(true);
            }

			if (cardView.FlavorTextLabel != null)
			{
                PopulateFlavorText(card, cardView, resolveH);
			}

            // Here the sprite name is used only in the atlas warning below; UpdateImageForCardView
            // works it out again for itself.
            string spriteName = GetSpriteName(cardView.Card, overrideFlipped);

			// Non-bio cards on small card
			if( cardType == CardType.SmallCard && useDeckAtlas )
			{
				// Only small cards load a deck sprite atlas onto the card image; full cards take
				// their art from textures in UpdateImageForCardView.
				bool success = ResourceHelper.LoadSpriteAtlas( cardView.CardImage, card );
				if( !success )
				{
					Debug.LogWarning( "Could not load atlas for deck " + deckIdentifier + " and card " + spriteName );
				}
			}

            if (!useDeckAtlas)
            {
                cardView.SpritesLoadedFromResources = false;
            }

			// Set the HP color for hero characters to either the HP color, or if that does not exist, the bio color
            if (card.IsHero && card.IsCharacter && cardType == CardType.FullCard && card.Definition.BackgroundColor != null)
			{
                // A hero character's HP label gradient uses HitPointsColor when the definition has
                // one, else BackgroundColor.
                string hpColor = (card.Definition.HitPointsColor != null) ? card.Definition.HitPointsColor : card.Definition.BackgroundColor;
                cardView.HPLabel.gradientBottom = HexColor.HexToRGB(hpColor);
			}

            if (!card.IsCharacter && cardType == CardType.FullCard && card.IsTarget)
			{
                // On full non-character targets, the title's right edge is pulled to 80% of its
                // anchor span.
                cardView.TitleLabel.rightAnchor.relative = 0.8f;
			}

            if (cardView.CardBodyArea != null)
			{
                UICardBodyFactory.CreateCardBody(cardView.CardBodyArea, card, resolveH, overrideFlipped);
			}

            if (cardView.TextBoxBackground != null && card.Definition.BackgroundColor != null)
			{
                cardView.TextBoxBackground.color = HexColor.HexToRGB(card.Definition.BackgroundColor);
            }

            // Artwork is loaded after the body and colors. When the card should show its back,
            // loadBackTexture is true at this point, so the back texture exists before the front
            // is hidden below.
            UpdateImageForCardView(cardView, loadBackTexture, overrideFlipped);

			// Dedicated back texture for unrevealed Full card
            if (cardType == CardType.FullCard
				&& !card.IsCharacter
                && ShouldShowCardBack(card, overrideFlipped)
                && cardView != null)
			{
                // Shows the back side for hidden full cards: the back texture is left unmirrored
                // and the front side is turned off.
                cardView.FullCardDeckBackTexture.flip = UIBasicSprite.Flip.Nothing;
                cardView.ShowFrontSide(false);
			}

            if (cardView.NextToCardLocation != null && cardView.Card != null)
            {
                // Cards next to this one are added as child views. Otherwise, when showParent is
                // set and the card sits in a card-owned location, the owner card is added at the
                // bottom depth, rotated, with its own under-cards turned off.
                if (showNextToCards && cardView.Card.NextToLocation.Cards.Count() > 0)
                {
                    cardView.NextToCardLocation.AddCardsFromLocation(cardView.Card.NextToLocation, true, false);
                }
                else if (showParent && cardView.Card.Location.OwnerCard != null)
                {
                    bool rotate = true;
                    bool isDeckView = false;

                    var parentCardView = cardView.NextToCardLocation.AddCardViewForCard(cardView.Card.Location.OwnerCard, UICardLocation.DepthLocation.BOTTOM, rotate, isDeckView);
                    parentCardView.AllowShowCardsUnder = false;
                    parentCardView.UpdateCardsUnder();
                    parentCardView.ApplyRotation();
                }
            }
			
			// HP and under-card refreshes run last, after all content is placed, and then NGUI is
			// told the hierarchy changed.
			cardView.UpdateHPView(false);
			cardView.UpdateCardsUnderAndRepositionContainer();
			
			NGUITools.MarkParentAsChanged( cardViewObject );
			
			return cardViewObject;
		}

        /// <summary>
        /// overrideFlipped, when given, replaces the card's own flipped state. A card in a closed
        /// hand view also counts as showing its back, even when it isn't flipped.
        /// </summary>
        public static bool ShouldShowCardBack(Card card, bool? overrideFlipped = null)
        {
            bool flipped = card.IsFlipped;

            if (overrideFlipped != null)
            {
                flipped = (bool)overrideFlipped;
            }

            return flipped || MultiplayerManager.IsClosedHandView(card, overrideFlipped);
        }

        /// <summary>
        /// The rules are checked in order: any flipped card, character non-targets, and cards
        /// hidden in closed hands use the flipped prefab. A flipped card is exempt only when it is
        /// the villain character card and still a target. When UIGameView.Instance is null, no card
        /// is exempt.
        /// </summary>
        private static bool ShouldUseSmallCardFlippedPrefab(Card card)
        {
            // Always show small cards that have been flipped, minus a couple of special cases
            if (card.IsFlipped)
            {
                if (UIGameView.Instance != null && UIGameView.Instance.GameController.FindVillainTurnTakerController().CharacterCard == card)
                {
                    if (card.IsTarget)
                    {
                        return false;
                    }
                }

                return true;
            }

            // Always show small cards for character cards in the play area that aren't targets (such as Citizen-Dawn)
            if (card.IsCharacter && !card.IsTarget)
            {
                return true;
            }

            // Display small cards for cards that should be blocked from view
            if (MultiplayerManager.IsClosedHandView(card))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds only the body text area of an existing view. additionalPowers is passed through
        /// for powers that aren't on the card definition.
        /// </summary>
        public static void UpdateCardBodyArea(UICardView cardView, bool resolveH = true, bool? overrideFlipped = null, IEnumerable<Power> additionalPowers = null)
        {
            UICardBodyFactory.CreateCardBody(cardView.CardBodyArea, cardView.Card, resolveH, overrideFlipped, additionalPowers);
        }

        /// <summary>
        /// width and height are the widget's dimensions. The UV rect crops the texture to the
        /// widget's aspect ratio. A 200x100 widget gives 100/200 = 0.5 and a rect of (0, 0.5, 1,
        /// 0.5), the top half of the texture. A 100x200 widget gives (0, 0, 0.5, 1), the left half.
        /// </summary>
        private static void AdjustUVRect(UITexture texture)
        {
            Rect uvRect;
            if (texture.width > texture.height)
            {
                float percentDesiredHeight = (float)texture.height / (float)texture.width;
                uvRect = new Rect(0, 1 - percentDesiredHeight, 1, percentDesiredHeight);
            }
            else
            {
                float percentDesiredWidth = (float)texture.width / (float)texture.height;
                uvRect = new Rect(0, 0, percentDesiredWidth, 1);
            }

            texture.uvRect = uvRect;
        }

        /// <summary>
        /// Does nothing if the view has no card. The back texture loads only on request. A
        /// full-card texture, when the view has one, takes precedence over the sprite image. The UV
        /// crop is applied only when a load reports success.
        /// </summary>
        public static void UpdateImageForCardView(UICardView cardView, bool loadBackTexture = false, bool? overrideFlipped = null)
        {
            if (cardView.Card != null)
            {
                string spriteName = GetSpriteName(cardView.Card, overrideFlipped);

                if (cardView.FullCardDeckBackTexture != null && loadBackTexture)
                {
                    bool loadBackTextureSuccess = ResourceHelper.LoadFullCardDeckBackTexture(cardView.FullCardDeckBackTexture, cardView.Card);
                    if (loadBackTextureSuccess)
                    {
                        AdjustUVRect(cardView.FullCardDeckBackTexture);
                    }
                }

                if (cardView.FullCardTexture != null)
                {
                    bool loadFullCardTextureSuccess = ResourceHelper.LoadFullCardTexture(cardView.FullCardTexture, cardView.Card, overrideFlipped);
                    if (loadFullCardTextureSuccess)
                    {
                        AdjustUVRect(cardView.FullCardTexture);
                    }
                }
                else if (cardView.CardImage != null)
                {
                    cardView.CardImage.spriteName = spriteName;
                    cardView.CardImage.MarkAsChanged();
                }
                else
                {
                    Debug.LogWarning("CardView has neither a FullCardTexture or a CardImage available.");
                }
            }
        }

        /// <summary>
        /// Runs only when the view has both a keywords label and box. The flipped keyword list is
        /// used for flipped cards. With no keywords, both are hidden and the body area's top anchor
        /// is raised by 0.015 into the freed space.
        /// </summary>
        public static void UpdateKeywordsForCardView(UICardView cardView)
        {
            if (cardView.KeywordsLabel != null && cardView.keywordsBox != null)
            {
                IEnumerable<string> keywords;
                if (cardView.Card.IsFlipped)
                {
                    var flippedKeywords = cardView.Card.Definition.FlippedKeywords;
                    keywords = flippedKeywords;
                }
                else
                {
                    keywords = cardView.Card.Definition.Keywords;
                }

                if (keywords.Count() == 0)
                {
                    NGUITools.SetActive(cardView.keywordsBox.gameObject, false);
                    NGUITools.SetActive(cardView.KeywordsLabel.gameObject, false);

                    if (cardView.CardBodyArea != null)
                    {
                        cardView.CardBodyArea.GetComponent<UIWidget>().topAnchor.relative += 0.015f;
                    }
                }
                else
                {
                    NGUITools.SetActive(cardView.keywordsBox.gameObject, true);
                    NGUITools.SetActive(cardView.KeywordsLabel.gameObject, true);

                    // Keywords are joined into one comma list and pass through ReplaceTemplates
                    // with H resolved, so placeholders in keywords are expanded too.
                    string keywordsString = ReplaceTemplates(cardView.Card, keywords.ToCommaList(), true);
                    cardView.KeywordsLabel.text = keywordsString;
                }
            }
        }

        /// <summary>
        /// Only small views are checked. If the current prefab no longer matches the card's
        /// flipped-prefab need, or its HP label presence no longer matches IsTarget, a new view is
        /// built in the same parent and the old one destroyed. Callers must use the returned view,
        /// which may differ from the one passed in.
        /// </summary>
        public static UICardView ReplaceCardViewPrefabIfNecessary(UICardView cardView)
        {
            // Special case: when a character card gets flipped, we want to change the prefab to a smaller card prefab
            UICardView resultCardView = cardView;

            if (cardView.CardType == CardType.SmallCard)
            {
                bool shouldBeFlippedCard = cardView.IsSmallCardFlippedPrefab;
                bool shouldBeSmallCardFlippedPrefab = ShouldUseSmallCardFlippedPrefab(cardView.Card);

                bool isFullHPCard = cardView.HPLabel != null;
                bool shouldBeFullHPCard = cardView.Card.IsTarget;

                if (shouldBeFlippedCard != shouldBeSmallCardFlippedPrefab || isFullHPCard != shouldBeFullHPCard)
                {
                    var parent = cardView.transform.parent;
                    Debug.Log("Replacing card view prefab for " + cardView.Card.Identifier, parent);

                    // Location and local position are copied before the old view is destroyed, so
                    // the new view sits where the old one was. Without a parent there is nowhere
                    // to put a new view, so the old one is kept.
                    if (parent != null)
                    {
                        resultCardView = UICardViewFactory.CreateCard(cardView.Card, UICardViewFactory.CardType.SmallCard, parent.gameObject).GetComponent<UICardView>();

                        resultCardView.Location = cardView.Location;
                        resultCardView.transform.localPosition = cardView.transform.localPosition;

                        DestroyCardView(cardView);

                        // A rebuilt card that sits next to another card gets its rotation applied
                        // again.
                        if (resultCardView.Card.Location.IsNextToCard)
                        {
                            resultCardView.ApplyRotation();
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Card view's parent is null!", parent);
                    }
                }
            }

            return resultCardView;
        }

		/// <summary>
		/// Starts from the promo identifier if the definition has one. When the back is shown, an
		/// owned non-character card uses "&lt;owner identifier&gt;DeckBack", and character cards or
		/// unowned cards append "Back" to their own identifier.
		/// </summary>
		private static string GetSpriteName( Card card, bool? overrideFlipped )
		{
			string identifier = card.Definition.PromoIdentifier ?? card.Identifier;

            if (ShouldShowCardBack(card, overrideFlipped))
			{
                if (!card.IsCharacter && card.Owner != null)
				{
                    identifier = card.Owner.Identifier + "Deck";
				}

				identifier += "Back";
			}
			
			return identifier;
		}
		
		/// <summary>
		/// Clears all three labels and hides the sprite first, so no stale flavor survives a
		/// refresh. The sources are tried in order: flavor sprite, plain flavor text, then quotes,
		/// and only the first that exists is used. maxLineCount is 1 plus the number of newline
		/// characters in the shown text.
		/// </summary>
		public static void PopulateFlavorText( Card card, UICardView cardView, bool resolveH )
		{
			cardView.FlavorTextLabel.text = null;
			cardView.FlavorTextReferenceLabel.text = null;
			cardView.FlavorTextWithoutReferenceLabel.text = null;
			cardView.FlavorSprite.gameObject.SetActive( false );
			int maxLineCount = 0;
			
			if( card.Definition.FlavorSprite )
			{
				cardView.FlavorSprite.gameObject.SetActive( true );
				cardView.FlavorSprite.spriteName = "Flavor-" + card.Identifier;
			}
			else if( card.Definition.FlavorText != null )
			{
				cardView.FlavorTextWithoutReferenceLabel.text = ReplaceTemplates( card, card.Definition.FlavorText, resolveH );
                maxLineCount = 1 + cardView.FlavorTextWithoutReferenceLabel.text.Count(c => c == '\n');
				cardView.FlavorTextWithoutReferenceLabel.maxLineCount = maxLineCount;
			}
            else if (card.Definition.FlavorQuotes != null)
			{
                // Reads card.Owner.Game directly, so this branch needs an owner.
                Game game = card.Owner.Game;

                // A single quote is shown as italic text in curly quotes. Several quotes become
                // one line each, prefixed with the bold speaker name, and are joined by newlines.
                if (card.Definition.FlavorQuotes.Count() == 1)
				{
                    cardView.FlavorTextLabel.text = LeftQuote + "[i]" + ReplaceTemplates(card, card.Definition.FlavorQuotes.First().Text, resolveH) + "[/i]" + RightQuote;
				}
				else
				{
					List<string> entries = new List<string>();

                    foreach (var quote in card.Definition.FlavorQuotes)
					{
                        // Falls back to the raw identifier when there is no game or the game knows
                        // no turn taker with that identifier.
                        string turnTakerName = (game != null) ? game.NameForTurnTakerIdentifier(quote.CardIdentifier) : null;
                        
                        if (turnTakerName == null)
                        {
                            turnTakerName = quote.CardIdentifier;
                        }

                        entries.Add("[b]" + turnTakerName + ":[/b] " + LeftQuote + "[i]" + ReplaceTemplates(card, quote.Text, resolveH) + "[/i]" + RightQuote);
					}

					cardView.FlavorTextLabel.text = string.Join( Environment.NewLine, entries.ToArray() );
					cardView.FlavorTextLabel.maxLineCount = maxLineCount;
				}
				
				maxLineCount = 1 + cardView.FlavorTextLabel.text.Count( c => c == '\n' );
			}
			
			// The reference line and layout nudges apply only to text flavor, not sprites.
			if( !card.Definition.FlavorSprite )
			{
				if( !string.IsNullOrEmpty( card.Definition.FlavorReference ) )
				{
					cardView.FlavorTextReferenceLabel.text = "- " + ReplaceTemplates( card, card.Definition.FlavorReference, resolveH );
                    // Environment cards skip these anchor nudges. Fixed anchor offsets are chosen
                    // by how many lines the flavor text has, and for two lines also by the
                    // reference's own line count.
                    if (!card.IsEnvironment)
                    {
                        int flavorReferenceLineCount = 1 + cardView.FlavorTextReferenceLabel.text.Count(c => c == '\n');
                        cardView.FlavorTextReferenceLabel.maxLineCount = flavorReferenceLineCount;
                        if (maxLineCount == 1)
                        {
                            cardView.FlavorTextLabel.topAnchor.relative += 0.01f;
                            cardView.FlavorTextLabel.bottomAnchor.relative += 0.01f;

                            cardView.FlavorTextLabel.ResetAndUpdateAnchors();

                            cardView.FlavorTextReferenceLabel.topAnchor.relative += 0.02f;
                            cardView.FlavorTextReferenceLabel.bottomAnchor.relative += 0.02f;
                            cardView.FlavorTextReferenceLabel.rightAnchor.relative += 0.04f;
                            cardView.FlavorTextReferenceLabel.rightAnchor.relative -= 0.02f;

                            cardView.FlavorTextReferenceLabel.ResetAndUpdateAnchors();
                        }
                        else if (maxLineCount == 2)
                        {
                            if (flavorReferenceLineCount == 1)
                            {
                                cardView.FlavorTextReferenceLabel.topAnchor.relative += 0.05f;
                                cardView.FlavorTextReferenceLabel.bottomAnchor.relative += 0.01f;
                                cardView.FlavorTextReferenceLabel.leftAnchor.relative += 0.01f;
                                cardView.FlavorTextReferenceLabel.rightAnchor.relative += 0.01f;

                                cardView.FlavorTextReferenceLabel.ResetAndUpdateAnchors();
                            }
                            else if (flavorReferenceLineCount == 2)
                            {
                                cardView.FlavorTextReferenceLabel.alignment = NGUIText.Alignment.Center;

                                cardView.FlavorTextReferenceLabel.topAnchor.relative += 0.04f;
                                cardView.FlavorTextReferenceLabel.bottomAnchor.relative += 0.01f;

                                cardView.FlavorTextReferenceLabel.ResetAndUpdateAnchors();
                            }
                        }
                        else if (maxLineCount == 3)
                        {
                            cardView.FlavorTextLabel.topAnchor.relative += 0.005f;
                            cardView.FlavorTextLabel.bottomAnchor.relative -= 0.02f;

                            cardView.FlavorTextLabel.ResetAndUpdateAnchors();

                            cardView.FlavorTextReferenceLabel.topAnchor.relative += 0.04f;
                            cardView.FlavorTextReferenceLabel.bottomAnchor.relative += 0.01f;

                            cardView.FlavorTextReferenceLabel.leftAnchor.relative += 0.05f;
                            cardView.FlavorTextReferenceLabel.rightAnchor.relative -= 0.05f;

                            cardView.FlavorTextReferenceLabel.ResetAndUpdateAnchors();
                        }
                        else if (maxLineCount >= 4)
                        {
                            cardView.FlavorTextLabel.rightAnchor.relative += 0.01f;
                            cardView.FlavorTextLabel.topAnchor.relative += 0.02f;
                            cardView.FlavorTextLabel.bottomAnchor.relative -= 0.02f;

                            cardView.FlavorTextLabel.ResetAndUpdateAnchors();

                            cardView.FlavorTextReferenceLabel.rightAnchor.relative -= 0.1f;
                            cardView.FlavorTextReferenceLabel.topAnchor.relative += 0.03f;

                            cardView.FlavorTextReferenceLabel.ResetAndUpdateAnchors();

                            // Five or more lines also shrink both labels by two font points.
                            if (maxLineCount >= 5)
                            {
                                cardView.FlavorTextLabel.fontSize -= 2;
                                cardView.FlavorTextReferenceLabel.fontSize -= 2;
                            }
                        }
                    }
				}
				else if( !card.IsEnvironment && maxLineCount >= 4 )
				{
					cardView.FlavorTextWithoutReferenceLabel.fontSize -= 2;
                    cardView.FlavorTextWithoutReferenceLabel.topAnchor.relative += 0.02f;
                    cardView.FlavorTextWithoutReferenceLabel.bottomAnchor.relative -= 0.02f;
                    
                    cardView.FlavorTextWithoutReferenceLabel.ResetAndUpdateAnchors();
				}
			}
		}
		
		/// <summary>
		/// Every "H" is replaced by the game's H value, and the result is evaluated as an XPath
		/// number against an empty document. XPath names can contain '-', so +, - and * are spaced
		/// apart. '/' and '%' become XPath's div and mod. For example, with H = 3, "H*2" becomes
		/// "number(3 * 2)" and returns "6".
		/// </summary>
		public static string Evaluate( Game game, string expression )
		{
            expression = expression.Replace("H", game.H.ToString());
            DebugLogger.Log("expression is " + expression);
            string xpath = string.Format("number({0})", new Regex("([\\+\\-\\*])").Replace(expression, " ${1} ").Replace("/", " div ").Replace("%", " mod "));
            object result = new XPathDocument(new StringReader("<r/>")).CreateNavigator().Evaluate(xpath);
            DebugLogger.Log("result is " + result);
            if (result != null)
			{
                return result.ToString();
			}

			return null;
		}
		
		/// <summary>
		/// Null text gives an empty string. Each non-greedy {…} placeholder is replaced in turn,
		/// and the whole result is wrapped in a black NGUI color tag.
		/// </summary>
		public static string ReplaceTemplates( Card card, string text, bool resolveH )
		{
			if( text == null )
			{
				return string.Empty;
			}

            // Reads card.Owner directly, so the card needs an owner. Without a game, it falls back
            // to the game view's current game, when there is one.
            Game game = card.Owner.Game;

            if (game == null && UIGameView.Instance != null && UIGameView.Instance.GameController != null)
            {
                game = UIGameView.Instance.GameController.Game;
            }

            MatchEvaluator eval = new MatchEvaluator(
				( match ) => {
					// Lookup order: "br" gives a newline, then turn-taker name, then card title
					// (both italic), then H expressions, then the icon keywords.
					string s = match.Value.Trim(new char[]{ '{', '}' } );
					if( s.ToLower() == "br" )
					{
						return Environment.NewLine;
					}
					string title = null;
					
                    if (game != null)
                    {
                        title = game.NameForTurnTakerIdentifier(s);
                    }
					
					if( title == null && game != null)
					{
                        title = game.TitleForCardIdentifier(s);
					}
					
					if( title != null )
					{
						return "[i]" + title + "[/i]";
					}
					else if( s.StartsWith( "H" ) )
					{
						if (resolveH && game != null)
						{
							// A resolved expression is shown bold, in the H color, between
							// asterisks. If evaluation returns null, the code falls through to
							// return the placeholder unchanged.
							string expressionEvaluation = Evaluate( game, s );
							if( expressionEvaluation != null )
							{
								return "[b]" + HColorCode + "*" + expressionEvaluation + "*[-][/b]";
							}
						}
						else
						{
							// Unresolved, or with no game, the expression is spelled out, for
							// example "H-1" becomes the H glyph followed by "minus1". H is
							// replaced last, because its replacement contains "[-]", which the '-'
							// replacement would otherwise turn into "minus".
							return s.Replace( "-", "minus" ).Replace( "+", "plus" ).Replace( "*", "times" ).Replace( "H", HColorCode + Char.ConvertFromUtf32(HSpecialCharacter) + "[-]" );
						}
					}
					else if( s.StartsWith( "magic" ) )
					{
						// Only the keyword prefix becomes the white icon glyph; any text after it
						// is kept, so "magic2" gives the magic icon followed by "2".
						return s.Replace( "magic", WhiteColorCode + Char.ConvertFromUtf32( MagicNumberIconSpecialCharacter ) + "[-]" );
					}
                    else if (s.StartsWith("sun"))
                    {
                        return s.Replace("sun", WhiteColorCode + Char.ConvertFromUtf32(SunIconSpecialCharacter) + "[-]");
                    }
                    else if (s.StartsWith("elements"))
                    {
                        return s.Replace("elements", WhiteColorCode + Char.ConvertFromUtf32(ElementsIconSpecialCharacter) + "[-]");
                    }
                    else if (s.StartsWith("ankh"))
                    {
                        return s.Replace("ankh", WhiteColorCode + Char.ConvertFromUtf32(AnkhIconSpecialCharacter) + "[-]");
                    }

					// Default here: Return the value, which may be a title that we haven't found!
					return match.Value;
				}
			);
				
			// The lazy quantifier makes each match stop at the first closing brace, so "{A} and
			// {B}" gives two matches, not one.
			string pattern = "{.*?}";
			
			string result = Regex.Replace( text, pattern, eval );
			result = "[000000]" + result + "[-]";

			// Convert I and B tags to lowercase
			result = result.Replace( "[I]", "[i]" ).Replace( "[/I]", "[/i]" ).Replace( "[B]", "[b]" ).Replace( "[/B]", "[/b]" );
			
			return result;
		}
	}
}
