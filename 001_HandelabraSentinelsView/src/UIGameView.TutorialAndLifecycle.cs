/*
 * Runs the tutorial flow and the scene lifecycle of the game view. Start chooses how a Game is
 * built: a developer testing setup, a new-game container (which may be a tutorial), or a saved
 * continue file. It wraps that game in a GameController through SetupGameController, builds the
 * character panels and starts InitializeView. The tutorial coroutines run at phase changes and
 * around decisions; each asks _tutorialDataModel for matching popups or decisions and shows them
 * one at a time through TutorialPanel, and StopTutorial resets the prefs, the UI and undo.
 * LoadUndoFile tears down dialogs, coroutines and the controller, then rebuilds the controller
 * around the loaded game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public partial class UIGameView : MonoBehaviour
	{
		/// <summary>
		/// Gives Bunker, Legacy, Tachyon and TheWraith fixed four-card hands and stacks named cards
		/// onto their decks and onto the deck of the last turn taker, so the tutorial always plays
		/// from the same opening. These four heroes must be among setup.TurnTakerIdentifiers.
		/// </summary>
		private Game SetupTutorialGame(NewGameDataContainer setup, ref bool shouldStartGame)
		{
			Debug.Log("Setting up Tutorial Game");
			// This pref is saved so that when a continue file is loaded, Start can restore
			// tutorial mode from it.
			PlayerPrefsX.SetBool(GameConstants.IsPlayingTutorialKey, true);
			shouldStartGame = true;
			IsTutorialMode = true;
			// Runs after IsTutorialMode is set, so the AllowUndo(false) call inside it leaves the
			// undo button disabled.
			SetupTutorialInterface();
			Game game = new Game(setup.TurnTakerIdentifiers, setup.IsAdvanced, setup.PromoIdentifiers);
			HeroTurnTaker heroTurnTaker = game.FindTurnTaker("Bunker").ToHero();
			heroTurnTaker.ReplaceHand(new string[4] { "FlakCannon", "ExternalCombustion", "TurretMode", "MaintenanceUnit" });
			heroTurnTaker.StackDeck(new string[1] { "HeavyPlating" });
			HeroTurnTaker heroTurnTaker2 = game.FindTurnTaker("Legacy").ToHero();
			heroTurnTaker2.ReplaceHand(new string[4] { "BackFistStrike", "FlyingSmash", "TheLegacyRing", "NextEvolution" });
			heroTurnTaker2.StackDeck(new string[1] { "Fortitude" });
			HeroTurnTaker heroTurnTaker3 = game.FindTurnTaker("Tachyon").ToHero();
			heroTurnTaker3.ReplaceHand(new string[4] { "PushingTheLimits", "NimbleStrike", "SupersonicResponse", "LightspeedBarrage" });
			heroTurnTaker3.StackDeck(new string[4] { "AcceleratedAssault", "ResearchGrant", "BlindingSpeed", "SuckerPunch" });
			HeroTurnTaker heroTurnTaker4 = game.FindTurnTaker("TheWraith").ToHero();
			heroTurnTaker4.ReplaceHand(new string[4] { "ThrowingKnives", "UtilityBelt", "SutureSelf", "TrustFund" });
			heroTurnTaker4.StackDeck(new string[1] { "MegaComputer" });
			// This is the last entry in the game's turn-taker order; its deck gets these two cards
			// stacked.
			TurnTaker turnTaker = game.TurnTakers.Last();
			turnTaker.StackDeck(new string[2] { "VelociraptorPack", "VolcanicEruption" });
			return game;
		}

		private void SetupTutorialInterface()
		{
			AllowUndo(false);
			StopTutorialButton.gameObject.SetActive(true);
			TutorialPanel.gameObject.SetActive(true);
			_tutorialDataModel = new TutorialDataModel(TutorialJSON.text);
		}

		/// <summary>
		/// Uses GameController, so it can only run after SetupGameController has built the
		/// controller for the tutorial game.
		/// </summary>
		private void PerformPostGameStartTutorialSetup()
		{
			TurnTakerController controller = GameController.FindVillainTurnTakerController();
			controller.TurnTaker.StackDeck(new string[4] { "BladeBattalion", "HastenDoom", "PoweredRemoteTurret", "FleshRepairNanites" });
		}

		public IEnumerator ShowPregameTutorialPopup()
		{
			yield return StartCoroutine(TutorialPanel.ShowTutorialPopup(_tutorialDataModel.PregamePopup));
		}

		public IEnumerator HandleTutorialStartOfGame(bool beforeTransition)
		{
			// A null phase with round 0 is how the data model is asked for the popups that belong
			// to the start of the game, before any turn phase.
			IEnumerable<TutorialPopup> popups = _tutorialDataModel.FindPopupsForTurnPhase(null, 0, beforeTransition);
			foreach (TutorialPopup popup in popups)
			{
				yield return StartCoroutine(TutorialPanel.ShowTutorialPopup(popup));
			}
		}

		public IEnumerator HandleTutorialTurnPhaseChange(Engine.Controller.PhaseChangeAction action, bool beforeTransition)
		{
			Debug.Log("HandleTutorialTurnPhaseChange: " + action + ", before = " + beforeTransition);
			int round = GameController.Game.Round;
			// From round 3 onward the temporary hide button is allowed. Nothing in these methods
			// sets the flag back to false.
			if (round >= 3)
			{
				_tutorialAllowTemporaryHideButton = true;
			}
			// The end check runs before any popup lookup, so the phase that ends the tutorial
			// shows none of its own popups.
			if (_tutorialDataModel.HasTutorialEnded(action.ToPhase, round))
			{
				StopTutorial();
				yield break;
			}
			IEnumerable<TutorialPopup> popups = _tutorialDataModel.FindPopupsForTurnPhase(action.ToPhase, round, beforeTransition);
			foreach (TutorialPopup popup in popups)
			{
				yield return StartCoroutine(TutorialPanel.ShowTutorialPopup(popup));
				// A popup marked EndTutorial stops the tutorial once it has been dismissed. Any
				// later popups in the same list are still shown.
				if (popup.EndTutorial)
				{
					Analytics.LogEvent("Game Tutorial Completed");
					StopTutorial();
				}
			}
		}

		/// <summary>
		/// IsTutorialMode must be false before AllowUndo(true) runs, because AllowUndo enables the
		/// button only when not in tutorial mode. If the two were swapped, undo would stay disabled
		/// after the tutorial.
		/// </summary>
		private void StopTutorial()
		{
			PlayerPrefsX.SetBool(GameConstants.HasCompletedTutorialKey, true);
			PlayerPrefsX.SetBool(GameConstants.IsPlayingTutorialKey, false);
			IsTutorialMode = false;
			TutorialPanel.StopTutorial();
			StopTutorialButton.gameObject.SetActive(false);
			AllowUndo(true);
		}

		public IEnumerator HandleTutorialDecisionBefore(UIDecisionPresentation presentation)
		{
			// A display-only presentation gets a plain text popup built from its TutorialText.
			// When the popup ends it marks the message complete, and none of the decision
			// restrictions below are applied.
			if (presentation.TutorialDisplayOnly)
			{
				yield return StartCoroutine(TutorialPanel.ShowTutorialPopup(new TutorialPopup(TutorialImage.Image.Text, presentation.TutorialText, null)
				{
					OnEndActions = new List<Action>
					{
						delegate
						{
							presentation.IsTutorialDisplayOnlyMessageComplete = true;
						}
					}
				}));
				yield break;
			}
			IEnumerable<TutorialDecision> decisions = _tutorialDataModel.FindDecisions(GameController.Game, presentation.Decision);
			foreach (TutorialDecision tutorialDecision in decisions)
			{
				// Only one restriction applies per tutorial decision. A card identifier wins over
				// an answer index, and an answer index wins over restricting to skip.
				TutorialDecision decision = tutorialDecision;
				if (decision.RestrictCardIdentifier != null)
				{
					presentation.RestrictChoicesToIdentifier(decision.RestrictCardIdentifier, decision.InteractionHint, decision.EnforcedInteraction);
				}
				else if (decision.RestrictAnswerIndex.HasValue)
				{
					presentation.RestrictAnswerIndex(decision.RestrictAnswerIndex.Value, decision.InteractionHint, decision.EnforcedInteraction);
				}
				else if (decision.RestrictToSkip)
				{
					presentation.RestrictToSkip(decision.InteractionHint, decision.EnforcedInteraction);
				}
				// These two flags are only ever set to true here, so one matching tutorial
				// decision is enough to turn either on.
				if (decision.CanBeIgnored)
				{
					presentation.CanCloseBeforeCompleted = true;
				}
				if (decision.DisableButtons)
				{
					presentation.DisableButtons = true;
				}
				// With no SFX the loop moves on. Otherwise the SFX string is sent as an event to
				// every PlayMakerFSM on this object whose FSM is named "Audio".
				if (string.IsNullOrEmpty(decision.SFX))
				{
					continue;
				}
				PlayMakerFSM[] fsms = base.gameObject.GetComponents<PlayMakerFSM>();
				PlayMakerFSM[] array = fsms;
				foreach (PlayMakerFSM fsm in array)
				{
					if (fsm.Fsm.Name == "Audio")
					{
						fsm.SendEvent(decision.SFX);
					}
				}
			}
		}

		public IEnumerator HandleTutorialDecisionPopups(UIDecisionPresentation presentation)
		{
			IEnumerable<TutorialDecision> decisions = _tutorialDataModel.FindDecisions(GameController.Game, presentation.Decision);
			foreach (TutorialDecision decision in decisions)
			{
				foreach (TutorialPopup popup in decision.Popups)
				{
					yield return StartCoroutine(TutorialPanel.ShowTutorialPopup(popup));
				}
				// The tutorial is ended after the decision's popups are shown, not before.
				if (decision.EndTutorialAfter)
				{
					Analytics.LogEvent("Game Tutorial Completed");
					StopTutorial();
				}
			}
		}

		public IEnumerator HandleTutorialDecisionSelectionPopups(UIDecisionPresentation presentation)
		{
			IEnumerable<TutorialDecision> tutorialDecisions = _tutorialDataModel.FindDecisions(GameController.Game, presentation.Decision);
			foreach (TutorialDecision tutorialDecision in tutorialDecisions)
			{
				foreach (TutorialPopup popup in tutorialDecision.SelectionPopups)
				{
					// Completed is checked before each popup. Once the player answers, the
					// remaining selection popups are skipped, and each later decision's loop
					// breaks on its first check as well.
					if (presentation.Decision.Completed)
					{
						break;
					}
					yield return StartCoroutine(TutorialPanel.ShowTutorialPopup(popup));
				}
			}
		}

		public IEnumerator HandleTutorialDecisionAfter(UIDecisionPresentation presentation)
		{
			// The flags are ORed across all matching decisions, so one ClearPopupsAfter is enough
			// and the popups are cleared only once.
			bool shouldClear = false;
			IEnumerable<TutorialDecision> decisions = _tutorialDataModel.FindDecisions(GameController.Game, presentation.Decision);
			foreach (TutorialDecision decision in decisions)
			{
				shouldClear |= decision.ClearPopupsAfter;
			}
			if (shouldClear)
			{
				yield return StartCoroutine(TutorialPanel.ClearPopups());
			}
		}

		public IEnumerator HandleTutorialSpecialActionEvent(TutorialSpecialAction specialAction, string parameter = null)
		{
			IEnumerable<TutorialSpecialActionEvent> events = _tutorialDataModel.FindSpecialActionEvents(GameController.Game, specialAction, parameter);
			foreach (TutorialSpecialActionEvent actionEvent in events)
			{
				// An event with no interaction hint removes any current hint arrow before its
				// popups are shown.
				if (actionEvent.InteractionHint == TutorialInteractionHint.None)
				{
					RemoveTutorialHintArrow();
				}
				foreach (TutorialPopup popup in actionEvent.Popups)
				{
					yield return StartCoroutine(TutorialPanel.ShowTutorialPopup(popup));
				}
			}
		}

		public void StopTutorialPressed()
		{
			StopTutorial();
		}

		/// <summary>
		/// When no hint is passed, the presentation's own hint is used. Trash and Meanwhile ignore
		/// the passed view and anchor to the active hero's discard pile or to the hidden-decision
		/// button. None, and any unlisted value, leave original null, so only the old arrow is
		/// removed.
		/// </summary>
		public void ShowTutorialHintArrow(GameObject view, UIDecisionPresentation presentation, TutorialInteractionHint? interactionHint = null)
		{
			GameObject original = null;
			if (!interactionHint.HasValue)
			{
				interactionHint = presentation.TutorialInteractionHint;
			}
			switch (interactionHint.Value)
			{
			case TutorialInteractionHint.SingleClick:
				original = AnimatedArrowSingleClickPrefab;
				break;
			case TutorialInteractionHint.DoubleClick:
				original = AnimatedArrowDoubleClickPrefab;
				break;
			case TutorialInteractionHint.DragUp:
				original = AnimatedArrowDragUpPrefab;
				break;
			case TutorialInteractionHint.Trash:
				original = AnimatedArrowSingleClickPrefab;
				view = Instance.heroLayout.ActiveHeroPanelLocation.DiscardPileLocation.gameObject;
				break;
			case TutorialInteractionHint.Meanwhile:
				original = AnimatedArrowSingleClickPrefab;
				view = Instance.ShowHiddenDecisionDialogButton.gameObject;
				break;
			case TutorialInteractionHint.None:
				original = null;
				break;
			}
			// The current arrow is removed through RemoveTutorialHintArrow before a new one is
			// created.
			if (ActiveArrow != null)
			{
				RemoveTutorialHintArrow();
			}
			if (original != null)
			{
				// NGUITools.AddChild instantiates the prefab under TutorialPanel, and the arrow's
				// UIWidget is then anchored to the target view so it follows it.
				ActiveArrow = NGUITools.AddChild(TutorialPanel.gameObject, original);
				UIWidget component = ActiveArrow.GetComponent<UIWidget>();
				component.SetAnchor(view.gameObject);
			}
		}

		public void RemoveTutorialHintArrow()
		{
			// Only acts in tutorial mode; outside it, ActiveArrow is left as it is.
			if (IsTutorialMode && ActiveArrow != null)
			{
				UnityEngine.Object.Destroy(ActiveArrow);
				ActiveArrow = null;
			}
		}

		public bool ShouldRestrictFullCardPanel()
		{
			// Applies only on Legacy's turn in round 1 of the tutorial, the same window in which
			// CanShowFullCard restricts cards.
			return IsTutorialMode && GameController.Game.Round == 1 && GameController.ActiveTurnTaker.Identifier == "Legacy";
		}

		public bool CanShowFullCard(string identifier)
		{
			bool result = true;
			// During Legacy's turn in round 1, a play-card phase allows only "BackFistStrike":
			// "FlakCannon" returns false and "BackFistStrike" returns true. A use-power phase
			// allows only "LegacyCharacter". Other phases, and any other turn or round, return
			// true.
			if (IsTutorialMode && GameController.Game.Round == 1 && GameController.ActiveTurnTaker.Identifier == "Legacy")
			{
				if (GameController.ActiveTurnPhase.IsPlayCard && identifier != "BackFistStrike")
				{
					result = false;
				}
				else if (GameController.ActiveTurnPhase.IsUsePower && identifier != "LegacyCharacter")
				{
					result = false;
				}
			}
			return result;
		}

		public bool ShouldRestrictHeroDetailPopup()
		{
			// Blocks the hero detail popup in rounds 1 and 2, and on villain turns in any round,
			// while in tutorial mode.
			return IsTutorialMode && (GameController.Game.Round < 3 || GameController.ActiveTurnTaker.IsVillain);
		}

		/// <summary>
		/// Awake sets this only for the first view created; OnDestroy sets it back to null.
		/// </summary>
		public static UIGameView Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Replaced by a new controller each time an undo file is loaded.
		/// </summary>
		public GameController GameController { get; private set; }

		public bool IsFastForwarding { get; set; }

		/// <summary>
		/// Picks a setup helper by the operating-system user name, and any other user falls to the
		/// last branch. In a multiplayer room that uses the developer setup, the first turn taker,
		/// the game.H turn takers after it and the last turn taker are then written to room
		/// properties, along with two flags.
		/// </summary>
		private Game SetupTestingGame(ref bool shouldStartGame)
		{
			Game game = null;
			if (Environment.UserName == "developer_a")
			{
				game = SetupTestingGameJohn(ref shouldStartGame);
			}
			else if (Environment.UserName == "developer_b" || Environment.UserName == "developer_c")
			{
				game = SetupTestingGameJeanMarc(ref shouldStartGame);
			}
			else
			{
				game = SetupTestingGameJennifer(ref shouldStartGame);
			}
			// The helpers may return null, and in that case no room properties are written.
			if (game != null && MultiplayerManager.IsInRoom && MultiplayerManager.Instance.UseDeveloperSetup)
			{
				MultiplayerManager.SetRoomProperty("C3", game.TurnTakers.First().Identifier);
				MultiplayerManager.SetRoomCommaSeparatedProperty("C1", (from t in game.TurnTakers.Skip(1).Take(game.H)
					select t.Identifier).ToList());
				MultiplayerManager.SetRoomProperty("C4", game.TurnTakers.Last().Identifier);
				MultiplayerManager.SetRoomProperty("C2", true);
				MultiplayerManager.SetRoomProperty("oh", false);
			}
			return game;
		}

		/// <summary>
		/// Uses the same user-name dispatch as SetupTestingGame, so the post-start step runs for
		/// the same helper that built the game.
		/// </summary>
		private void PerformPostGameStartTestingSetup(Game game)
		{
			if (Environment.UserName == "developer_a")
			{
				PerformPostGameStartTestingSetupJohn();
			}
			else if (Environment.UserName == "developer_b" || Environment.UserName == "developer_c")
			{
				PerformPostGameStartTestingSetupJeanMarc(game);
			}
			else
			{
				PerformPostGameStartTestingSetupJennifer();
			}
		}

		private void ForceCameraRender()
		{
			// Only acts when UICamera renders into a texture: it discards the texture's contents
			// and renders again. It runs on application pause and focus changes.
			if (UICamera != null && UICamera.targetTexture != null)
			{
				UICamera.targetTexture.DiscardContents();
				UICamera.Render();
			}
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			ForceCameraRender();
		}

		private void OnApplicationFocus(bool focusStatus)
		{
			ForceCameraRender();
		}

		private void OnDestroy()
		{
			// Undoes the back-button registration from Awake, and the flag stops it from being
			// unregistered twice.
			if (_isRegisteredForBackButton)
			{
				MenuController.UnregisterForBackButton(this);
				_isRegisteredForBackButton = false;
			}
			// Removes the client handlers that Start adds when in a room; this is skipped when the
			// manager or its client is missing.
			if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
			{
				MultiplayerManager.Instance.Client.OnRemoteUndo -= RemoteUndo;
				MultiplayerManager.Instance.Client.OnSyncRequest -= HandleOnSyncRequest;
				MultiplayerManager.Instance.Client.OnSyncResponse -= HandleOnSyncResponse;
				MultiplayerManager.Instance.Client.OnPlayerLeft -= HandleOnPlayerLeft;
				MultiplayerManager.Instance.Client.OnPropertiesChanged -= MultiplayerPropertiesChanged;
			}
			CloseLogFileOutput();
			_instance = null;
		}

		private void ClearMultiplayerState()
		{
			// Clears the multiplayer decision state and any pending remote undo votes. It is used
			// after an undo load and on the flag check in Start.
			MultiplayerManager.Instance.DecisionManager.ClearState();
			_remoteUndoVotes.Clear();
		}

		private void Awake()
		{
			// Only the first view becomes Instance; a later view still registers for the back
			// button.
			if (_instance == null)
			{
				_instance = this;
			}
			MenuController.RegisterForBackButton(this);
			_isRegisteredForBackButton = true;
			Application.targetFrameRate = 60;
			Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
			// Copies this component's inspector prefabs into the static factories, so the
			// factories can create card views and card bodies without a reference to this view.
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
			HideFastForwarding();
		}

		private void Start()
		{
			MemoryHelper.DebugPrintReport();
			// Routes engine log messages to the Unity console, to the log file and to analytics.
			// Warnings get a "WARNING:" prefix and errors an "ERROR:" prefix in the file and in
			// analytics.
			Log.DebugDelegate = delegate(string s)
			{
				Debug.Log(s);
				WriteLogFileOutput(s);
				Analytics.Log(s);
			};
			Log.WarningDelegate = delegate(string s)
			{
				Debug.LogWarning(s);
				WriteLogFileOutput("WARNING:" + s);
				Analytics.Log("WARNING:" + s);
			};
			Log.ErrorDelegate = delegate(string s)
			{
				Debug.LogError(s);
				WriteLogFileOutput("ERROR:" + s);
				Analytics.Log("ERROR:" + s);
			};
			Game game = null;
			bool shouldStartGame = true;
			bool animateStartGameInfo = true;
			bool isDeveloperSetup = false;
			NewGameDataContainer newGameDataContainer = NewGameDataContainer.Instance;
			// The unchecked cast keeps only the low 32 bits of the current UTC file time. A seed
			// in the new-game container replaces it.
			int randomSeed = (int)DateTime.Now.ToFileTimeUtc();
			// The branches are checked in order. The developer setup runs when there is neither a
			// new-game container nor a menu controller, or in a room flagged for the developer
			// setup. Next comes a new-game container, then a continue file, and otherwise an
			// error.
			if ((newGameDataContainer == null && MenuController.Instance == null) || (MultiplayerManager.IsInRoom && MultiplayerManager.Instance.UseDeveloperSetup))
			{
				Debug.Log("Setting up game with developer testing method");
				isDeveloperSetup = true;
				game = SetupTestingGame(ref shouldStartGame);
				GameSerializer.RemoveContinue();
			}
			else if (newGameDataContainer != null)
			{
				Debug.Log("Found new game data container");
				if (newGameDataContainer.RandomSeed.HasValue)
				{
					Debug.Log("Random seed is " + newGameDataContainer.RandomSeed);
					randomSeed = newGameDataContainer.RandomSeed.Value;
				}
				if (newGameDataContainer.IsTutorial)
				{
					// Called before SetupTutorialGame sets IsTutorialMode. SetupTutorialInterface
					// disables undo again once the mode is set.
					AllowUndo(false);
					game = SetupTutorialGame(newGameDataContainer, ref shouldStartGame);
				}
				else
				{
					// The container's RandomSeed is passed through even when it has no value.
					game = new Game(newGameDataContainer.TurnTakerIdentifiers, newGameDataContainer.IsAdvanced, newGameDataContainer.PromoIdentifiers, newGameDataContainer.RandomSeed);
					if (!MultiplayerManager.IsSpectating)
					{
						StartGameButton.gameObject.SetActive(true);
					}
					game.IsMultiplayer = MultiplayerManager.IsInRoom;
					PlayerPrefsX.SetBool(GameConstants.IsPlayingTutorialKey, false);
				}
				if (newGameDataContainer.PeriodicalObjectID != null)
				{
					game.PeriodicalObjectID = newGameDataContainer.PeriodicalObjectID;
					ScenarioManager.IncrementNumberOfAttemptsForPeriodical(newGameDataContainer.PeriodicalObjectID, game.IsMultiplayer);
				}
				Analytics.LogStartGame(game, newGameDataContainer.IsTutorial, false);
				// The container is destroyed once it has been read, and any saved continue file is
				// removed because this new game replaces it.
				UnityEngine.Object.DestroyObject(newGameDataContainer.gameObject);
				newGameDataContainer = null;
				GameSerializer.RemoveContinue();
				GameIntroViewController gameIntroViewController = UnityEngine.Object.FindObjectOfType<GameIntroViewController>();
				// When an intro view controller is present, the game is not started here and the
				// start info is not animated.
				if (gameIntroViewController != null)
				{
					shouldStartGame = false;
					animateStartGameInfo = false;
				}
			}
			else if (GameSerializer.HasContinue())
			{
				Debug.Log("Loading continue file!");
				game = GameSerializer.LoadContinue();
				if (game != null)
				{
					WriteLogFileOutput("***** LOADED CONTINUE FILE *****");
					shouldStartGame = false;
					// Tutorial mode comes back from the saved pref, but never inside a multiplayer
					// room.
					IsTutorialMode = !MultiplayerManager.IsInRoom && PlayerPrefsX.GetBool(GameConstants.IsPlayingTutorialKey, GameConstants.IsPlayingTutorialDefaultValue);
					if (IsTutorialMode)
					{
						SetupTutorialInterface();
					}
					Analytics.LogStartGame(game, IsTutorialMode, true);
					if (MultiplayerManager.IsInRoom)
					{
						MultiplayerManager.RegainControlOfLastHeroes();
					}
				}
				else
				{
					Debug.LogError("Failed to load continue file.");
					MenuController.PopToRootViewController();
					// Returns before any controller or panel setup when the continue file fails to
					// load.
					return;
				}
			}
			else
			{
				GameSerializer.RemoveContinue();
				Debug.LogError("No game setup information found!");
				MenuController.PopToRootViewController();
			}
			SetupGameController(game);
			UpdateHUD();
			// Panel depths rise in creation order: villain +0, then each hero in AllHeroes order,
			// then environment. With three heroes that gives villain 0, heroes 1, 2 and 3, and
			// environment 4.
			int panelDepthOffset = 0;
			villainPanel = SetupCharacterPanel(GameController.FindVillainTurnTakerController().TurnTaker);
			villainPanel.GetComponent<UIPanel>().depth += panelDepthOffset;
			panelDepthOffset++;
			foreach (HeroTurnTaker heroTurnTaker in GameController.AllHeroes)
			{
				UICharacterPanel characterPanel = SetupCharacterPanel(heroTurnTaker);
				characterPanel.GetComponent<UIPanel>().depth += panelDepthOffset;
				panelDepthOffset++;
				heroPanels.Add(heroTurnTaker.Identifier, characterPanel);
			}
			environmentPanel = SetupCharacterPanel(GameController.FindEnvironmentTurnTakerController().TurnTaker);
			environmentPanel.GetComponent<UIPanel>().depth += panelDepthOffset;
			SetupLayoutForPlayerCount();
			// A null active phase means the game has not begun, so only the villain layout is
			// shown.
			if (GameController.ActiveTurnPhase == null)
			{
				villainLayout.gameObject.SetActive(true);
				heroLayout.gameObject.SetActive(false);
				environmentLayout.gameObject.SetActive(false);
			}
			else
			{
				heroLayout.gameObject.SetActive(GameController.ActiveTurnPhase.IsHero);
				villainLayout.gameObject.SetActive(GameController.ActiveTurnPhase.IsVillain);
				environmentLayout.gameObject.SetActive(GameController.ActiveTurnPhase.IsEnvironment);
			}
			TurnTaker environmentTurnTaker = GameController.FindEnvironmentTurnTakerController().TurnTaker;
			// UnityEngine.Random uses the same seed chosen above: the container's seed when one
			// was given, otherwise the time-based value.
			UnityEngine.Random.seed = randomSeed;
			InitializeStaticEnvironmentTextures(environmentTurnTaker);
			UpdateFromOptions();
			StartCoroutine(InitializeView(shouldStartGame, animateStartGameInfo, isDeveloperSetup));
			TextChatButton.gameObject.SetActive(false);
			if (MultiplayerManager.IsInRoom)
			{
				MultiplayerManager.Instance.Client.OnRemoteUndo += RemoteUndo;
				MultiplayerManager.Instance.Client.OnSyncRequest += HandleOnSyncRequest;
				MultiplayerManager.Instance.Client.OnSyncResponse += HandleOnSyncResponse;
				MultiplayerManager.Instance.Client.OnPlayerLeft += HandleOnPlayerLeft;
				MultiplayerManager.Instance.Client.OnPropertiesChanged += MultiplayerPropertiesChanged;
				// The byte player property "x" is read and then cleared. A nonzero value clears
				// the multiplayer state, and the room master also clears the final decision answer
				// queue.
				byte playerProperty = MultiplayerManager.GetPlayerProperty<byte>("x");
				MultiplayerManager.SetPlayerProperty("x", null);
				if (playerProperty != 0)
				{
					ClearMultiplayerState();
					if (MultiplayerManager.IsRoomMaster)
					{
						MultiplayerManager.ClearFinalDecisionAnswerQueue();
					}
				}
			}
		}

		private void SetupGameController(Game game)
		{
			GameController = new GameController(game);
			// Lets the engine start coroutines on this MonoBehaviour, so StopAllCoroutines in
			// LoadUndoFile also stops them.
			GameController.StartCoroutine = StartCoroutine;
			GameController.OnWillPerformAction += WillPerformAction;
			GameController.OnDidPerformAction += DidPerformAction;
			GameController.OnWillApplyActionChanges += WillApplyActionChanges;
			GameController.OnDidApplyActionChanges += DidApplyActionChanges;
			GameController.OnMakeDecisions += MakeDecisions;
			GameController.OnSendMessage += ReceiveMessage;
			GameController.OnGetBooleanFromView += GetBooleanFromPlayerPrefs;
			GameController.OnSetBooleanInView += SetBooleanInPlayerPrefs;
		}

		/// <summary>
		/// Must run before the controller is replaced; otherwise the old controller's events would
		/// keep calling this view's handlers.
		/// </summary>
		private void CleanupGameController()
		{
			GameController.StartCoroutine = null;
			GameController.OnWillPerformAction -= WillPerformAction;
			GameController.OnDidPerformAction -= DidPerformAction;
			GameController.OnWillApplyActionChanges -= WillApplyActionChanges;
			GameController.OnDidApplyActionChanges -= DidApplyActionChanges;
			GameController.OnMakeDecisions -= MakeDecisions;
			GameController.OnSendMessage -= ReceiveMessage;
			GameController = null;
		}

		/// <summary>
		/// In a room the undo is sent to the other players as a vote through
		/// MultiplayerManager.SendUndo rather than loaded here; only single-player loads the file
		/// directly.
		/// </summary>
		public void Undo(UndoManager.UndoFile undoFile)
		{
			Analytics.LogSelectUndo(undoFile);
			if (MultiplayerManager.IsInRoom)
			{
				MultiplayerManager.SendUndo(undoFile.Key, true);
			}
			else
			{
				LoadUndoFile(undoFile.Key);
			}
		}

		private void LoadUndoFile(string key, bool wasResync = false)
		{
			Debug.Log("LoadUndoFile: " + key);
			Game game = GameSerializer.LoadGame(key);
			if (game != null)
			{
				WriteLogFileOutput("***** LOADED UNDO FILE: " + key + " *****");
				Debug.Log("Loaded undo file, active turn phase is: " + game.ActiveTurnPhase);
				// The loaded game enters its next turn phase when the key ends with the OutOfPlay
				// or PlayCard phase name; a key ending in "PlayCard", for example, sets this to
				// true. The value is passed on to InitializeView.
				bool enterNextTurnPhase = key.EndsWith(Phase.OutOfPlay.ToString()) || key.EndsWith(Phase.PlayCard.ToString());
				Debug.Log("enterNextTurnPhase is " + enterNextTurnPhase);
				UndoDialog.gameObject.SetActive(false);
				// Makes the loaded state the continue point and drops the undo files that come
				// after it.
				UndoManager.UpdateContinueAndRemoveFutureUndoFiles(game, key);
				// Pops and destroys every stacked decision list, so no dialog from the abandoned
				// timeline survives.
				while (_decisionLists.Count > 0)
				{
					UIDecisionList decisionList = _decisionLists.Pop();
					decisionList.Clear();
					decisionList.gameObject.SetActive(false);
					UnityEngine.Object.Destroy(decisionList.gameObject);
				}
				decisionWindow.Clear();
				decisionWindow.gameObject.SetActive(false);
				yesNoDialog.Clear();
				yesNoDialog.gameObject.SetActive(false);
				powerConfirmDialog.Clear();
				powerConfirmDialog.gameObject.SetActive(false);
				_temporarilyHiddenDecisionDialogs.Clear();
				ShowHiddenDecisionDialogButton.gameObject.SetActive(false);
				ClearRelatedCard();
				UIGameActionFactory.Instance.gameObject.GetComponent<UIPlayCardAction>().HideAllAssociatedCards();
				UIGameActionFactory.Instance.gameObject.GetComponent<UIDealDamageAction>().ClearModifiers();
				HidePrompt();
				HideBlockingText();
				HideActionHint();
				HideHeroDetailPopup();
				UICardView[] componentsInChildren = TemporaryFullCardPanel.GetComponentsInChildren<UICardView>();
				UICardView[] array = componentsInChildren;
				foreach (UICardView cardView in array)
				{
					UICardViewFactory.DestroyCardView(cardView);
				}
				ClearMultiplayerState();
				// Coroutines from the old game are stopped before the controller swap. The new
				// game's InitializeView is started only after SetupGameController.
				StopAllCoroutines();
				CleanupGameController();
				SetupGameController(game);
				heroLayout.gameObject.SetActive(GameController.ActiveTurnPhase.IsHero);
				villainLayout.gameObject.SetActive(GameController.ActiveTurnPhase.IsVillain);
				environmentLayout.gameObject.SetActive(GameController.ActiveTurnPhase.IsEnvironment);
				// Each existing panel is matched to the loaded game's turn taker by identifier.
				// First throws if the loaded game has no turn taker with that identifier.
				foreach (string id in characterPanels.Keys)
				{
					characterPanels[id].ConfigureWithTurnTaker(game.TurnTakers.Where((TurnTaker tt) => tt.Identifier == id).First());
				}
				UpdateFromOptions();
				StartCoroutine(InitializeView(false, true, false, enterNextTurnPhase));
				Instance.ShowFastForwardingNow();
				// Loading an undo marks the periodical as having used undo, except when the load
				// came from a resync.
				if (game.PeriodicalObjectID != null && !wasResync)
				{
					ScenarioManager.SetUsedUndoForPeriodical(game.PeriodicalObjectID, true, game.IsMultiplayer);
				}
			}
			else
			{
				Debug.LogError("Failed to load undo file: " + key);
			}
		}

		private void AllowUndo(bool allowed)
		{
			// The undo button is enabled only when undo is allowed and tutorial mode is off; in
			// tutorial mode AllowUndo(true) still leaves it disabled.
			hudBar.undoButton.isEnabled = allowed && !IsTutorialMode;
		}
	}
}
