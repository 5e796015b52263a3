/*
 * Drives the pre-game setup screen, where the player chooses a villain, up to five heroes, an
 * environment, promo variants and the advanced flag, either alone or in a shared multiplayer room.
 * Start builds the card areas from a throwaway Game made of the allowed decks and may seed the
 * selection from launch parameters. Every user action passes through CardViewWasMoved,
 * VariantChanged, Randomize or ToggleAdvanced. Each of these edits the shared NewGameDataContainer
 * model and then calls UpdateViewToMatchModel to redraw the areas from it. In a room only the room
 * master writes the model to room properties, and every client rebuilds its model from those
 * properties in MultiplayerPropertiesChanged. The game starts through StartGame, which is guarded
 * so it runs once, and then fades the screen and pushes the next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.LoadBalancing;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.View;
using Holoville.HOTween;
using Unibill.Impl;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Handelabra.Sentinels.View
{
	/// <summary>
	/// Unity component for the setup scene. The public fields are wired in the inspector; the
	/// [NonSerialized] fields are runtime state that is rebuilt each time the scene runs.
	/// </summary>
	public class GameSetupViewController : MonoBehaviour
	{
		public AvailableDecksArea AvailableVillainsArea;
		public AvailableDecksArea AvailableHeroesArea;
		public AvailableDecksArea AvailableEnvironmentsArea;
		public DeckSelectionArea SelectedVillainArea;
		public DeckSelectionArea SelectedHeroesArea;
		public DeckSelectionArea SelectedEnvironmentArea;
		public Transform CardPrefab;
		public UIButton FightButton;
		public UILabel FightButtonLabel;
		public UILabel StatusLabel;
		public UILabel ErrorLabel;
		public UILabel FixedScenarioTitleLabel;
		public UIToggle AdvancedCheckbox;
		public UITexture EnvironmentBackgroundTexture;
		public UIRoot Root;
		public AudioListener Listener;
		public BackButton BackButton;
		public UIButton RandomButton;
		public UITabController TabController;
		public UIWidget MultiplayerInfoContainer;
		public UILabel RoomNameLabel;
		public UIGrid PlayerGrid;
		public UIButton ReadyButton;
		public UILabel ReadyButtonLabel;
		public GameObject PlayerMarkerPrefab;

		/// <summary>
		/// Built by UpdateAvailableCards from the allowed deck identifiers. Its turn takers and
		/// cards are the pool that the available areas show and that Randomize picks from.
		/// </summary>
		[NonSerialized]
		private Game _game;

		public delegate void FinishedSetupHandler ();
		public event FinishedSetupHandler OnFinishedSetup;

		/// <summary>
		/// Identifier most recently passed to UpdateEnvironmentBackground. Update compares the
		/// model against it each frame, so a fade and reload starts only when the chosen
		/// environment actually changes.
		/// </summary>
		[NonSerialized]
		private	string _loadedEnvironmentBackgroundIdentifier = string.Empty;
		
		/// <summary>
		/// Marker belonging to this client, remembered by AddPlayerMarker so that ToggleReady can
		/// refresh it when the ready state flips.
		/// </summary>
		[NonSerialized]
		private UIPlayerMarker LocalPlayerMarker;

		public Transform FullEnvironmentCardPrefab;
        public Transform FullHeroCharacterCardPrefab;
        public Transform FullVillainCharacterCardPrefab;
        public Transform CardBodyBoxPrefab;
        public Transform HeroCardBodyBoxPrefab;
        public Transform AbilityCardBodyItemPrefab;
        public TextAsset ProductData;

        /// <summary>
        /// Last value read from the room's C0 property. Null means it has not been read yet, and
        /// UpdateRequiredExpansions uses that to skip the refresh on the first read.
        /// </summary>
        [NonSerialized]
        private string _requiredExpansionIdentifiers = null;

        /// <summary>
        /// Set once StartGame begins. From then on further start attempts are ignored, and
        /// OnDestroy no longer leaves the room while the next scene loads.
        /// </summary>
        private bool _startingGame = false;

		/// <summary>
		/// Yields the three available areas in a fixed order: villains, heroes, environments.
		/// UpdateRequiredExpansions uses it to scan every card on offer.
		/// </summary>
		public IEnumerable<AvailableDecksArea> AllAvailableAreas
		{
			get
			{
				return new AvailableDecksArea[] { AvailableVillainsArea, AvailableHeroesArea, AvailableEnvironmentsArea };
			}
		}

		/// <summary>
		/// Assigns the static prefabs of the card view and card body factories before any card view
		/// is created, so the small-card prefabs all share the one CardPrefab.
		/// </summary>
		private void Awake()
		{
			UICardViewFactory.SmallCharacterHPCardPrefab = CardPrefab;
			UICardViewFactory.SmallEnvironmentCardPrefab = CardPrefab;
			UICardViewFactory.SmallEnvironmentHPCardPrefab = CardPrefab;
			UICardViewFactory.SmallCardFlippedPrefab = CardPrefab;
			UICardViewFactory.SmallHeroCardPrefab = CardPrefab;
			UICardViewFactory.SmallHeroHPCardPrefab = CardPrefab;
			UICardViewFactory.SmallVillainCardPrefab = CardPrefab;
			UICardViewFactory.SmallVillainHPCardPrefab = CardPrefab;

            UICardViewFactory.FullEnvironmentCardPrefab = FullEnvironmentCardPrefab;
            UICardViewFactory.FullHeroCharacterCardPrefab = FullHeroCharacterCardPrefab;
            UICardViewFactory.FullVillainCharacterCardPrefab = FullVillainCharacterCardPrefab;
            UICardBodyFactory.CardBodyBoxPrefab = CardBodyBoxPrefab;
            UICardBodyFactory.HeroCardBodyBoxPrefab = HeroCardBodyBoxPrefab;
            UICardBodyFactory.AbilityCardBodyItemPrefab = AbilityCardBodyItemPrefab;

            // In a room, a non-master, or anyone in a fixed scenario, opens on the second tab,
            // because those players may not pick the villain or environment.
            if (MultiplayerManager.IsInRoom)
            {
                if (!MultiplayerManager.IsRoomMaster || MultiplayerManager.IsFixedScenario)
                {
                    TabController.InitialTabIndex = 1;
                }
            }
		}

		private void Start()
		{
			// The cast keeps only the low 32 bits of the file time, which is enough to vary the
			// seed between runs.
			UnityEngine.Random.seed = (int)DateTime.Now.ToFileTimeUtc();

			// Orders the selected hero grid by the model's hero list through SortSelectedHeroes,
			// so dragging heroes to reorder them in the model also reorders their views.
			SelectedHeroesArea.Grid.onCustomSort += SortSelectedHeroes;
			Resources.UnloadUnusedAssets();
			GC.Collect();

			// Must run before any multiplayer or launch-parameter handling, because those steps
			// select cards in the areas this call fills.
			UpdateAvailableCards();

			MusicHelper.EnsureMusicIsPlaying (GameConstants.MainMenuMusicID);

			// Multiplayer setup runs in this order: layout first, then event subscriptions, then
			// the local hero choice, then a first load of the room properties, and finally one
			// marker for each player already in the room.
			if (MultiplayerManager.IsInRoom)
			{
				// show the multiplayer info container
				MultiplayerInfoContainer.gameObject.SetActive(true);

				// turn off the fight button, since it is not needed in multiplayer
				FightButton.gameObject.SetActive(false);

				// Each available area gets its right edge anchored to the multiplayer info panel
				// so the two do not overlap.
				AdjustAvailableAreaForMultiplayer(AvailableVillainsArea);
				AdjustAvailableAreaForMultiplayer(AvailableHeroesArea);
				AdjustAvailableAreaForMultiplayer(AvailableEnvironmentsArea);

				ErrorLabel.rightAnchor.target = MultiplayerInfoContainer.transform;
				ErrorLabel.rightAnchor.relative = 0;
				ErrorLabel.rightAnchor.absolute = -30;
				ErrorLabel.ResetAndUpdateAnchors();

				SubscribeEvents();

				// Called after SubscribeEvents, so that the property change or control request
				// this may trigger is handled by this screen.
				MultiplayerManager.ChooseQuickPlayHero();

				// Called directly once so the model reflects the room's current state, instead of
				// waiting for the next property change event.
				MultiplayerPropertiesChanged();

				foreach (Player player in MultiplayerManager.Instance.Client.CurrentRoom.Players.Values)
				{
					AddPlayerMarker(player);
				}

				MultiplayerManager.SetPlayerProfileProperties();

				// A fixed scenario hides every tab button and shows the scenario title taken from
				// the periodical that the model's PeriodicalObjectID points to.
				if (MultiplayerManager.IsFixedScenario)
				{
					foreach (UIButton tabButton in TabController.TabButtons)
					{
						tabButton.gameObject.SetActive(false);
					}

					Periodical periodical = ScenarioManager.GetPeriodicalByID(NewGameDataContainer.Instance.PeriodicalObjectID);

					FixedScenarioTitleLabel.gameObject.SetActive(true);
					FixedScenarioTitleLabel.text = string.Format("weekly one-shot: {0}", periodical.Title.ToLower());
				}
			}

			// A non-null result holds key/value parameters addressed to this scene. Each deck
			// named in them is kept only if DLCHelper reports it both purchased and downloaded.
			Dictionary<string, string> urlParts = CustomURLHelper.GetParametersForAction ("screen", Application.loadedLevelName, true);
			if (urlParts != null)
			{
				NewGameDataContainer newgame = NewGameDataContainer.Instance;

				// use contains first, since we can dynamically remove some of these
				if (urlParts.ContainsKey ("villain"))
				{
					string villainIdentifier = urlParts["villain"];
					if (DLCHelper.IsDeckPurchased (villainIdentifier) && DLCHelper.IsDeckDownloaded (villainIdentifier))
					{
						newgame.VillainIdentifier = villainIdentifier;
					}
				}
				
				if (urlParts.ContainsKey ("heroes"))
				{
					string[] heroIdentifiers = urlParts["heroes"].Split (',');
					// Unknown or unowned hero identifiers are dropped silently. For example, with
					// "a,b,c" where only a and c are owned, the hero list becomes [a, c].
					var purchasedHeroIdentifiers = from h in heroIdentifiers where DLCHelper.IsDeckPurchased (h) && DLCHelper.IsDeckDownloaded (h) select h;
					newgame.HeroIdentifiers = purchasedHeroIdentifiers.ToList ();
				}
				
				if (urlParts.ContainsKey ("environment"))
				{
					string environmentIdentifier = urlParts["environment"];
					if (DLCHelper.IsDeckPurchased (environmentIdentifier) && DLCHelper.IsDeckDownloaded (environmentIdentifier))
					{
						newgame.EnvironmentIdentifier = environmentIdentifier;
					}
				}
				
				if (urlParts.ContainsKey ("advanced"))
				{
					// Any value other than exactly "1" turns advanced mode off.
					newgame.IsAdvanced = urlParts["advanced"] == "1";
				}

				// handle promos last
				// loop over each of the set_identifier's they sent to see if it's a promo
				foreach (string identifier in newgame.TurnTakerIdentifiers)
				{
					// Promo parameters are keyed by deck identifier, so a promo is looked up only
					// for decks already chosen by the assignments above, and it is kept only if
					// that promo is unlocked.
					if (urlParts.ContainsKey(identifier))
					{
						string cardIdentifier = urlParts[identifier];
						if (PromoHelper.IsPromoUnlocked(cardIdentifier, true))
						{
							newgame.PromoIdentifiers[identifier] = urlParts[identifier];
						}
					}
				}
				
				// The areas are redrawn only when parameters were present. Without them the view
				// keeps what UpdateAvailableCards produced.
				UpdateViewToMatchModel();
			}

			// Listeners are told only after the areas, the multiplayer state and any launch
			// parameters have been applied.
			if (OnFinishedSetup != null)
			{
				OnFinishedSetup();
			}
		}

		/// <summary>
		/// Rebuilds the available areas. cardsToUpdate limits which existing cards are cleared and
		/// which new cards are added, so a partial refresh leaves all other card views alone. Null
		/// means refresh everything.
		/// </summary>
		public void UpdateAvailableCards(Func<Card, bool> cardsToUpdate = null)
		{
			DLCHelper.InitializeProductDataModel(ProductData);
            IEnumerable<string> availableCharacters = DLCHelper.AllPlayableDeckIdentifiers;

			// In a fixed scenario the decks offered are exactly that scenario's turn takers.
			// Otherwise they are every playable deck, minus, in a room, the decks of any expansion
			// missing from the room's C0 list.
			if (MultiplayerManager.IsFixedScenario)
			{
				Debug.Log ("Using a fixed set of available decks");
				string scenarioID = MultiplayerManager.GetRoomProperty<string>("C8");
				var periodical = ScenarioManager.GetPeriodicalByID(scenarioID);
				Scenario scenario = periodical.Scenario;
				availableCharacters = scenario.TurnTakerIdentifiers;
			}
			else
			{
				Debug.Log ("Using all available decks");
				if (MultiplayerManager.IsInRoom && DLCHelper.ProductDataModel != null)
				{
					// take out expansions that the room master doesn't have
					IEnumerable<string> requiredExpansions = MultiplayerManager.GetRoomCommaSeparatedProperty("C0");
					foreach (Expansion expansion in DLCHelper.ProductDataModel.AllExpansions)
					{
						if (!requiredExpansions.Contains(expansion.Identifier))
						{
							availableCharacters = availableCharacters.Except(expansion.DeckIdentifiers);
						}
					}
				}
			}

			Debug.Log("Available decks: " + availableCharacters.ToRecursiveString(", "));

			// Creates a fresh Game each call. Its cards are what the area views display, and
			// Randomize later reads _game.TurnTakers from it.
			_game = new Game(availableCharacters, false);

			if (cardsToUpdate == null)
			{
				cardsToUpdate = (c => true);
			}
			
			// Villain character cards are reduced to distinct owners and then to each owner's
			// CharacterCard, so a villain with several character cards still shows once.
			var availableVillains = (from c in _game.OrderedCardsInPlay where c.IsVillain && c.IsCharacter select c.Owner).Distinct().Select(tt => tt.CharacterCard);
			var availableVillainsFiltered = from c in availableVillains where cardsToUpdate(c) select c;
			AvailableVillainsArea.ClearAvailableCards(cardsToUpdate);
			AvailableVillainsArea.AddCards(availableVillainsFiltered, false, VariantChanged);
			AvailableVillainsArea.OnCardViewWasMoved += CardViewWasMoved;

			var availableHeroes = from c in _game.OrderedCardsInPlay where c.IsHero && c.IsCharacter select c;
			var availableHeroesFiltered = from c in availableHeroes where cardsToUpdate(c) select c;
			AvailableHeroesArea.ClearAvailableCards(cardsToUpdate);
			AvailableHeroesArea.AddCards(availableHeroesFiltered, false, VariantChanged);
			AvailableHeroesArea.OnCardViewWasMoved += CardViewWasMoved;

			// Environments have no character card, so the top card of each environment deck stands
			// in for it. The true second argument to AddCards is only ever passed for
			// environments.
			var availableEnvironments = from t in _game.TurnTakers where t.IsEnvironment select t.Deck.TopCard;
			var availableEnvironmentsFiltered = from e in availableEnvironments where cardsToUpdate(e) select e;
			AvailableEnvironmentsArea.ClearAvailableCards(cardsToUpdate);
			AvailableEnvironmentsArea.AddCards(availableEnvironmentsFiltered, true, VariantChanged);
			AvailableEnvironmentsArea.OnCardViewWasMoved += CardViewWasMoved;
		}

		/// <summary>
		/// Anchors the area's right edge 5 units left of the multiplayer panel, then re-resolves
		/// the anchors of the area and of both scroll bar parts so they pick up the new layout at
		/// once.
		/// </summary>
		private void AdjustAvailableAreaForMultiplayer(AvailableDecksArea area)
		{
			UIWidget widget = area.GetComponent<UIWidget>();
			widget.rightAnchor.target = MultiplayerInfoContainer.transform;
			widget.rightAnchor.relative = 0;
			widget.rightAnchor.absolute = -5;
			widget.ResetAndUpdateAnchors();
			area.ScrollView.horizontalScrollBar.backgroundWidget.ResetAndUpdateAnchors();
			area.ScrollView.horizontalScrollBar.foregroundWidget.ResetAndUpdateAnchors();
		}

		/// <summary>
		/// Only subscribes while in a room. Each handler here is undone in UnsubscribeEvents.
		/// </summary>
		private void SubscribeEvents()
		{
			if (MultiplayerManager.IsInRoom)
			{
				MultiplayerManager.Instance.Client.OnPropertiesChanged += MultiplayerPropertiesChanged;
				MultiplayerManager.Instance.Client.OnPlayerLeft += MultiplayerPlayerLeft;
				MultiplayerManager.Instance.Client.OnPlayerJoined += MultiplayerPlayerJoined;
				MultiplayerManager.Instance.Client.OnRequestStartControllingHero += HandleOnRequestStartControllingHero;
				MultiplayerManager.Instance.Client.OnRequestStopControllingHero += HandleOnRequestStopControllingHero;
				MultiplayerManager.Instance.Client.OnRequestChangeHeroVariant += HandleOnRequestChangeHeroVariant;
			}
		}

		/// <summary>
		/// Guarded by Initialized and a non-null client rather than IsInRoom, so the handlers still
		/// come off after the room has been left.
		/// </summary>
		private void UnsubscribeEvents()
		{
			if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
			{
				MultiplayerManager.Instance.Client.OnPropertiesChanged -= MultiplayerPropertiesChanged;
				MultiplayerManager.Instance.Client.OnPlayerLeft -= MultiplayerPlayerLeft;
				MultiplayerManager.Instance.Client.OnPlayerJoined -= MultiplayerPlayerJoined;
				MultiplayerManager.Instance.Client.OnRequestStartControllingHero -= HandleOnRequestStartControllingHero;
				MultiplayerManager.Instance.Client.OnRequestStopControllingHero -= HandleOnRequestStopControllingHero;
				MultiplayerManager.Instance.Client.OnRequestChangeHeroVariant -= HandleOnRequestChangeHeroVariant;
			}
		}

		private void OnDestroy()
		{
			if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
			{
				UnsubscribeEvents();
				// If the scene is closed other than by starting a game, such as by going back, the
				// player leaves the room.
				if (!_startingGame && MultiplayerManager.IsInRoom)
				{
					MultiplayerManager.LeaveRoom();
				}
			}
		}

		/// <summary>
		/// Coroutine that waits one second, presses Random, waits another second, then presses
		/// Fight.
		/// </summary>
		private IEnumerator StressTest()
		{
			yield return new WaitForSeconds(1);

			RandomClick();

			yield return new WaitForSeconds(1);

			FightClick();
		}

		/// <summary>
		/// Runs every frame. It syncs the background with the chosen environment and, in a room,
		/// refreshes the room name, the advanced toggle, orphaned heroes, required expansions and
		/// whether the ready button is enabled.
		/// </summary>
		private void Update()
		{
			// update the background
			string identifier = NewGameDataContainer.Instance.EnvironmentIdentifier;
			if (identifier != _loadedEnvironmentBackgroundIdentifier)
			{
				_loadedEnvironmentBackgroundIdentifier = identifier;
				StartCoroutine(UpdateEnvironmentBackground(identifier));
			}

			if (MultiplayerManager.IsInRoom)
			{
				RoomNameLabel.text = MultiplayerManager.RoomName;

				bool enableAdvanced = true;
				// Advanced is editable only by the master, only before they mark themselves ready,
				// and never in a fixed scenario.
				if (!MultiplayerManager.IsRoomMaster || MultiplayerManager.IsLocalPlayerReady || MultiplayerManager.IsFixedScenario)
				{
					enableAdvanced = false;
				}
				AdvancedCheckbox.GetComponent<UIButton>().isEnabled = enableAdvanced;

				// if a player has left the room, check to be sure that no heroes are orphaned
				if (MultiplayerManager.IsRoomMaster)
				{
					// Only the master cleans up heroes orphaned by a departed player. It removes
					// them, redraws, and pushes the new model to the room so that the other
					// clients follow.
					var orphanedHeroes = MultiplayerManager.GetOrphanedHeroes();
					if (orphanedHeroes.Count() > 0)
					{
						foreach (string hero in orphanedHeroes)
						{
							Debug.Log("Returning orphaned hero: " + hero);
							NewGameDataContainer.Instance.RemoveHero(hero);
						}

						UpdateViewToMatchModel();
						SelectedHeroesArea.NeedReposition = true;
						AvailableHeroesArea.NeedReposition = true;

						SetMultiplayerPropertiesFromModel();
					}

					UpdateRequiredExpansions();
				}
                
				// update the ready button
				bool isFullySpecified = true;

				// The ready button needs the master to have both a villain and an environment
				// selected, and needs every player, master included, to control at least one hero.
				if (MultiplayerManager.IsRoomMaster)
				{
					if (SelectedVillainArea.SelectedCards.Count() == 0 || SelectedEnvironmentArea.SelectedCards.Count() == 0)
					{
						isFullySpecified = false;
					}
				}

				if (isFullySpecified)
				{
					if (MultiplayerManager.GetHeroesControlledByPlayer().Count() == 0)
					{
						isFullySpecified = false;
					}
				}

				ReadyButton.isEnabled = isFullySpecified;
			}
		}

		/// <summary>
		/// Compares the C0 room property with the cached copy. When it changes after the first
		/// read, it drops every selected turn taker whose expansion is no longer listed, and then
		/// rebuilds the affected available cards.
		/// </summary>
		private void UpdateRequiredExpansions()
		{
			string newRequiredExpansions = MultiplayerManager.GetRoomProperty<string>("C0");
			if (_requiredExpansionIdentifiers != newRequiredExpansions)
			{
				bool newIdentifiers = true;
				// The first read only records the value, because Start has just built the areas
				// from the same property.
				if (_requiredExpansionIdentifiers == null)
				{
					newIdentifiers = false;
				}

				_requiredExpansionIdentifiers = newRequiredExpansions;

				// if the required expansion identifiers change, be sure to update the view
				if (newIdentifiers)
				{
					// Finds each selected turn taker's card among the cards now sitting in the
					// selection grids. A turn taker is removed only if its card belongs to an
					// expansion and that expansion identifier is not found in the new property
					// string.
					var oldTurnTakerIdentifiers = NewGameDataContainer.Instance.TurnTakerIdentifiers;
					var availableCards = from t in AllAvailableAreas.SelectMany(a => a.SelectionArea.Grid.GetChildList()) select t.GetComponent<GameSetupCardView>().UICardView.Card;
					foreach (var ttID in oldTurnTakerIdentifiers)
					{
						Card oldTurnTakerCard = availableCards.Where(c => c.Owner is TurnTaker && (c.Owner as TurnTaker).Identifier == ttID).FirstOrDefault();
						if (oldTurnTakerCard != null && !string.IsNullOrEmpty(oldTurnTakerCard.ParentDeck.ExpansionIdentifier))
						{
							if (!(_requiredExpansionIdentifiers.Contains(oldTurnTakerCard.ParentDeck.ExpansionIdentifier)))
							{
								RemoveTurnTakerFromMultiplayerGame(NewGameDataContainer.Instance, ttID, oldTurnTakerCard.ParentDeck.Kind == DeckDefinition.DeckKind.Hero);
							}
						}
					}

					UpdateViewToMatchModel();
					// The filter refreshes cards from expansions that are no longer listed, and
					// cards whose deck is not on offer in any area. Cards that are still valid
					// keep their existing views.
					UpdateAvailableCards((c) =>
	                {
	                    return (c.ParentDeck.ExpansionIdentifier != null && !_requiredExpansionIdentifiers.Contains(c.ParentDeck.ExpansionIdentifier)) || !AllAvailableAreas.SelectMany(a => a.AvailableCards).Select(card => card.ParentDeck.Identifier).Contains(c.ParentDeck.Identifier);	
	                });
				}
			}
		}

		/// <summary>
		/// Comparer for the selected hero grid. It ranks views by where their object name appears
		/// in the model's hero list. With heroes [x, y, z], a view named z sorts after one named x.
		/// A name that is not in the list gets -1 and sorts first.
		/// </summary>
		private int SortSelectedHeroes(UnityEngine.Transform x, UnityEngine.Transform y)
		{
			int retVal = 0;

			if( x == y )
				return retVal;

			int xIndex = NewGameDataContainer.Instance.HeroIdentifiers.IndexOf(x.name);
			int yIndex = NewGameDataContainer.Instance.HeroIdentifiers.IndexOf(y.name);

			if( xIndex < yIndex )
			{
				retVal = -1;
			}
			else if( xIndex > yIndex )
			{
				retVal = 1;
			}

			return retVal;
		}

		/// <summary>
		/// Fades the background texture out, then either loads the new environment's texture and
		/// fades it back in, or unloads the texture when no environment is chosen. Each step waits
		/// for the one before it to finish.
		/// </summary>
		private IEnumerator UpdateEnvironmentBackground(string identifier)
		{
			if (EnvironmentBackgroundTexture != null)
			{
				// hide the environment background
				yield return StartCoroutine(HOTween.To (
					EnvironmentBackgroundTexture,
					GameConstants.FadeOutDuration,
					new TweenParms().Prop("alpha", 0f).Ease (EaseType.Linear)
				).WaitForCompletion());

				if (!string.IsNullOrEmpty(identifier))
				{
					// load the new environment
					yield return StartCoroutine(ResourceHelper.LoadEnvironmentStartOfGameTextureAsync(this, EnvironmentBackgroundTexture, identifier));

					// show the environment background
					yield return StartCoroutine(HOTween.To (
						EnvironmentBackgroundTexture,
						GameConstants.FadeInDuration,
						new TweenParms().Prop("alpha", 1f).Ease (EaseType.Linear)
					).WaitForCompletion());
				}
				else
				{
					MemoryHelper.UnloadTexture(EnvironmentBackgroundTexture);
				}
			}
		}

		/// <summary>
		/// Makes sure the selected area is empty.
		/// </summary>
		/// <param name="area">Area.</param>
		private void ResetSelection(DeckSelectionArea area, bool forceReposition)
		{
			Debug.Log ("Reset Selection");
			// Each child is parented back to the source table and its parent is marked as changed,
			// so NGUI recomputes panel membership for the moved widget.
			foreach (Transform child in area.Grid.GetChildList ())
			{
				child.parent = area.SourceArea.Table.transform;
				NGUITools.MarkParentAsChanged (child.gameObject);
			}
			
			// forceReposition lays both containers out immediately. Otherwise they are only
			// flagged, and NGUI repositions them on its next update.
			if (forceReposition)
			{
				area.Grid.Reposition();
				area.SourceArea.Table.Reposition();
			}
			else
			{
				area.Grid.repositionNow = true;
				area.SourceArea.Table.repositionNow = true;
			}
		}

		/// <summary>
		/// Resets all selections back to their source areas
		/// </summary>
		private void ResetAllSelections(bool forceReposition)
		{
			ResetSelection(SelectedVillainArea, forceReposition);
			ResetSelection(SelectedHeroesArea, forceReposition);
			ResetSelection(SelectedEnvironmentArea, forceReposition);
		}

		/// <summary>
		/// In a room the Fight action toggles readiness instead, and the game starts once everyone
		/// is ready. Playing alone, it validates and starts at once.
		/// </summary>
		public void FightClick()
		{
			if (MultiplayerManager.IsInRoom)
			{
				ToggleReady();
			}
			else
			{
				ValidateAndStartGame();
			}
		}

		/// <summary>
		/// Flips this player's "r" property, restyles the ready button for the new state, and
		/// disables Random while ready. It then refreshes the player markers and checks whether
		/// everyone is now ready.
		/// </summary>
		private void ToggleReady()
		{
			bool ready = !MultiplayerManager.IsLocalPlayerReady;
			MultiplayerManager.SetPlayerProperty("r", ready);

			if (ready)
			{
				Analytics.LogEvent ("Multiplayer SetupGame Unready");

				ReadyButtonLabel.text = "not ready!";
				ReadyButton.defaultColor = GameConstants.GreenButtonColor;
				ReadyButton.hover = GameConstants.GreenButtonHoverColor;
				ReadyButton.pressed = GameConstants.GreenButtonPressedColor;

				if (!AreAllPlayersReady())
				{
					ErrorLabel.gameObject.SetActive(true);
					ErrorLabel.text = "Ready to start once the other players are ready. To make changes, press Not Ready.";
				}
			}
			else
			{
				Analytics.LogEvent ("Multiplayer SetupGame Ready");

				ReadyButtonLabel.text = "ready!";
				ReadyButton.defaultColor = GameConstants.RedButtonColor;
				ReadyButton.hover = GameConstants.RedButtonHoverColor;
				ReadyButton.pressed = GameConstants.RedButtonPressedColor;
				ErrorLabel.gameObject.SetActive(false);
			}

			// Random stays disabled while ready, so the selection cannot change under a ready
			// flag.
			RandomButton.enabled = !ready;

			if (LocalPlayerMarker != null)
			{
				LocalPlayerMarker.UpdateDisplayFromPlayer();
			}
			SelectedHeroesArea.SelectedGameSetupCardViews.ForEach (v => v.UpdatePlayerMarker ());

			// The player who becomes ready last triggers the start check here. Everyone else
			// reaches it through MultiplayerPropertiesChanged.
			StartMultiplayerGameIfReady();
		}

		/// <summary>
		/// The model's Validate returns null when the setup is playable, or otherwise an error
		/// message. The error label is shown or hidden to match, and an error sound plays on
		/// failure.
		/// </summary>
		private bool ValidateGame()
		{
			string validationError = NewGameDataContainer.Instance.Validate();

			ErrorLabel.gameObject.SetActive(validationError != null);
			if (validationError != null)
			{
				ErrorLabel.text = validationError;
				EffectsHelper.PlayErrorEffect();
			}

			return validationError == null;
		}

		/// <summary>
		/// Runs at most once per scene. It freezes all inputs, hides any full card, keeps the model
		/// alive across the scene load and begins the fade-out.
		/// </summary>
		private void StartGame()
		{
			if (!_startingGame)
			{
				Debug.Log("Starting game with "+ NewGameDataContainer.Instance.TurnTakerIdentifiers.ToRecursiveString(", "));

				if (MultiplayerManager.IsInRoom)
				{
					Analytics.LogMultiplayerGameStarted();
				}

				_startingGame = true;

				FightButton.isEnabled = false;
				ReadyButton.isEnabled = false;
				SelectedVillainArea.GetComponent<UIButton>().isEnabled = false;
				SelectedHeroesArea.GetComponent<UIButton>().isEnabled = false;
				SelectedEnvironmentArea.GetComponent<UIButton>().isEnabled = false;

				UIFullCardPanel.Instance.HideFullCard(false);

				// The model holds the chosen setup for the next scene, so it must outlive this
				// scene's objects.
				DontDestroyOnLoad (NewGameDataContainer.Instance);

				StartCoroutine(FadeOutAndContinue());
			}
		}

		private bool ValidateAndStartGame()
		{
			bool valid = ValidateGame();
			if (valid)
			{
				StartGame();
			}
			return valid;
		}

		/// <summary>
		/// Stops the music and plays the start sound. Every widget except the environment
		/// background fades out over MusicFadeOutTime. Then the next scene is pushed: the game
		/// intro, loaded additively with this scene's listener turned off, or the loading screen.
		/// </summary>
		private IEnumerator FadeOutAndContinue()
		{
			MusicHelper.StopMusic ();
			EffectsHelper.PlayEffect(GameConstants.GameStartSoundID);

			UIRoot root = FindObjectOfType<UIRoot>();
			UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
			// One TweenParms instance is shared by all the tweens, because every widget gets the
			// same alpha target and ease.
			TweenParms parms = new TweenParms().Prop("alpha", 0f).Ease (EaseType.Linear);
			foreach (UIWidget widget in widgets)
			{
				if (widget != EnvironmentBackgroundTexture)
				{
					HOTween.To (widget, GameConstants.MusicFadeOutTime, parms);
				}
			}

			yield return new WaitForSeconds (GameConstants.MusicFadeOutTime);

			// destroy full card panel so things like card mouseover stop getting called
			Destroy (UIFullCardPanel.Instance);
			
			// destroy back button so escape doesn't go back while loading
			Destroy (BackButton);

			// The intro is shown unless the player preference under ShowGameIntroKey has turned it
			// off. Its default comes from ShowGameIntroDefaultValue.
			if (PlayerPrefsX.GetBool(GameConstants.ShowGameIntroKey, GameConstants.ShowGameIntroDefaultValue))
			{
				MenuController.PushViewControllerAdditive ("GameIntro");
				Listener.enabled = false;
			}
			else
			{
				MenuController.PushViewController("Loading");
			}
		}

		public void StatusTweenFinished()
		{
		}

		/// <summary>
		/// _randomizing blocks a second Randomize coroutine while one is running. _randomizeTimeout
		/// counts down the seconds left to wait for the room to confirm a hero change.
		/// </summary>
		private bool _randomizing = false;
		private float _randomizeTimeout = 0.0f;

		/// <summary>
		/// Starts Randomize unless one is already running. The flag is cleared at the end of
		/// Randomize.
		/// </summary>
		public void RandomClick()
		{
			if (!_randomizing)
			{
				_randomizing = true;

				StartCoroutine(Randomize());
			}
		}


		/// <summary>
		/// Fills in a random setup. Alone or as master, it fills whatever is missing, or everything
		/// when nothing or everything was chosen. A non-master may randomize only their own heroes.
		/// Adding and removing heroes through the room may take several frames, so this is a
		/// coroutine.
		/// </summary>
		private IEnumerator Randomize()
		{
			bool masterOrSolo = false;

			string oldStatusLabelText = StatusLabel.text;

			bool randomizeVillain = true;
			bool randomizeEnvironment = true;
			bool randomizeHeroes = true;
			// The integer overload excludes the upper bound, so this picks 3, 4 or 5 heroes.
			int numHeroes = Random.Range(3, 6);

			NewGameDataContainer newgame = NewGameDataContainer.Instance;

			if (MultiplayerManager.IsInRoom)
			{
				// if multiplayer, randomize what's selected by my player
				List<string> myHeroes = newgame.HeroIdentifiers.Where( h => MultiplayerManager.IsControllingHero(h) ).ToList();

				// The master of a fixed scenario does not count as masterOrSolo here, so the
				// scenario's villain and environment are never rerolled.
				if (MultiplayerManager.IsRoomMaster && !MultiplayerManager.IsFixedScenario)
				{
					masterOrSolo = true;

					// The master rerolls everything only when villain, environment and their own
					// heroes are all present. Otherwise only the missing parts are filled.
					if (!newgame.HasVillain || !newgame.HasEnvironment || myHeroes.Count == 0)
					{
						// if the master has something already, randomly only pick what is missing
						randomizeVillain = !newgame.HasVillain;
						randomizeEnvironment = !newgame.HasEnvironment;
						randomizeHeroes = myHeroes.Count == 0;
					}
				}

				if (randomizeHeroes)
				{
					// remove the heroes we are asking for before randomizing
					List<string> heroesToRemove = myHeroes;
					// Rerolling replaces this player's heroes one for one, with at least one. A
					// player who held two heroes gets two new ones.
					numHeroes = Math.Max(heroesToRemove.Count, 1);
					foreach (string hero in heroesToRemove)
					{
						RemoveTurnTakerFromMultiplayerGame(newgame, hero, true);
					}

					if (!masterOrSolo)
					{
						// wait for them to be removed
						StatusLabel.text = "Removing heroes...";
						// A non-master waits up to five seconds for the room to confirm that their
						// heroes were released. On timeout numHeroes becomes 0, so no heroes are
						// added afterwards.
						_randomizeTimeout = 5.0f;
						while (heroesToRemove.Any( h => MultiplayerManager.IsControllingHero(h) ))
						{
							yield return null;

							_randomizeTimeout -= Time.deltaTime;
							if (_randomizeTimeout < 0.0f)
							{
								Debug.LogWarning("Randomizer timed out waiting to remove heroes!");
								numHeroes = 0;
								break;
							}
						}
					}
				}
			}
			else
			{
				masterOrSolo = true;
                // Alone with a partial setup, only the gaps are filled. With nothing chosen, or a
                // complete setup, the model is cleared and everything is rolled again.
                if (newgame.TurnTakerIdentifiers.Count() > 0 && !newgame.IsFullySpecified)
				{
					// if we've got at least partial info, choose whatever is left
					randomizeVillain = !newgame.HasVillain;
					randomizeEnvironment = !newgame.HasEnvironment;

					if (newgame.HasEnoughHeroes)
					{
						numHeroes = 0;
					}
					else
					{
						// Tops up to the rolled count. With a roll of 4 and 2 heroes already
						// chosen, 2 more are added.
						numHeroes -= newgame.HeroIdentifiers.Count;
					}

                    Debug.Log("Randomizing villain: " + randomizeVillain + " environment: " + randomizeEnvironment + " heroes: " + numHeroes);

				}
				else
				{
                    Debug.Log("Randomizing everything!");

					newgame.ResetIdentifiers();
				}
			}

			if (masterOrSolo)
			{
				if (randomizeVillain)
				{
					IEnumerable<string> availableVillains = _game.TurnTakers.Where(t => t.IsVillain).Select(t => t.Identifier);

					string villain = null;
					// Picks uniformly among the villain turn takers of _game, so only decks
					// allowed by UpdateAvailableCards can come up.
					int villainIndex = UnityEngine.Random.Range(0, availableVillains.Count());
					villain = availableVillains.ElementAt(villainIndex);
					DeckDefinition villainDefinition = DeckDefinitionCache.GetDeckDefinition(villain);

					newgame.VillainIdentifier = villain;

					IEnumerable<CardDefinition> villainPromos = PromoHelper.UnlockedPromosForDeck(villainDefinition);
					// Range(0, n + 1) gives 0 for the base card and k for promo k - 1. With two
					// unlocked promos, the values 0, 1 and 2 each have a one in three chance.
					int villainPromoIndex = UnityEngine.Random.Range(0, villainPromos.Count() + 1);
					if (villainPromoIndex > 0)
					{
						CardDefinition promo = villainPromos.ElementAt(villainPromoIndex-1);
						newgame.PromoIdentifiers[villain] = promo.PromoIdentifier;
					}
				}

				if (randomizeEnvironment)
				{
					IEnumerable<string> availableEnvironments = _game.TurnTakers.Where(t => t.IsEnvironment).Select(t => t.Identifier);

					string environment = null;
					int environmentIndex = UnityEngine.Random.Range(0, availableEnvironments.Count());
					environment = availableEnvironments.ElementAt(environmentIndex);

					newgame.EnvironmentIdentifier = environment;
				}
			}

			if (randomizeHeroes)
			{
				List<string> availableHeroes = _game.TurnTakers.Where(t => t.IsHero && !newgame.HeroIdentifiers.Contains(t.Identifier)).Select(t => t.Identifier).ToList();
				// Caps the total at five heroes. With 4 already chosen and a roll of 3, only 1 is
				// added.
				if (numHeroes + newgame.HeroIdentifiers.Count > 5)
				{
					numHeroes = 5 - newgame.HeroIdentifiers.Count;
				}

				int chosenHeroes = 0;
				Debug.Log("Randomizer choosing " + numHeroes);

				// Each pick is removed from the pool, so the same hero is never picked twice. The
				// loop also stops early if the hero list is already full.
				while(chosenHeroes < numHeroes)
				{
					Debug.Log("Chosen " + chosenHeroes + " so far");
					int index = UnityEngine.Random.Range(0, availableHeroes.Count);
					string identifier = availableHeroes.ElementAt(index);
					DeckDefinition definition = DeckDefinitionCache.GetDeckDefinition(identifier);

					if (newgame.HeroIdentifiers.Count < 5)
					{
						newgame.HeroIdentifiers.Add(identifier);
					}
					else
					{
						Debug.LogWarning("Randomizer tried to add more than 5 heroes!");
						break;
					}

					string promoIdentifier = null;
					if (!MultiplayerManager.IsFixedScenario)
					{
						IEnumerable<CardDefinition> promos = PromoHelper.UnlockedPromosForDeck(definition);
						// Outside a fixed scenario, each hero's variant is rolled the same way as
						// the villain's. In a fixed scenario, the promo already in the model for
						// that hero is reused.
						int promoIndex = UnityEngine.Random.Range(0, promos.Count() + 1);
						if (promoIndex > 0)
						{
							CardDefinition promo = promos.ElementAt(promoIndex-1);
							promoIdentifier = promo.PromoIdentifier;
							newgame.PromoIdentifiers[identifier] = promoIdentifier;
						}
					}
					else if (newgame.PromoIdentifiers.ContainsKey(identifier))
					{
						promoIdentifier = newgame.PromoIdentifiers[identifier];
					}


					// Kept inside the loop so that later draws cannot pick this hero again.
					availableHeroes.Remove(identifier);
					chosenHeroes++;
					
					if (MultiplayerManager.IsInRoom)
					{
						MultiplayerManager.StartControllingHero(identifier, promoIdentifier);

						if (!masterOrSolo)
						{
							// wait for our hero add to be confirmed
							StatusLabel.text = "Adding heroes...";
							// A non-master waits up to five seconds for the room to confirm
							// control of each hero before picking the next one.
							_randomizeTimeout = 5.0f;
							while (!MultiplayerManager.IsControllingHero(identifier))
							{
								yield return null;
								
								_randomizeTimeout -= Time.deltaTime;
								if (_randomizeTimeout < 0.0f)
								{
									Debug.LogWarning("Randomizer timed out waiting to add hero! Stopping.");
									// break only leaves the waiting loop. Setting numHeroes to 0
									// also ends the outer loop, since chosenHeroes is never below
									// 0.
									numHeroes = 0;
									break;
								}
							}
						}
					}
				}
			}

			// A non-master outside a fixed scenario skips the redraw here. Their view updates when
			// the room echoes the change through MultiplayerPropertiesChanged.
			if (masterOrSolo || MultiplayerManager.IsFixedScenario)
			{
				UpdateViewToMatchModel();
				SetMultiplayerPropertiesFromModel();
				Debug.Log("Randomized model: " + NewGameDataContainer.Instance.ToString());
			}

			StatusLabel.text = oldStatusLabelText;
			_randomizing = false;
		}

		/// <summary>
		/// Drops the turn taker from the model. In a room, a hero is also released so the room
		/// knows the player no longer controls it.
		/// </summary>
		private void RemoveTurnTakerFromMultiplayerGame(NewGameDataContainer newgame, string turnTakerIdentifier, bool isHero)
		{
			newgame.RemoveTurnTaker(turnTakerIdentifier);
			if (MultiplayerManager.IsInRoom)
			{
				if (isHero)
				{
					MultiplayerManager.StopControllingHero(turnTakerIdentifier);
				}
			}
		}

		/// <summary>
		/// Makes every available area select exactly the cards for the model's turn takers, with
		/// the promo variant recorded for each, and sets the advanced checkbox from the model. A
		/// fixed scenario forces the listed promos to show.
		/// </summary>
		private void UpdateViewToMatchModel()
		{
			IEnumerable<string> turnTakerIdentifiers = NewGameDataContainer.Instance.TurnTakerIdentifiers;
			var promoIdentifiers = NewGameDataContainer.Instance.PromoIdentifiers;
			bool forcePromos = MultiplayerManager.IsFixedScenario;

            AvailableVillainsArea.EnsureCorrectIdentifiersAreSelected(turnTakerIdentifiers, promoIdentifiers, forcePromos);
            AvailableHeroesArea.EnsureCorrectIdentifiersAreSelected(turnTakerIdentifiers, promoIdentifiers, forcePromos);
            AvailableEnvironmentsArea.EnsureCorrectIdentifiersAreSelected(turnTakerIdentifiers, promoIdentifiers, forcePromos);

			AdvancedCheckbox.value = NewGameDataContainer.Instance.IsAdvanced;
		}

		/// <summary>
		/// Calls RefreshVariant on every GameSetupCardView in the scene, so a newly unlocked
		/// variant appears on cards that already exist.
		/// </summary>
		public void OnVariantUnlocked()
		{
			Debug.Log ("OnVariantUnlocked");
			GameSetupCardView[] views = FindObjectsOfType<GameSetupCardView> ();
			foreach (GameSetupCardView view in views)
			{
				Debug.Log ("Calling refresh variant on " + view, view);
				view.RefreshVariant ();
			}
		}


		/// <summary>
		/// Handles a card view that was moved to or from the selection, by drag or by click. It
		/// applies the move to the model according to the card's kind and this player's role, then
		/// redraws, repositions both areas and, as master, publishes the result.
		/// </summary>
		public void CardViewWasMoved(AvailableDecksArea area, UICardView cardView, bool isSelected, int? originalIndex = null, bool dragged = false)
		{
			Debug.Log("CardViewWasMoved: " + cardView.name + " toSelected: " + isSelected + " dragged: " + dragged, cardView);

			NewGameDataContainer model = NewGameDataContainer.Instance;

			if (cardView != null)
			{
				// The drag is ignored when an unselected card is dropped back inside its own
				// available table, which is found by a child named after the deck identifier.
				string identifier = cardView.Card.ParentDeck.Identifier;

				// don't let non-selected cards be moved in available area, as this causes problems with handling promos
				if (!isSelected && dragged && !model.TurnTakerIdentifiers.Contains(identifier) && area.Table.transform.FindChild(identifier) != null)
				{
					Debug.Log("Ignoring drag of non-selected card in available area");
					return;
				}

				// Villain and environment changes are applied only alone or by the master. A
				// deselection passes null, which clears the slot.
				if (cardView.Card.IsVillain)
				{
					if (!MultiplayerManager.IsInRoom || MultiplayerManager.IsRoomMaster)
					{
						model.SetVillainFromCard(isSelected ? cardView.Card : null);
					}
				}
				else if (cardView.Card.IsEnvironment)
				{
					if (!MultiplayerManager.IsInRoom || MultiplayerManager.IsRoomMaster)
					{
						model.SetEnvironmentFromCard(isSelected ? cardView.Card : null);
					}
				}
				else if (cardView.Card.IsHero)
				{
					List<string> oldHeroIdentifiers = NewGameDataContainer.Instance.HeroIdentifiers;

					string promoIdentifier = null;
					if (cardView.Card.IsPromoCard)
					{
						// The promo is kept when it is unlocked, or always in a fixed scenario,
						// where the scenario decides the variants.
						bool isPromoUnlocked = PromoHelper.IsPromoUnlocked(cardView.Card.Definition.PromoIdentifier, true) || MultiplayerManager.IsFixedScenario;
						if (isPromoUnlocked)
						{
							promoIdentifier = cardView.Card.Definition.PromoIdentifier;
						}
					}
					
					if (isSelected)
					{
						int? specificIndex = null;
						// In a scenario, a hero's position comes from the scenario's own hero
						// order, not from where the card was dropped.
						if (!string.IsNullOrEmpty(model.PeriodicalObjectID))
						{
							Periodical periodical = ScenarioManager.GetPeriodicalByID(model.PeriodicalObjectID);
							specificIndex = periodical.Scenario.Heroes.IndexOf(identifier).Value;
						}

						if (dragged)
						{
							if (oldHeroIdentifiers.Count > 0)
							{
								// Without a scenario, the drop index is the count of existing
								// heroes before the first slot lying to the right of the drop
								// point. With heroes [a, b, c] and a drop between a and b, the
								// index is 1.
								Transform closestExistingSlot = null;
								if (!string.IsNullOrEmpty(model.PeriodicalObjectID))
								{
									Periodical periodical = ScenarioManager.GetPeriodicalByID(model.PeriodicalObjectID);
									specificIndex = periodical.Scenario.Heroes.IndexOf(identifier).Value;
								}
								else
								{
									specificIndex = 0;
									foreach (string hero in oldHeroIdentifiers)
									{
										closestExistingSlot = SelectedHeroesArea.Grid.transform.FindChild(hero);
										if (closestExistingSlot != null)
										{
											if (cardView.transform.localPosition.x < closestExistingSlot.localPosition.x)
											{
												break;
											}
										}
										specificIndex++;
									}
								}

								if (oldHeroIdentifiers.Contains(identifier))
								{
									// if it's a multiplayer room master, the hero can be a reordered if it was already added
									if (!MultiplayerManager.IsInRoom || MultiplayerManager.IsRoomMaster)
									{
										// Reorders a hero that is already selected by removing it
										// and reinserting it before the hero that held the target
										// index. When no hero is at that index, it goes to the
										// end.
										int oldIndex = oldHeroIdentifiers.IndexOf(identifier);
										if (oldIndex != specificIndex.GetValueOrDefault() || specificIndex.HasValue == false)
										{
											string neighbor = oldHeroIdentifiers.ElementAtOrDefault(specificIndex.Value);
											// remove it and re-insert it
											oldHeroIdentifiers.Remove(identifier);
											if (neighbor != null)
											{
												int i = oldHeroIdentifiers.IndexOf(neighbor);
												oldHeroIdentifiers.Insert(i, identifier);
											}
											else
											{
												oldHeroIdentifiers.Add(identifier);
											}
										}
									}
								}
								else
								{
									// not in multiplayer
									if (!MultiplayerManager.IsInRoom)
									{
										NewGameDataContainer.Instance.AddHeroFromCard(cardView.Card, specificIndex);

										// remove excess from selection, if needed
										if (oldHeroIdentifiers.Count > SelectedHeroesArea.MaxItems)
										{
											// When playing alone and a drag overflows the grid,
											// the hero in the slot the card was dropped next to is
											// pushed back to the available area.
											NewGameDataContainer.Instance.RemoveHero(closestExistingSlot.name);
											AvailableHeroesArea.AddItem(closestExistingSlot);
										}
									}
									else // multiplayer
									{
										// In a room a new hero is added only while there is space,
										// and control of it is claimed from the room at the same
										// time.
										if (oldHeroIdentifiers.Count < SelectedHeroesArea.MaxItems)
										{
											NewGameDataContainer.Instance.AddHeroFromCard(cardView.Card, specificIndex);
											MultiplayerManager.StartControllingHero(identifier, promoIdentifier);
										}
									}
								}
							}
							else
							{
								// no other heroes exist to sort with - this is the only dragged hero
								NewGameDataContainer.Instance.AddHeroFromCard(cardView.Card, null);
								MultiplayerManager.StartControllingHero(identifier, promoIdentifier);
							}
						}
						else
						{
							// selected via click, which means add at end
							if (oldHeroIdentifiers.Contains(identifier))
							{
								Debug.LogWarning("Ignoring click selection of the same hero we already have.");
							}
							else if (!MultiplayerManager.IsInRoom)
							{
								// not multiplayer
								NewGameDataContainer.Instance.AddHeroFromCard(cardView.Card, specificIndex);

								// remove excess from selection, if needed
								if (oldHeroIdentifiers.Count > SelectedHeroesArea.MaxItems)
								{
									// When playing alone and a click overflows the grid, the hero
									// just before the new last one is removed, so the newly
									// clicked hero stays. With a limit of 5, [a,b,c,d,e] plus f
									// becomes [a,b,c,d,f].
									string newLast = oldHeroIdentifiers.ElementAt(oldHeroIdentifiers.Count - 2);
									NewGameDataContainer.Instance.RemoveHero(newLast);
									AvailableHeroesArea.AddItem(SelectedHeroesArea.Grid.transform.FindChild(newLast));
								}
							}
							else if (oldHeroIdentifiers.Count < SelectedHeroesArea.MaxItems) // multiplayer
							{
								NewGameDataContainer.Instance.AddHeroFromCard(cardView.Card, specificIndex);
								MultiplayerManager.StartControllingHero(identifier, promoIdentifier);
							}
						}
					}
					else
					{
						// check this first, because sometimes we remove things that aren't ours for notifications
						if (!MultiplayerManager.IsInRoom || MultiplayerManager.IsControllingHero(identifier))
						{
							// Deselecting by a non-owner leaves the model alone, because the
							// room's property update will remove the hero when its controller
							// releases it.
							NewGameDataContainer.Instance.RemoveHero(identifier);
							MultiplayerManager.StopControllingHero(identifier);
						}
					}
				}

				Debug.Log("Model: " + NewGameDataContainer.Instance.ToString());

				// The view is always redrawn from the model, so a move that was refused snaps
				// back.
				UpdateViewToMatchModel();
				area.NeedReposition = true;
				area.SelectionArea.NeedReposition = true;

				SetMultiplayerPropertiesFromModel();
			}
		}

		/// <summary>
		/// Only the master writes the setup to the room. The keys written here are the ones
		/// MultiplayerPropertiesChanged reads back.
		/// </summary>
		private void SetMultiplayerPropertiesFromModel()
		{
			if (MultiplayerManager.IsInRoom && MultiplayerManager.IsRoomMaster)
			{
				ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();

				// Villain under C3, environment under C4, comma-joined hero list under C1, promo
				// map as JSON under C5, and advanced flag under "a".
				props["C3"] = NewGameDataContainer.Instance.VillainIdentifier;
				props["C4"] = NewGameDataContainer.Instance.EnvironmentIdentifier;
				props["C1"] = NewGameDataContainer.Instance.HeroIdentifiers.ToRecursiveString(",");
				props["C5"] = NewGameDataContainer.Instance.PromoIdentifiers.toJson();
				props["a"] = NewGameDataContainer.Instance.IsAdvanced;

				Debug.Log("SetMultiplayerPropertiesFromModel: " + props);

				MultiplayerManager.SetRoomProperties(props);
			}
		}

		/// <summary>
		/// Rebuilds the whole model from room properties, so the room is the single source of truth
		/// for every client. It then checks required expansions, redraws, and checks whether the
		/// game can start.
		/// </summary>
		private void MultiplayerPropertiesChanged()
		{
			Debug.Log("MultiplayerPropertiesChanged");
			Debug.Log("Room properties: " + MultiplayerManager.Instance.Client.CurrentRoom.CustomProperties);

			NewGameDataContainer newgame = NewGameDataContainer.Instance;
			// The model is cleared first so that heroes and promos removed in the room do not
			// linger locally.
			newgame.ResetIdentifiers();

			// load up their changes into our model to reflect it
			newgame.VillainIdentifier = MultiplayerManager.GetRoomProperty<string>("C3");
			newgame.EnvironmentIdentifier = MultiplayerManager.GetRoomProperty<string>("C4");
			newgame.HeroIdentifiers.AddRange(MultiplayerManager.GetRoomCommaSeparatedProperty("C1"));
			Dictionary<string, object> promoObjects = MultiplayerManager.GetRoomSimpleJSONProperty("C5");
			foreach (string key in promoObjects.Keys)
			{
				NewGameDataContainer.Instance.PromoIdentifiers[key] = promoObjects[key] as string;
			}
			newgame.IsAdvanced = MultiplayerManager.GetRoomProperty<bool>("a");
			// Also copies the room's random seed and periodical id, so every client starts with
			// the same game data.
			newgame.RandomSeed = MultiplayerManager.GetRoomProperty<int> ("s");
			newgame.PeriodicalObjectID = MultiplayerManager.GetRoomProperty<string> ("C8");

			UpdateRequiredExpansions();
			UpdateViewToMatchModel();

			StartMultiplayerGameIfReady();
		}

		/// <summary>
		/// Markers are named by player ID in AddPlayerMarker, which lets the marker of the player
		/// who left be found by name here.
		/// </summary>
		private void MultiplayerPlayerLeft (int playerID, bool isComingBack, bool isInactive)
		{
			// remove their player marker
			Transform markerTransform = PlayerGrid.transform.FindChild(playerID.ToString());
			if (markerTransform != null)
			{
				PlayerGrid.RemoveChild(markerTransform);
				Destroy(markerTransform.gameObject);
			}
		}

		private void MultiplayerPlayerJoined(int playerID)
		{
			Player player = MultiplayerManager.Instance.Client.CurrentRoom.GetPlayer(playerID);
			AddPlayerMarker(player);
		}

		/// <summary>
		/// The three request handlers ignore their arguments and reload from room properties.
		/// </summary>
		private void HandleOnRequestStopControllingHero (int playerID, string heroIdentifier, string promoIdentifier)
		{
			MultiplayerPropertiesChanged();
		}

		private void HandleOnRequestStartControllingHero (int playerID, string heroIdentifier, string promoIdentifier)
		{
			MultiplayerPropertiesChanged();
		}

		private void HandleOnRequestChangeHeroVariant (int playerID, string heroIdentifier, string promoIdentifier)
		{
			MultiplayerPropertiesChanged();
		}

		/// <summary>
		/// Adds a marker for the player to the grid, names it by player ID, and queues a grid
		/// layout. The local player's marker is kept for ToggleReady.
		/// </summary>
		private UIPlayerMarker AddPlayerMarker(Player player)
		{
			GameObject markerGO = NGUITools.AddChild(PlayerGrid.gameObject, PlayerMarkerPrefab);
			markerGO.name = player.ID.ToString();
			UIPlayerMarker marker = markerGO.GetComponent<UIPlayerMarker>();
			marker.ConfigureWithPlayer(player);
			PlayerGrid.repositionNow = true;

			if (player.IsLocal)
			{
				LocalPlayerMarker = marker;
			}

			return marker;
		}

		/// <summary>
		/// Starts only when every player is ready and the setup validates. The master marks the
		/// room as started under C2. A non-master waits until HasGameStarted reports that mark
		/// before following.
		/// </summary>
		private void StartMultiplayerGameIfReady()
		{
			if (_startingGame)
			{
				// already leaving
				return;
			}

			if (AreAllPlayersReady())
			{
				bool gameValid = ValidateGame();
				if (gameValid)
				{
					bool readyToGo = false;
					if (MultiplayerManager.IsRoomMaster)
					{
						Debug.Log("Master is starting multiplayer game!");
						// Setting this property lets the other clients' HasGameStarted checks
						// succeed, so they follow the master into the game.
						MultiplayerManager.SetRoomProperty("C2", true);
						readyToGo = true;
					}
					else if (MultiplayerManager.HasGameStarted)
					{
						Debug.Log("Non-master is starting multiplayer game!");
						readyToGo = true;
					}

					if (readyToGo)
					{
						MultiplayerManager.SaveCurrentInfoForLastRoom ();
						// Events are unsubscribed before starting, so a later property change does
						// not run this path again during the scene change.
						UnsubscribeEvents();
						StartGame();
					}
				}
			}
		}

		/// <summary>
		/// True only with at least two players in the room and every one of them carrying a true
		/// "r" property. A player alone in a room is never ready to start.
		/// </summary>
		private bool AreAllPlayersReady()
		{
			var players = MultiplayerManager.Instance.Client.CurrentRoom.Players;

			// Counts every player in the room, this client included, so the local ready flag has
			// to be set too.
			return players.Count >= 2 && players.Values.All(p => MultiplayerManager.GetPlayerProperty<bool>("r", p));
		}

		/// <summary>
		/// Called when a card's variant changes. It acts only for decks already selected: it stores
		/// the promo if the promo is usable, or clears the stored one if not. It then publishes the
		/// change, directly as master or as a request to the master otherwise.
		/// </summary>
		private void VariantChanged(GameSetupCardView gameSetupCardView, Card card)
		{
			string deckIdentifier = card.ParentDeck.Identifier;
			if (NewGameDataContainer.Instance.TurnTakerIdentifiers.Contains(deckIdentifier))
			{
				string promoIdentifier = null;
				// A promo counts only if it is unlocked, or in a fixed scenario. A locked one
				// falls through to the branch that clears the stored variant.
				if (card.IsPromoCard && (PromoHelper.IsPromoUnlocked(card.Definition.PromoIdentifier, true) || MultiplayerManager.IsFixedScenario))
				{
					promoIdentifier = card.Definition.PromoIdentifier;
					NewGameDataContainer.Instance.PromoIdentifiers[deckIdentifier] = promoIdentifier;
				}
				else
				{
					// for some reason, the returned card might say yes to being a promo, but the corresponding
					// deck might not. thus, if it's locked, we want to display the version they have unlocked
					// specifically, rather than relying on the returned promo directly
					if (NewGameDataContainer.Instance.PromoIdentifiers.ContainsKey(deckIdentifier))
					{
						NewGameDataContainer.Instance.PromoIdentifiers.Remove(deckIdentifier);
					}
				}

				// A non-master cannot write room properties, so it sends a request instead. The
				// master's handler then reloads and publishes the change.
				if (MultiplayerManager.IsRoomMaster)
				{
					SetMultiplayerPropertiesFromModel();
				}
				else
				{
					MultiplayerManager.RequestChangeHeroVariant(deckIdentifier, promoIdentifier);
				}
			}
		}

		/// <summary>
		/// Copies the checkbox into the model and publishes it, which only takes effect as master
		/// in a room.
		/// </summary>
		public void ToggleAdvanced()
		{
			NewGameDataContainer.Instance.IsAdvanced = AdvancedCheckbox.value;
			SetMultiplayerPropertiesFromModel();
		}
	}

}
