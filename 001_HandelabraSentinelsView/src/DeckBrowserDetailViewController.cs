/*
 * Runs a deck browser screen that shows one deck at a time as either a bio page or a grid of its
 * cards, and steps through heroes, villains and environments in a fixed wrapped order. Awake hands
 * the card prefabs to the shared factories and builds the deck order. Start restores the last deck
 * from preferences and calls LoadDeck. The next, previous and variants handlers always stop
 * coroutines and run Cleanup before reloading, so tweens and half-built card grids from the old
 * deck do not leak into the new one. The bio and card views load lazily, at most once per deck,
 * guarded by LoadedText and LoadedCards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View {
	public class DeckBrowserDetailViewController : MonoBehaviour {
		public UILabel ToggleButtonLabel;
		public UILabel NextButtonLabel;
		public UILabel PreviousButtonLabel;
		public UITexture ImageTexture;
		public UITexture EffectsTexture;
		public UITexture EnvironmentTexture;
		public UIButton VariantsButton;
		public UIPanel TextPanel;
		public UIScrollView TextScrollView;
		public UILabel NameLabel;
		public UILabel VitalsLabel;
		public UILabel BioLabel;
		public UIPanel CardsPanel;
		public UICardLocation CardLocation;
		public UISprite BackgroundSprite;
		public TweenColor BackgroundTweenColor;

		public Transform SmallHeroCardPrefab = null;
		public Transform SmallHeroHPCardPrefab = null;
		public Transform SmallVillainCardPrefab = null;
		public Transform SmallVillainHPCardPrefab = null;
		public Transform SmallEnvironmentCardPrefab = null;
		public Transform SmallEnvironmentHPCardPrefab = null;
		public Transform SmallCharacterHPCardPrefab = null;
		public Transform SmallCardFlippedPrefab = null;
		
		public Transform FullHeroCharacterCardPrefab = null;
		public Transform FullHeroCardPrefab = null;
		public Transform FullVillainCharacterCardPrefab = null;
		public Transform FullVillainCardPrefab = null;
		public Transform FullEnvironmentCardPrefab = null;
		
		public Transform AbilityCardBodyItemPrefab = null;
		public Transform PowerCardBodyItemPrefab = null;
		public Transform CardBodyBoxPrefab = null;
		public Transform HeroCardBodyBoxPrefab = null;

		private const float EnneadCutoutChangeDuration = 5.0f;

		[NonSerialized]
		private bool ShowingCards;
		[NonSerialized]
		private string DeckIdentifier;
		[NonSerialized]
		private bool LoadedText;
		[NonSerialized]
		private bool LoadedCards;
		[NonSerialized]
		private Dictionary<string,string> _selectedPromoIdentifiers = new Dictionary<string, string>();
		[NonSerialized]
		private IEnumerable<string> AllDeckIdentifiers;

		[NonSerialized]
		private float _cutoutChangeTimeout = 0.0f;
		[NonSerialized]
		private CardDefinition _enneadCharacterCard = null;
		/// <summary>
		/// Captured once in Start, before any cutout slide, so Cleanup can put the image back even
		/// if a slide was interrupted while offscreen.
		/// </summary>
		[NonSerialized]
		private Vector3 _originalCutoutLocation;

		// This happens before Start, and happens globally for the whole app.
		void Awake() {
			UICardViewFactory.FullHeroCardPrefab = FullHeroCardPrefab;
			UICardViewFactory.FullHeroCharacterCardPrefab = FullHeroCharacterCardPrefab;
			UICardViewFactory.FullVillainCardPrefab = FullVillainCardPrefab;
			UICardViewFactory.FullVillainCharacterCardPrefab = FullVillainCharacterCardPrefab;
			UICardViewFactory.FullEnvironmentCardPrefab = FullEnvironmentCardPrefab;

			UICardViewFactory.SmallHeroCardPrefab = SmallHeroCardPrefab;
			UICardViewFactory.SmallHeroHPCardPrefab = SmallHeroHPCardPrefab;
			UICardViewFactory.SmallVillainCardPrefab = SmallVillainCardPrefab;
			UICardViewFactory.SmallVillainHPCardPrefab = SmallVillainHPCardPrefab;
		    UICardViewFactory.SmallEnvironmentCardPrefab = SmallEnvironmentCardPrefab;
			UICardViewFactory.SmallEnvironmentHPCardPrefab = SmallEnvironmentHPCardPrefab;
			UICardViewFactory.SmallCharacterHPCardPrefab = SmallCharacterHPCardPrefab;
			UICardViewFactory.SmallCardFlippedPrefab = SmallCardFlippedPrefab;

			UICardBodyFactory.AbilityCardBodyItemPrefab = AbilityCardBodyItemPrefab;
			UICardBodyFactory.PowerCardBodyItemPrefab = PowerCardBodyItemPrefab;
			UICardBodyFactory.CardBodyBoxPrefab = CardBodyBoxPrefab;
			UICardBodyFactory.HeroCardBodyBoxPrefab = HeroCardBodyBoxPrefab;

			// Build an ordered list of decks we will deal with
			var list = new List<string>();
			// Heroes come first, then villains, then environments, each group sorted by SortName;
			// this order drives next/previous and their wrap-around.
			list.AddRange(DLCHelper.AllPlayableHeroIdentifiers.Select(d => DeckDefinitionCache.GetDeckDefinition(d)).OrderBy(d => d.SortName).Select(d => d.Identifier));
			list.AddRange(DLCHelper.AllPlayableVillainIdentifiers.Select(d => DeckDefinitionCache.GetDeckDefinition(d)).OrderBy(d => d.SortName).Select(d => d.Identifier));
			list.AddRange(DLCHelper.AllPlayableEnvironmentIdentifiers.Select(d => DeckDefinitionCache.GetDeckDefinition(d)).OrderBy(d => d.SortName).Select(d => d.Identifier));
			AllDeckIdentifiers = list;
		}

		// Use this for initialization. This happens after Awake.
		void Start() {
			// Must be read before Cleanup, which writes this value back into the position.
			_originalCutoutLocation = ImageTexture.transform.localPosition;
			
			Cleanup();
			
			// Use the preferences to decide what to load
			DeckIdentifier = PlayerPrefsX.GetString(GameConstants.DeckBrowserIdentifierKey, "Legacy");

			// On iPhone 4, show only 3 columns, 520 pixels at 320 pt wide.
			if (CardLocation.mainWidget.width < 520) {
				CardLocation.table.columns = 3;
			}

			// We use a very tiny buffer to outset our UV mapping to avoid seeing sliver of image on some devices
			const float epsilon = 0.003f;
			ImageTexture.uvRect = new Rect(epsilon, epsilon, 1.0f - epsilon, 1.0f - epsilon);
			EffectsTexture.uvRect = ImageTexture.uvRect;
			
			LoadDeck();
		}

		// Update is called once per frame
		void Update() {
			// Every EnneadCutoutChangeDuration seconds (5) the cutout slides to the next character
			// card; the timer is reset before the coroutine starts so only one change begins per
			// interval.
			if (DeckIdentifier == "TheEnnead") {
				_cutoutChangeTimeout -= Time.deltaTime;
				if (_cutoutChangeTimeout <= 0.0f) {
					_cutoutChangeTimeout = EnneadCutoutChangeDuration;
					StartCoroutine(LoadNextEnneadCutout());
				}
			}
		}

		// Called from interface, toggles bio and cards
		public void ToggleShowingCards() {
			ShowingCards = !ShowingCards;
			CardsPanel.gameObject.SetActive(ShowingCards);
			TextPanel.gameObject.SetActive(!ShowingCards);
			if (ToggleButtonLabel != null) {
				ToggleButtonLabel.text = ShowingCards ? "Show Bio" : "Show Cards";
			}
			if (ShowingCards) {
				Analytics.LogDeckBrowserShowCards(DeckIdentifier);
				ShowCards();
			} else {
				Analytics.LogDeckBrowserShowBio(DeckIdentifier);
				// An unfinished AddCards coroutine is stopped here so LoadedCards stays false and
				// the next ShowCards rebuilds the grid from scratch; this also stops any other
				// running coroutines.
				if (!LoadedCards) {
					StopAllCoroutines();
				}
				ShowText();
			}
		}

		// Called from interface, loads next deck in the set
		public void ShowNextDeck() {
			StopAllCoroutines();
			Cleanup();
			DeckIdentifier = GetIdentifierAtRelativeIndex(1);
			Analytics.LogDeckBrowserNext(DeckIdentifier);
			// Loading is put off to the end of the frame, after Cleanup has removed the old card
			// views.
			StartCoroutine(LoadDeckNextFrame());
		}

		// Called from interface, loads previous deck in the set
		public void ShowPreviousDeck() {
			StopAllCoroutines();
			Cleanup();
			DeckIdentifier = GetIdentifierAtRelativeIndex(-1);
			Analytics.LogDeckBrowserPrevious(DeckIdentifier);
			StartCoroutine(LoadDeckNextFrame());
		}

		/// <summary>
		/// Resets the per-deck state: hides both panels and the effects layer, clears the card
		/// grid, kills every HOTween tween, and restores the cutout position and Ennead timer.
		/// </summary>
		private void Cleanup() {
			EffectsTexture.gameObject.SetActive(false);
			
			LoadedCards = false;
			LoadedText = false;
			TextPanel.alpha = 0.0f;
			CardsPanel.alpha = 0.0f;
			CardLocation.RemoveAllCardViews();
			HOTween.Kill();
			ImageTexture.transform.localPosition = _originalCutoutLocation;
			_cutoutChangeTimeout = EnneadCutoutChangeDuration;
		}

		private IEnumerator LoadDeckNextFrame()
		{
			yield return new WaitForEndOfFrame();
			LoadDeck();
		}

		/// <summary>
		/// Returns the selected promo's character card for the current deck, or the first card
		/// marked as a character otherwise; either lookup can return null.
		/// </summary>
		private CardDefinition GetCharacterCard() {
			var deckDefinition = DeckDefinitionCache.GetDeckDefinition(DeckIdentifier);
			string promoIdentifier = null;
			if (_selectedPromoIdentifiers.ContainsKey(DeckIdentifier)) {
				promoIdentifier = _selectedPromoIdentifiers[DeckIdentifier];
			}
			CardDefinition characterDefinition;
			if (promoIdentifier != null) {
				characterDefinition = deckDefinition.PromoCardDefinitions.FirstOrDefault(c => c.PromoIdentifier == promoIdentifier);
			} else {
				characterDefinition = deckDefinition.CardDefinitions.FirstOrDefault(c => c.IsCharacter);
			} 
			return characterDefinition;
		}

		private void LoadDeck() {
			PlayerPrefsX.SetString(GameConstants.DeckBrowserIdentifierKey, DeckIdentifier);

			// The background tween always starts from whatever color is showing, so switching
			// decks blends between character colors instead of jumping.
			BackgroundTweenColor.from = BackgroundSprite.color;
			BackgroundTweenColor.ResetToBeginning();
			
			var deckDefinition = DeckDefinitionCache.GetDeckDefinition(DeckIdentifier);

			// Look for a card definition to use for background color and banner (default to first card)
			var characterDefinition = GetCharacterCard();

			if (characterDefinition != null && !string.IsNullOrEmpty(characterDefinition.BackgroundColor)) {
				BackgroundTweenColor.to = HexColor.HexToRGB(characterDefinition.BackgroundColor);
			} else {
				BackgroundTweenColor.to = Color.black;
			}
			
			BackgroundTweenColor.PlayForward();
			
			// Both images start invisible; MakeTexturesVisible fades them in after the textures
			// are assigned.
			ImageTexture.alpha = 0.0f;
			EnvironmentTexture.alpha = 0.0f;
			
			string musicTrackName = GameConstants.MainMenuMusicID;
			// Environments show their full image with the background sprite hidden and the
			// hero/villain textures unloaded; their music track is the environment's own
			// identifier.
			if (deckDefinition.IsEnvironment) {
				BackgroundSprite.alpha = 0.0f;
				
				ResourceHelper.LoadEnvironmentEndingTexture(EnvironmentTexture, DeckIdentifier, false);

				MemoryHelper.UnloadTexture(ImageTexture);
				MemoryHelper.UnloadTexture(EffectsTexture);

				
				musicTrackName = deckDefinition.Identifier;
			} else {
				BackgroundSprite.alpha = 1.0f;
				
				MemoryHelper.UnloadTexture(EnvironmentTexture);
				
				// The plain and effects layers load the same image with the last flag false and
				// true; a promo identifier takes priority over the base card identifier.
				if (deckDefinition.IsHero) {
					var promoOrBaseIdentifier = characterDefinition.PromoIdentifier ?? characterDefinition.Identifier;
					ResourceHelper.LoadHeroStartOfGameTexture(ImageTexture, DeckIdentifier, promoOrBaseIdentifier, false);
					ResourceHelper.LoadHeroStartOfGameTexture(EffectsTexture, DeckIdentifier, promoOrBaseIdentifier, true);
				} else if (deckDefinition.IsVillain) {
					var promoOrBaseIdentifier = characterDefinition.PromoIdentifier ?? characterDefinition.Identifier;
					musicTrackName = GameConstants.EndGameMusicPrefix + promoOrBaseIdentifier;

					// For this deck the shown character is picked at random among real character
					// cards and stored so LoadNextEnneadCutout can continue the cycle from it.
					if (DeckIdentifier == "TheEnnead") {
						_cutoutChangeTimeout = EnneadCutoutChangeDuration;

						characterDefinition = deckDefinition.CardDefinitions.Where(c => c.IsCharacter && c.IsRealCard).TakeRandom(1, new System.Random()).First();
						_enneadCharacterCard = characterDefinition;
					}

					ResourceHelper.LoadCutoutTexture(ImageTexture, characterDefinition, deckDefinition, DeckDefinition.DeckKind.Ending, false);
					ResourceHelper.LoadCutoutTexture(EffectsTexture, characterDefinition, deckDefinition, DeckDefinition.DeckKind.Ending, true);
				}
			}
			
			StartCoroutine(MakeTexturesVisible());
			
			MusicHelper.EnsureMusicIsPlaying(musicTrackName, deckDefinition.Identifier);
			
			// Whichever view was active before is shown again for the new deck.
			if (ShowingCards) {
				ShowCards();
			} else {
				ShowText();
			}

			var promos = PromoHelper.UnlockedPromosForDeck(deckDefinition);
			// The variants button only appears when the deck has at least one unlocked promo.
			VariantsButton.gameObject.SetActive(promos.Count() > 0);

			var nextDeck = GetIdentifierAtRelativeIndex(1);
			if (NextButtonLabel != null) {
				NextButtonLabel.text = DeckDefinitionCache.GetDeckDefinition(nextDeck).Name;
			}
			var prevDeck = GetIdentifierAtRelativeIndex(-1);
			if (PreviousButtonLabel != null) {
				PreviousButtonLabel.text = DeckDefinitionCache.GetDeckDefinition(prevDeck).Name;
			}
		}

		/// <summary>
		/// Advances to the next real character card, wrapping from the last to the first (e.g. with
		/// 9 cards, index 8 goes to 0), slides the cutout right by its own width, swaps both
		/// textures while offscreen, waits 0.1 s and slides it back.
		/// </summary>
		private IEnumerator LoadNextEnneadCutout() {
			if (DeckIdentifier == "TheEnnead") {
				var deckDefinition = DeckDefinitionCache.GetDeckDefinition(DeckIdentifier);
				var cards = deckDefinition.CardDefinitions.Where(c => c.IsCharacter && c.IsRealCard);
				var index = cards.IndexOf(_enneadCharacterCard);
				// If IndexOf yields null, the null check falls through and the first card is used.
				if (index != null && index == cards.Count() - 1) {
					index = 0;
				} else {
					index = index + 1;
				}
				if (index != null) {
					_enneadCharacterCard =  cards.ElementAt((int) index);
				} else {
					_enneadCharacterCard = cards.First();
				}
				var onscreen = ImageTexture.transform.localPosition;
				var offscreen = onscreen + Vector3.right * ImageTexture.width;
				yield return
					StartCoroutine(HOTween.To(ImageTexture.transform, GameConstants.FadeOutDuration, "localPosition", offscreen, false, EaseType.EaseInQuad, 0f).WaitForCompletion());
				ResourceHelper.LoadCutoutTexture(ImageTexture, _enneadCharacterCard, deckDefinition, DeckDefinition.DeckKind.Ending, false);
				ResourceHelper.LoadCutoutTexture(EffectsTexture, _enneadCharacterCard, deckDefinition, DeckDefinition.DeckKind.Ending, true);
				yield return new WaitForSeconds(0.1f);
				yield return
					StartCoroutine(HOTween.To(ImageTexture.transform, GameConstants.FadeOutDuration, "localPosition", onscreen, false, EaseType.EaseOutQuad, 0f).WaitForCompletion());
			}
		}
		
		/// <summary>
		/// Waits two frame ends so the freshly assigned textures are in place, then fades the
		/// environment and character images from 0 to full alpha together.
		/// </summary>
		private IEnumerator MakeTexturesVisible() {
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			EffectsTexture.gameObject.SetActive(true);
			
			HOTween.To(EnvironmentTexture, GameConstants.DeckBrowserFadeInDuration, new TweenParms().Prop("alpha", 1.0f).Ease(EaseType.Linear));
			yield return
				StartCoroutine(HOTween.To(ImageTexture, GameConstants.DeckBrowserFadeInDuration, new TweenParms().Prop("alpha", 1.0f).Ease(EaseType.Linear)).WaitForCompletion());
		}

		/// <summary>
		/// Moves from the current deck by relativeIndex and wraps: with 30 decks, -1 from index 0
		/// gives 29 and +1 from 29 gives 0. Returns null when IndexOf yields null for the current
		/// identifier.
		/// </summary>
		private string GetIdentifierAtRelativeIndex(int relativeIndex) {
			string identifier = null;

			var index = AllDeckIdentifiers.IndexOf(DeckIdentifier);
			if (index != null) {
				// Wrapping only handles a step of one in either direction, which is all the
				// callers use.
				var relativeToWrapToIndex = (int) (index + relativeIndex);
				if (relativeToWrapToIndex < 0) {
					relativeToWrapToIndex = AllDeckIdentifiers.Count() - 1;
				} else if (relativeToWrapToIndex >= AllDeckIdentifiers.Count()) {
					relativeToWrapToIndex = 0;
				}
				identifier = AllDeckIdentifiers.ElementAtOrDefault(relativeToWrapToIndex);
			}

			return identifier;
		}

		private void ShowCards() {
			if (!LoadedCards) {
				CardLocation.RemoveAllCardViews();
				// A game holding only this deck, with the chosen promos, is built just to get its
				// card objects; the character cards are sorted first, then the rest by identifier.
				var game = new Game(new[]{DeckIdentifier}, false, _selectedPromoIdentifiers);
				var turnTaker = game.TurnTakers.First();
				var cards = turnTaker.GetAllCards(false)
					.OrderByDescending(c => c.IsCharacter)
					.ThenBy(c => c.Identifier);
				StartCoroutine(AddCards(cards));
				StartCoroutine(MakeCardsVisible());
			}
		}

		private IEnumerator AddCards(IEnumerable<Card> cards) {
			yield return StartCoroutine(CardLocation.AddCardViewsCoroutine(cards, false, false, false));
			// Set only after every card view is added, so an interrupted load is retried on the
			// next ShowCards.
			LoadedCards = true;
		}

		private IEnumerator MakeCardsVisible() {
			yield return new WaitForEndOfFrame();
			// Scrollbars are refreshed after one frame so the grid's new size is measured before
			// the panel fades in from the zero alpha Cleanup set.
			if (CardLocation.scrollView != null) {
				CardLocation.scrollView.UpdateScrollbars();
			}
			yield return new WaitForEndOfFrame();
			HOTween.To (CardsPanel, GameConstants.DeckBrowserFadeInDuration, new TweenParms ().Prop ("alpha", 1.0f).Ease (EaseType.Linear));
		}
		
		private void ShowText() {
			if (!LoadedText) {
				// Set at once so toggling back to the bio does not reload the same text.
				LoadedText = true;

				var characterDefinition = GetCharacterCard();

				string key;
				string name;
				// Name and text key come from the deck when there is no character card, from the
				// base card without a promo, and from the promo title and identifier otherwise.
				if (characterDefinition == null) {
					var deckDefinition = DeckDefinitionCache.GetDeckDefinition(DeckIdentifier);
					key = DeckIdentifier;
					name = deckDefinition.Name;
				} else if (characterDefinition.PromoIdentifier == null) { 
					name = characterDefinition.Title;
					key = characterDefinition.Identifier;
				} else {
					name = characterDefinition.PromoTitle;
					key = characterDefinition.PromoIdentifier;
				}
				NameLabel.text = name;
				ResourceHelper.LoadDeckBrowserText(VitalsLabel, DeckIdentifier, key, "Vitals");
				ResourceHelper.LoadDeckBrowserText(BioLabel, DeckIdentifier, key, "Bio");

				StartCoroutine(MakeTextVisible());
			}
        }
		/// <summary>
		/// The scroll view is reset after two frames, once the labels have their new text, and the
		/// scrollbars are updated again 0.2 s after the fade starts.
		/// </summary>
		private IEnumerator MakeTextVisible() {
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			TextScrollView.ResetPosition();
			HOTween.To(TextPanel, GameConstants.DeckBrowserFadeInDuration, new TweenParms().Prop("alpha", 1.0f).Ease(EaseType.Linear));
			yield return new WaitForSeconds(0.2f);
			TextScrollView.UpdateScrollbars();
		}

		/// <summary>
		/// Cycles base, first promo, next promos, then base again: with promos A and B, base goes
		/// to A, A to B, and B back to base. A stored promo that is not found in the unlocked list
		/// also falls back to base.
		/// </summary>
		public void VariantsPressed() {
			Analytics.LogDeckBrowserVariantsTapped(DeckIdentifier);
			
			string promoIdentifier;
			var deckDefinition = DeckDefinitionCache.GetDeckDefinition(DeckIdentifier);
			var promos = PromoHelper.UnlockedPromosForDeck(deckDefinition);
			if (_selectedPromoIdentifiers.ContainsKey(DeckIdentifier)) {
				promoIdentifier = _selectedPromoIdentifiers[DeckIdentifier];
				
				// Find the next promo
				var promo = promos.FirstOrDefault(d => d.PromoIdentifier == promoIdentifier);
				var promoIndex = promos.IndexOf(promo);
				if (promoIndex == promos.Count() - 1 || promoIndex == null) {
					// Wrap to base deck
					promoIdentifier = null;
				} else {
					// Use next promo
					promoIdentifier = promos.ElementAt((int) (promoIndex + 1)).PromoIdentifier;
				}
			} else {
				// Base deck is showing, use first promo
				promoIdentifier = promos.Select(d => d.PromoIdentifier).FirstOrDefault();
			}
			
			if (promoIdentifier == null) {
				_selectedPromoIdentifiers.Remove(DeckIdentifier);
			} else {
				_selectedPromoIdentifiers[DeckIdentifier] = promoIdentifier;
			}

			StopAllCoroutines();
			Cleanup();
			
			// Reloads in the same frame, unlike next/previous, after Cleanup has reset the panels
			// and tweens.
			LoadDeck();
		}
	}
}
