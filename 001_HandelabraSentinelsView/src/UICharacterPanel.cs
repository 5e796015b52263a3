/*
 * Runs a turn taker's portrait panel. It builds character cutouts for that turn taker's cards in
 * play, moves the panel and its HUD, deck, discard and icon widgets to a chosen layout location,
 * and refreshes the HP and card count labels. ConfigureWithTurnTaker must run first: it sets
 * turnTaker and fills _cutouts, which UpdatePanelToTarget, SetRenderTextureEnabled and
 * UpdateCutoutDepths then walk. The "TheEnnead" turn taker also gets one hidden extra cutout.
 * WillPerformEnneadAction slides that cutout in over the shown one and then swaps their roles. A
 * flipped hero character card hides the HUD, the piles and the icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.View
{
	public class UICharacterPanel : MonoBehaviour
	{
		/// <summary>
		/// Depth step between stacked cutouts. Each new cutout's offset grows by this amount, and
		/// UpdateCutoutDepths shifts two cutouts by it in opposite directions.
		/// </summary>
		[NonSerialized] private const int DepthOffsetAmount = 10;

		[NonSerialized] public TurnTaker turnTaker;

		public UIAnimatedWidget animatedWidget;

		public UICardLocation cardLocation;

		public UICharacterPanelHUD characterPanelHud;

		public UIAnimatedWidget HPIconWidget;

		public UIAnimatedWidget CardsInPlayIconWidget;

		public UIAnimatedWidget CardsInHandIconWidget;

		public UIRenderTexturePanel renderTexturePanel;

		public UIAnimatedWidget discardPileWidget;

		public UIAnimatedWidget deckWidget;

		public UIDiscardPile discardPile;

		public UIDeck deckPile;

		private UICustomKeyBinding _binding;

		public UIFadePanel cardFadePanel;

		public BoxCollider myBoxCollider;

		public UICharacterPanelLocation CharacterPanelLocation;

		public GameObject cutoutPrefab;

		/// <summary>
		/// Off-screen cutout used only for "TheEnnead". After each slide it trades places with the
		/// cutout that was showing.
		/// </summary>
		[NonSerialized] private UICharacterCutout _enneadTemporaryCutout;

		/// <summary>
		/// Card last requested through WillPerformEnneadAction, or found in the journal at setup. A
		/// repeat request for the same card skips the animation.
		/// </summary>
		[NonSerialized] private Card _currentEnneadCard;

		/// <summary>
		/// Non-null while an Ennead slide is running. Later requests wait on it, so the slides play
		/// one at a time.
		/// </summary>
		[NonSerialized] private Card _animatingEnneadCard;

		/// <summary>
		/// One cutout per card. ConfigureWithTurnTaker rebuilds it, and AnimateEnneadCutout reduces
		/// it to a single entry.
		/// </summary>
		[NonSerialized]
		private Dictionary<Card, UICharacterCutout> _cutouts = new Dictionary<Card, UICharacterCutout>();

		/// <summary>
		/// Looks up the UICustomKeyBinding on this object and caches it. If there is none, it
		/// returns null and looks again on the next access.
		/// </summary>
		public UICustomKeyBinding KeyBinding
		{
			get
			{
				if (_binding == null)
				{
					_binding = gameObject.GetComponent<UICustomKeyBinding>();
				}
				return _binding;
			}
		}

		/// <summary>
		/// Safe to call again for another turn taker, because it destroys and forgets the old
		/// cutouts before building new ones.
		/// </summary>
		public void ConfigureWithTurnTaker(TurnTaker turnTaker)
		{
			this.turnTaker = turnTaker;
			foreach (var cutout in _cutouts.Values)
			{
				NGUITools.Destroy(cutout.gameObject);
			}
			_cutouts.Clear();

			// Only character cards that are in play and not tucked under another card get a
			// cutout.
			IEnumerable<Card> cutoutCards = turnTaker.GetAllCards(false).Where(c => c.IsCharacter && c.IsInPlayAndNotUnderCard);
			// For "TheEnnead", the list is narrowed to cards that are not real cards, and a hidden
			// extra cutout is created for the slide animation.
			if (turnTaker.Identifier == "TheEnnead")
			{
				// Special handling for Ennead
				cutoutCards = cutoutCards.Where(c => !c.IsRealCard);
				_enneadTemporaryCutout = CreateCutout();
				_enneadTemporaryCutout.name = "Ennead Temporary Cutout";
				_enneadTemporaryCutout.MakeVisible(false, false);
			}

			// Offsets grow in enumeration order. Three cards get offsets 0, 10 and 20.
			var depthOffset = 0;
			foreach (var card in cutoutCards)
			{
				var cutout = CreateCutout();
				cutout.name = card.Identifier + " Cutout";
				cutout.Configure(card, depthOffset);
				_cutouts[card] = cutout;
				depthOffset += DepthOffsetAmount;
			}

			// Must come after the loop, because ConfigureInitialEnneadCutout reads the first entry
			// of _cutouts.
			if (turnTaker.Identifier == "TheEnnead")
			{
				ConfigureInitialEnneadCutout();
			}

			UpdateCutoutDepths();

			discardPile.MakeAvailableForDrop(false);
			// For a flipped hero, the HUD fades to alpha 0 and both piles are disabled.
			// UpdatePanelToTarget and CheckForFlipped keep this state afterwards.
			if (turnTaker.CharacterCard != null && turnTaker.IsHero && turnTaker.CharacterCard.IsFlipped)
			{
				characterPanelHud.GetComponent<UIWidget>().alpha = 0f;
				discardPile.gameObject.SetActive(false);
				deckPile.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Each cutout is a child of animatedWidget and snaps, without animating, to the panel
		/// widget's current frame.
		/// </summary>
		private UICharacterCutout CreateCutout()
		{
			var cutoutGo = NGUITools.AddChild(animatedWidget.gameObject, cutoutPrefab);
			var cutout = cutoutGo.GetComponent<UICharacterCutout>();
			cutout.animatedWidget.UpdateToTargetWidget(animatedWidget.animatedWidget, false, false, false);
			return cutout;
		}

		/// <summary>
		/// Returns null instead of throwing when a card has no cutout.
		/// </summary>
		public UICharacterCutout GetCutoutForCard(Card card)
		{
			if (_cutouts.ContainsKey(card))
			{
				return _cutouts[card];
			}
			return null;
		}

		/// <summary>
		/// Update the cutout depths to account for hero cards that are below the character card, such as
		/// The Chairman's Operative card.
		/// </summary>
		public void UpdateCutoutDepths()
		{
			// Acts only for "TheChairman" with more than one cutout, and only while the operative
			// card is flipped. It moves the operative's cutout one depth step down and the
			// character card's cutout one step up.
			if (_cutouts.Count > 1 && turnTaker.Identifier == "TheChairman")
			{
				// The Chairman portrait shows The Operative card
				// under the character card when it is flipped.
				var operative = turnTaker.GetCardByIdentifier("TheOperative");
				if (operative.IsFlipped)
				{
					var operativeCutout = _cutouts[operative];
					operativeCutout.ApplyDepthOffset(-DepthOffsetAmount);
					var characterCard = turnTaker.CharacterCard;
					var characterCutout = _cutouts[characterCard];
					characterCutout.ApplyDepthOffset(+DepthOffsetAmount);
				}
			}
		}
		
		/// <summary>
		/// Stores the location, then moves each sub-widget toward its counterpart in panelLocation;
		/// animated=false snaps them. A null HUD, deck or discard target disables that piece, while
		/// a null icon target leaves the icon where it is.
		/// </summary>
		public void UpdatePanelToTarget(UICharacterPanelLocation panelLocation, bool animated)
		{
			CharacterPanelLocation = panelLocation;
			
			if (myBoxCollider != null)
			{
				myBoxCollider.enabled = panelLocation.enableChildBoxCollider;
			}
			
			// The panel depth comes straight from the location, so panels stack in the order the
			// layout asks for.
			UIPanel panel = animatedWidget.GetComponent<UIPanel>();
			if (panel != null && panelLocation != null)
			{
				panel.depth = panelLocation.targetDepth;
			}
			
			if (animatedWidget != null && panelLocation.widget != null)
			{
				animatedWidget.UpdateToTargetWidget(panelLocation.widget, false, animated, false);
			}

			// temporarily turn this on so we can update it to its new location and cause updates to HUD hp and card counts
			if (characterPanelHud != null)
			{
				if (panelLocation.HUDlocation != null)
				{
					if (!turnTaker.IsHero || !turnTaker.CharacterCard.IsFlipped)
					{
						// True only when the HUD was inactive, so a HUD being switched on passes
						// true for updateNow.
						bool updateNow = !characterPanelHud.gameObject.activeSelf;
						characterPanelHud.gameObject.SetActive(true);
						characterPanelHud.animatedWidget.UpdateToTargetWidget(panelLocation.HUDlocation, false, animated, updateNow);
					}
					else
					{
						characterPanelHud.gameObject.SetActive(false);
					}

					// The keyboard hint follows the HUD. It is allowed to show when a HUD target
					// exists, and it is hidden and held hidden when there is none.
					if (KeyBinding != null)
					{
						KeyBinding.KeepKeyboardHintHidden = false;
						KeyBinding.ShowKeyboardHintIfPermitted();
					}
				}
				else
				{
					characterPanelHud.gameObject.SetActive(false);

					if (KeyBinding != null)
					{
						KeyBinding.KeepKeyboardHintHidden = true;
						KeyBinding.HideKeyboardHint();
					}
				}
			}
			
			if (discardPileWidget != null)
			{
				if (panelLocation.DiscardPileLocation != null)
				{
					// The same flip rule as the HUD applies: a flipped hero's discard pile stays
					// off even when a target exists.
					if (!turnTaker.IsHero || !turnTaker.CharacterCard.IsFlipped)
					{
						bool updateNow = false;
						discardPileWidget.gameObject.SetActive(true);
						discardPileWidget.UpdateToTargetWidget(panelLocation.DiscardPileLocation, false, animated, updateNow);
					}
					else
					{
						discardPileWidget.gameObject.SetActive(false);
					}
				}
				else
				{
					discardPileWidget.gameObject.SetActive(false);
				}
			}
			
			if (deckWidget != null)
			{
				if (panelLocation.DeckLocation != null)
				{
					if (!turnTaker.IsHero || !turnTaker.CharacterCard.IsFlipped)
					{
						bool updateNow = false;
						deckWidget.gameObject.SetActive(true);
						deckWidget.UpdateToTargetWidget(panelLocation.DeckLocation, false, animated, updateNow);
					}
					else
					{
						deckWidget.gameObject.SetActive(false);
					}
				}
				else
				{
					deckWidget.gameObject.SetActive(false);
				}
			}
			
			
			if (HPIconWidget != null && panelLocation.HPIconLocation != null)
			{
				HPIconWidget.UpdateToTargetWidget(panelLocation.HPIconLocation, false, animated, false);
			}
			
			if (CardsInPlayIconWidget != null && panelLocation.CardsInPlayIconLocation != null)
			{
				CardsInPlayIconWidget.UpdateToTargetWidget(panelLocation.CardsInPlayIconLocation, false, animated, false);
			}
			
			if (CardsInHandIconWidget != null && panelLocation.CardsInHandIconLocation != null)
			{
				CardsInHandIconWidget.UpdateToTargetWidget(panelLocation.CardsInHandIconLocation, false, animated, false);
			}

			// Every cutout takes the location's target cutout visibility and follows the main
			// widget's frame.
			foreach (var cutout in _cutouts.Values)
			{
				cutout.UpdateCutoutVisibility(panelLocation.targetCutout, animated);
				cutout.animatedWidget.UpdateToTargetWidget(panelLocation.widget, false, animated, false);
			}

			if (cardLocation != null)
			{
				if (panelLocation.cardAreaLocation != null)
				{
					cardLocation.gameObject.SetActive(true);

					var cardLocationWidget = cardLocation.GetComponent<UIWidget>();
					// Anchors the card area to fill the location's card area exactly, with
					// relative 0 on the bottom and left edges and 1 on the top and right edges.
					// The main widget gets the same anchors below.
					cardLocationWidget.bottomAnchor.target = panelLocation.cardAreaLocation.transform;
					cardLocationWidget.bottomAnchor.relative = 0.0f;
					cardLocationWidget.topAnchor.target = panelLocation.cardAreaLocation.transform;
					cardLocationWidget.topAnchor.relative = 1.0f;
					cardLocationWidget.leftAnchor.target = panelLocation.cardAreaLocation.transform;
					cardLocationWidget.leftAnchor.relative = 0.0f;
					cardLocationWidget.rightAnchor.target = panelLocation.cardAreaLocation.transform;
					cardLocationWidget.rightAnchor.relative = 1.0f;

					// Make sure to update the card location when the anchors are reset or Unity will get confused
					cardLocationWidget.ResetAnchors();

					cardLocation.mainWidget.bottomAnchor.target = panelLocation.cardAreaLocation.transform;
					cardLocation.mainWidget.bottomAnchor.relative = 0.0f;
					cardLocation.mainWidget.topAnchor.target = panelLocation.cardAreaLocation.transform;
					cardLocation.mainWidget.topAnchor.relative = 1.0f;
					cardLocation.mainWidget.leftAnchor.target = panelLocation.cardAreaLocation.transform;
					cardLocation.mainWidget.leftAnchor.relative = 0.0f;
					cardLocation.mainWidget.rightAnchor.target = panelLocation.cardAreaLocation.transform;
					cardLocation.mainWidget.rightAnchor.relative = 1.0f;

					// Make sure to update the card location when the anchors are reset or Unity will get confused
					cardLocation.mainWidget.ResetAnchors();

					// Only a hero turn taker has its play area synced into the card location. The
					// coroutine runs on this component.
					if (turnTaker is HeroTurnTaker)
					{
						var heroTurnTaker = turnTaker as HeroTurnTaker;
						var playArea = heroTurnTaker.PlayArea;
						StartCoroutine(cardLocation.SyncCardViewsToLocation(playArea, false, false));
					}
				}
				else
				{
					cardLocation.gameObject.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Shows the character card's hit points, or 0 when the value is null, because of
		/// GetValueOrDefault.
		/// </summary>
		internal void UpdateHP()
		{
			CheckForFlipped();
			
			if (turnTaker != null && turnTaker.CharacterCard != null)
			{
				characterPanelHud.hpLabel.text = turnTaker.CharacterCard.HitPoints.GetValueOrDefault().ToString();
			}
		}

		/// <summary>
		/// The deck count is not refreshed here; UpdateDeckHUD is called on its own.
		/// </summary>
		internal void UpdateCardCounts()
		{
			UpdateDiscardPileHUD();
			UpdateCardsInHandHUD();
			UpdateCardsInPlayHUD();
		}

		internal void UpdateDiscardPileHUD()
		{
			CheckForFlipped();
			
			if (turnTaker != null && discardPile != null)
			{
				discardPile.label.text = turnTaker.Trash.Cards.Count().ToString();
			}
		}
		
		internal void UpdateDeckHUD()
		{
			CheckForFlipped();
			
			if (turnTaker != null && deckPile != null)
			{
				deckPile.label.text = turnTaker.Deck.Cards.Count().ToString();
			}
		}
		
		internal void UpdateCardsInHandHUD()
		{
			CheckForFlipped();
			
			if (turnTaker is HeroTurnTaker && characterPanelHud != null)
			{
				int handCardCount = turnTaker.ToHero().Hand.Cards.Count();
				characterPanelHud.cardsInHandLabel.text = handCardCount.ToString();
			}
		}

		internal void UpdateCardsInPlayHUD()
		{
			CheckForFlipped();
			
			if (turnTaker != null && characterPanelHud != null)
			{
				// Counts every card of the turn taker that is in play, with true passed to
				// GetAllCards.
				int cardsInPlayCount = turnTaker.GetAllCards(true).Where(c => c.IsInPlay).Count();
				characterPanelHud.cardsInPlayLabel.text = cardsInPlayCount.ToString();
			}
		}

		/// <summary>
		/// Each Update* method calls this first, so the icons and the HUD alpha follow the hero
		/// character card's flip state. A non-hero, or a missing character card, leaves them
		/// unchanged.
		/// </summary>
		internal void CheckForFlipped()
		{
			if (turnTaker != null)
			{
				if (turnTaker.IsHero)
				{
					if (turnTaker.CharacterCard != null)
					{
						bool isNotFlipped = !turnTaker.CharacterCard.IsFlipped;
						HPIconWidget.gameObject.SetActive(isNotFlipped);
						CardsInHandIconWidget.gameObject.SetActive(isNotFlipped);
						CardsInPlayIconWidget.gameObject.SetActive(isNotFlipped);
						characterPanelHud.GetComponent<UIWidget>().alpha = (isNotFlipped) ? 1 : 0;
					}
				}
			}
		}

		/// <summary>
		/// Switches the render texture and every cutout's effects together.
		/// </summary>
		public void SetRenderTextureEnabled(bool isEnabled, bool animated = false)
		{
			renderTexturePanel.SetRenderTextureEnabled(isEnabled, animated);

			foreach (var cutout in _cutouts.Values)
			{
				cutout.EnableEffects(isEnabled);
			}
		}

		/// <summary>
		/// Cards slide in from the left by default, or from the right when the active turn phase
		/// belongs to a hero.
		/// </summary>
		private Vector3 DirectionForEnneadCard(Card card)
		{
			Vector3 direction = Vector3.left;
			if (card.Owner.Game.ActiveTurnPhase != null && card.Owner.Game.ActiveTurnPhase.IsHero)
			{
				direction = Vector3.right;
			}

			return direction;

		}

		/// <summary>
		/// Coroutine. If the card is already current, it does nothing. Otherwise it marks the card
		/// current at once, so repeat requests that arrive while waiting are ignored, then waits
		/// for any running slide before animating.
		/// </summary>
		public IEnumerator WillPerformEnneadAction(Card card)
		{
			if (_currentEnneadCard != card)
			{
				_currentEnneadCard = card;

				while (_animatingEnneadCard != null)
				{
					yield return null;
				}
				
				_animatingEnneadCard = card;
				yield return StartCoroutine(AnimateEnneadCutout(card, DirectionForEnneadCard(card)));
				_animatingEnneadCard = null;
			}
		}

		/// <summary>
		/// Places the temporary cutout one widget width off screen in the given direction and makes
		/// it visible. Over FadeOutDuration it tweens in while the current cutout tweens out to
		/// that same point. With a width of 200 and a direction of right, it starts 200 units to
		/// the right of its resting spot.
		/// </summary>
		private IEnumerator AnimateEnneadCutout(Card card, Vector3 direction)
		{
			Debug.Log("Showing " + card + " on temporary cutout", _enneadTemporaryCutout);
			var currentCutout = _cutouts.Values.First();

			_enneadTemporaryCutout.Configure(card, 1);
			_enneadTemporaryCutout.UpdateCutoutVisibility(CharacterPanelLocation.targetCutout, animated:false);
			_enneadTemporaryCutout.animatedWidget.UpdateToTargetWidget(CharacterPanelLocation.widget, false, false, false);

			var onscreenPosition = _enneadTemporaryCutout.transform.localPosition;
			var offScreenPosition = onscreenPosition + direction * _enneadTemporaryCutout.GetComponent<UIWidget>().width;

			_enneadTemporaryCutout.transform.localPosition = offScreenPosition;
			_enneadTemporaryCutout.MakeVisible(true, false);
			_enneadTemporaryCutout.GetComponent<UIWidget>().alpha = 1;

			HOTween.To(_enneadTemporaryCutout.transform, GameConstants.FadeOutDuration, "localPosition", onscreenPosition, false, EaseType.EaseInOutCubic, 0f);
			HOTween.To(currentCutout.transform, GameConstants.FadeOutDuration, "localPosition", offScreenPosition, false, EaseType.EaseInOutCubic, 0f);
			yield return new WaitForSeconds(GameConstants.FadeOutDuration);

			// Replace the card list with one cutout, effectively preserving the original before the animation
			_cutouts.Clear();
			// After the tween, the shown cutout becomes the only entry, keyed by the new card. The
			// cutout that slid away becomes the temporary one for the next swap.
			_cutouts[card] = _enneadTemporaryCutout;
			_enneadTemporaryCutout = currentCutout;
		}

		/// <summary>
		/// Scans the journal newest first and stops at the first entry that involves an active
		/// Ennead character. That can be a card play, a damage event (source checked before target)
		/// or a card-properties change. The card found is shown on the first cutout.
		/// </summary>
		private void ConfigureInitialEnneadCutout()
		{
			var currentCutout = _cutouts.Values.First();
			var journal = currentCutout.Card.Owner.Game.Journal;

			Card initialCard = null;
			
			foreach (var journalEvent in journal.Entries.Reverse())
			{
				if (journalEvent is PlayCardJournalEntry)
				{
					var playCardEvent = journalEvent as PlayCardJournalEntry;
					if (playCardEvent.CardPlayed != null && playCardEvent.CardPlayed.IsActiveEnneadCharacter)
					{
						initialCard = playCardEvent.CardPlayed;
						break;
					}
				}
				else if (journalEvent is DealDamageJournalEntry)
				{
					var dealDamageEvent = journalEvent as DealDamageJournalEntry;
					if (dealDamageEvent.SourceCard != null && dealDamageEvent.SourceCard.IsActiveEnneadCharacter)
					{
						initialCard = dealDamageEvent.SourceCard;
						break;
					}
					if (dealDamageEvent.TargetCard != null && dealDamageEvent.TargetCard.IsActiveEnneadCharacter)
					{
						initialCard = dealDamageEvent.TargetCard;
						break;
					}
				}
				else if (journalEvent is CardPropertiesJournalEntry)
				{
					var cardPropertiesEvent = journalEvent as CardPropertiesJournalEntry;
					if (cardPropertiesEvent.Card != null && cardPropertiesEvent.Card.IsActiveEnneadCharacter)
					{
						initialCard = cardPropertiesEvent.Card;
						break;
					}
				}
			}

			// With no match, the first cutout keeps its setup and _currentEnneadCard becomes null,
			// so the next action always animates.
			if (initialCard != null)
			{
				Debug.Log("Using initial ennead cutout: " + initialCard.Identifier);
				currentCutout.Configure(initialCard, 0);
				_enneadTemporaryCutout.Configure(null, 0);
			}

			_currentEnneadCard = initialCard;
		}
	}
}
