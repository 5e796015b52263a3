/*
 * Builds and shows the game board and passes messages and decisions between the engine and the
 * player. InitializeView and StartGame use the layouts chosen by SetupLayoutForPlayerCount and the
 * panels made by SetupCharacterPanel, then hand control to the GameController's start and
 * turn-phase coroutines. ReceiveMessage shows engine messages as timed prompts.
 * PromptForMultipleDecisions lets the local player work through several decisions, and in a
 * multiplayer room WaitForOtherPlayersToMakeDecisions polls remote answers and shows a waiting
 * text after a delay. These coroutines share currentView, the three active layouts,
 * relatedCardView, heroDetailPopup and _blockingTextDelay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public partial class UIGameView : MonoBehaviour
	{
		/// <summary>
		/// Turns all three layouts on so their contents can lay out, waits several frames, and
		/// spawns cards for the active turn taker's layout. It then restores each layout's saved
		/// active state and re-enables input. After that it either starts a new game through
		/// StartGame, or, when shouldRunGame is set, resumes the engine with
		/// GameController.StartGame(false) and then enters the next turn phase or reruns the
		/// current one.
		/// </summary>
		private IEnumerator InitializeView(bool shouldStartGame, bool shouldRunGame, bool isDeveloperSetup, bool shouldEnterNextTurnPhase = false)
		{
			// Input comes back on only after the layouts have returned to their saved states
			// below.
			this.SetUserInteractionEnabled(false);
			// The layout follows the active phase; with no phase it falls back to the villain
			// layout (see TurnTakerLayoutForTurnPhase).
			this.currentView = UIGameView.Instance.TurnTakerLayoutForTurnPhase(this.GameController.ActiveTurnPhase);
			// Each layout's active state is saved before it is forced on and restored after cards
			// are spawned, so initialization leaves the visible layout unchanged.
			bool heroActive = this.heroLayout.gameObject.activeSelf;
			this.heroLayout.gameObject.SetActive(true);
			bool villainActive = this.villainLayout.gameObject.activeSelf;
			this.villainLayout.gameObject.SetActive(true);
			bool environmentActive = this.environmentLayout.gameObject.activeSelf;
			this.environmentLayout.gameObject.SetActive(true);
			// Six end-of-frame waits give the newly activated layouts several frames to run before
			// panels and cards are placed.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			// SetupCharacterPanel creates every panel inactive; all registered panels are switched
			// on here.
			foreach (UICharacterPanel item in this.characterPanels.Values)
			{
				item.gameObject.SetActive(true);
			}
			this.currentView.TransitionToLayout(this.GameController.ActiveTurnTaker, false);
			// Card spawning is awaited, so the layout restore below runs only after the cards
			// exist.
			yield return base.StartCoroutine(this.currentView.SpawnCardsForLayout(this.GameController.ActiveTurnTaker, false));
			foreach (UICharacterPanelLocation hero in this.heroLayout.heroPanelLocations)
			{
				if (hero.HeroLogoSprite != null)
				{
					hero.HeroLogoSprite.enabled = true;
				}
			}
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			this.heroLayout.gameObject.SetActive(heroActive);
			this.villainLayout.gameObject.SetActive(villainActive);
			this.environmentLayout.gameObject.SetActive(environmentActive);
			this.SetUserInteractionEnabled(true);
			// shouldStartGame takes priority: when both flags are true, only StartGame runs.
			// StartGame is launched without being awaited, so this coroutine ends right away.
			if (shouldStartGame)
			{
				base.StartCoroutine(this.StartGame(isDeveloperSetup));
			}
			else if (shouldRunGame)
			{
				if (MultiplayerManager.IsInRoom)
				{
					this.TextChatButton.gameObject.SetActive(true);
				}
				// The engine start is awaited before any turn-phase call. The false argument here
				// differs from the true that StartGame passes for a new game.
				yield return base.StartCoroutine(this.GameController.StartGame(false));
				if (shouldEnterNextTurnPhase)
				{
					Debug.Log("Calling EnterNextTurnPhase");
					base.StartCoroutine(this.GameController.EnterNextTurnPhase());
				}
				else
				{
					base.StartCoroutine(this.RunTurnPhase(false));
				}
			}
		}

		/// <summary>
		/// Maps a phase to the layout shown for it, checking villain, environment and hero in that
		/// order. A null phase, or one with none of the three flags set, yields the villain layout.
		/// The layouts are read through UIGameView.Instance, not through this.
		/// </summary>
		public UITurnTakerLayout TurnTakerLayoutForTurnPhase(TurnPhase phase)
		{
			UITurnTakerLayout layout = UIGameView.Instance.villainLayout;
			if (phase != null)
			{
				if (phase.IsVillain)
				{
					layout = UIGameView.Instance.villainLayout;
				}
				else if (phase.IsEnvironment)
				{
					layout = UIGameView.Instance.environmentLayout;
				}
				else if (phase.IsHero)
				{
					layout = UIGameView.Instance.heroLayout;
				}
			}
			return layout;
		}

		/// <summary>
		/// Instantiates a panel under GameRoot, names it from the deck kind and turn taker
		/// identifier, configures it, and registers it in characterPanels under that identifier.
		/// The panel is left inactive until InitializeView activates every registered panel.
		/// </summary>
		private UICharacterPanel SetupCharacterPanel(TurnTaker turnTaker)
		{
			Transform t = UnityEngine.Object.Instantiate<Transform>(this.CharacterPanelPrefab);
			t.parent = this.GameRoot.transform;
			GameObject gameObject = t.gameObject;
			// Setting the parent keeps world scale, so the local scale is reset to one in the new
			// parent's space.
			gameObject.transform.localScale = Vector3.one;
			gameObject.name = turnTaker.DeckDefinition.Kind + " Panel " + turnTaker.Identifier;
			UICharacterPanel component = gameObject.GetComponent<UICharacterPanel>();
			component.ConfigureWithTurnTaker(turnTaker);
			DebugLogger.Log("Created Panel for " + turnTaker.Identifier);
			this.characterPanels.Add(turnTaker.Identifier, component);
			gameObject.SetActive(false);
			return component;
		}

		/// <summary>
		/// Hides all nine layout variants, then picks the hero, villain and environment layouts
		/// that match a hero count of 3, 4 or 5 and activates only those. For any other count, the
		/// three layout fields keep their previous values, and those are what get activated and
		/// configured. Each chosen layout receives the full hero list and the player marker prefab.
		/// </summary>
		private void SetupLayoutForPlayerCount()
		{
			this.HeroLayout3Players.gameObject.SetActive(false);
			this.VillainLayout3Players.gameObject.SetActive(false);
			this.EnvironmentLayout3Players.gameObject.SetActive(false);
			this.HeroLayout4Players.gameObject.SetActive(false);
			this.VillainLayout4Players.gameObject.SetActive(false);
			this.EnvironmentLayout4Players.gameObject.SetActive(false);
			this.HeroLayout5Players.gameObject.SetActive(false);
			this.VillainLayout5Players.gameObject.SetActive(false);
			this.EnvironmentLayout5Players.gameObject.SetActive(false);
			// For example, with 4 heroes this test fails and the next branch selects the 4-player
			// set.
			if (this.GameController.AllHeroes.Count() == 3)
			{
				this.heroLayout = this.HeroLayout3Players;
				this.villainLayout = this.VillainLayout3Players;
				this.environmentLayout = this.EnvironmentLayout3Players;
			}
			else if (this.GameController.AllHeroes.Count() == 4)
			{
				this.heroLayout = this.HeroLayout4Players;
				this.villainLayout = this.VillainLayout4Players;
				this.environmentLayout = this.EnvironmentLayout4Players;
			}
			else if (this.GameController.AllHeroes.Count() == 5)
			{
				this.heroLayout = this.HeroLayout5Players;
				this.villainLayout = this.VillainLayout5Players;
				this.environmentLayout = this.EnvironmentLayout5Players;
			}
			IEnumerable<HeroTurnTaker> allHeroes = this.GameController.AllHeroes;
			UITurnTakerLayout[] array = new UITurnTakerLayout[3]
			{
				this.heroLayout,
				this.villainLayout,
				this.environmentLayout
			};
			foreach (UITurnTakerLayout layout in array)
			{
				layout.gameObject.SetActive(true);
				layout.ConfigureHeroPanelLocations(allHeroes, this.PlayerMarkerPrefab);
			}
		}

		/// <summary>
		/// Starts a new game. It waits one frame, shows the chat button when in a room, and runs
		/// the tutorial's pre-start step. It then polls until the start button is inactive, calls
		/// the engine's StartGame(true), applies the tutorial or developer setup, and awaits
		/// EnterNextTurnPhase.
		/// </summary>
		public IEnumerator StartGame(bool isDeveloperSetup)
		{
			yield return new WaitForEndOfFrame();
			if (MultiplayerManager.IsInRoom)
			{
				this.TextChatButton.gameObject.SetActive(true);
			}
			if (this.IsTutorialMode)
			{
				yield return base.StartCoroutine(this.HandleTutorialStartOfGame(true));
			}
			// Polls once per frame; the engine start waits for as long as the start button stays
			// active.
			while (this.StartGameButton.gameObject.activeSelf)
			{
				yield return null;
			}
			this.ShowFastForwardingNow();
			yield return base.StartCoroutine(this.GameController.StartGame(true));
			// Tutorial mode takes precedence, so the developer testing setup runs only outside the
			// tutorial.
			if (this.IsTutorialMode)
			{
				yield return base.StartCoroutine(this.HandleTutorialStartOfGame(false));
				this.PerformPostGameStartTutorialSetup();
			}
			else if (isDeveloperSetup)
			{
				Debug.Log("Performing post-start-game testing setup");
				this.PerformPostGameStartTestingSetup(this.GameController.Game);
			}
			Debug.Log("Calling EnterNextTurnPhase");
			yield return base.StartCoroutine(this.GameController.EnterNextTurnPhase());
		}

		/// <summary>
		/// On a back request, each frame unregisters the view from the back button and opens the
		/// menu; WaitForMenuToClose re-registers it once the menu is gone. Otherwise the Android
		/// menu button toggles the menu. Separately, any key press while a decision timer exists
		/// resets that timer.
		/// </summary>
		private void Update()
		{
			if (MenuController.ShouldGoBack(this))
			{
				MenuController.UnregisterForBackButton(this);
				this._isRegisteredForBackButton = false;
				this.ShowMenu();
				base.StartCoroutine(this.WaitForMenuToClose());
			}
			else if (AndroidHelper.IsMenuButtonPressed())
			{
				if (this.MenuPanel.gameObject.activeSelf)
				{
					this.HideMenu();
				}
				else
				{
					this.ShowMenu();
				}
			}
			// This check runs every frame regardless of the menu handling above.
			if (this._decisionTimer != null && Input.anyKeyDown)
			{
				this.ResetDecisionTimer();
			}
		}

		/// <summary>
		/// Waits frame by frame until the menu panel is inactive, then re-registers for the back
		/// button. The flag keeps registration from happening twice.
		/// </summary>
		private IEnumerator WaitForMenuToClose()
		{
			while (this.MenuPanel.gameObject.activeSelf)
			{
				yield return null;
			}
			if (!this._isRegisteredForBackButton)
			{
				MenuController.RegisterForBackButton(this);
				this._isRegisteredForBackButton = true;
			}
		}

		/// <summary>
		/// Without a GameController, the HUD receives a null phase.
		/// </summary>
		public void UpdateHUD()
		{
			TurnPhase phase = null;
			if (this.GameController != null)
			{
				phase = this.GameController.ActiveTurnPhase;
			}
			this.hudBar.UpdateLabels(phase);
		}

		private void SetSkipButtonEnabled(bool enabled, UIDecisionPresentation presentation)
		{
			this.hudBar.SetSkipButtonEnabled(enabled, presentation);
		}

		public void ShowMenu()
		{
			this.MenuPanel.gameObject.SetActive(true);
		}

		public void HideMenu()
		{
			this.MenuPanel.gameObject.SetActive(false);
		}

		public void ShowPrompt(string text)
		{
			this.promptDisplay.ShowText(text);
		}

		/// <summary>
		/// Clearing the delay makes the waiting loop start a fresh countdown once this panel hides
		/// again. A null text keeps the panel's previous text.
		/// </summary>
		public void ShowBlockingText(string text = null)
		{
			this._blockingTextDelay = null;
			if (text != null)
			{
				this.BlockingTextPanel.SetText(text);
			}
			this.BlockingTextPanel.Show();
		}

		/// <summary>
		/// Hides the blocking text, which also clears its delay, before awaiting the prompt
		/// display's own timed coroutine.
		/// </summary>
		public IEnumerator ShowPromptForDuration(string text, float seconds)
		{
			this.HideBlockingText();
			yield return base.StartCoroutine(this.promptDisplay.ShowTextForDuration(text, seconds));
		}

		public void HidePrompt()
		{
			this.promptDisplay.Hide();
		}

		/// <summary>
		/// A cleared delay means the waiting loop must count down the full BlockingTextShowDelay
		/// again before it reshows this panel.
		/// </summary>
		public void HideBlockingText()
		{
			this._blockingTextDelay = null;
			this.BlockingTextPanel.Hide();
		}

		public void ShowActionHint(string text)
		{
			this.ActionHintPanel.gameObject.SetActive(true);
			this.ActionHintLabel.text = text;
		}

		public void HideActionHint()
		{
			this.ActionHintPanel.gameObject.SetActive(false);
		}

		/// <summary>
		/// Creates the popup lazily under the UI camera on first use and reuses it until
		/// HideHeroDetailPopup destroys it. The pending decision presentation is copied onto the
		/// popup before each show.
		/// </summary>
		public void ShowHeroDetailPopup(HeroTurnTaker turnTaker)
		{
			if (this.heroDetailPopup == null)
			{
				GameObject gameObject = NGUITools.AddChild(this.UICamera.gameObject, this.HeroDetailPopupPrefab);
				this.heroDetailPopup = gameObject.GetComponent<UIHeroDetailPopup>();
			}
			this.heroDetailPopup.PendingDecisionPresentation = this._heroDetailPopupDecisionPresentation;
			this.heroDetailPopup.ShowHeroDetailPopup(turnTaker);
		}

		/// <summary>
		/// Does nothing when no popup exists. Without animation the popup is destroyed at once;
		/// with animation, the fade coroutine destroys it once the fade ends.
		/// </summary>
		public void HideHeroDetailPopup(bool animated = false)
		{
			if (this.heroDetailPopup != null)
			{
				if (animated)
				{
					base.StartCoroutine(this.AnimateHideHeroDetailPopup());
				}
				else
				{
					UnityEngine.Object.Destroy(this.heroDetailPopup.gameObject);
					this.heroDetailPopup = null;
				}
			}
		}

		/// <summary>
		/// Clears the popup's pending decision before the fade starts, then destroys the popup and
		/// clears the field once the fade finishes.
		/// </summary>
		private IEnumerator AnimateHideHeroDetailPopup()
		{
			this.heroDetailPopup.PendingDecisionPresentation = null;
			yield return base.StartCoroutine(this.heroDetailPopup.GetComponent<UIFadePanel>().FadeOut());
			UnityEngine.Object.Destroy(this.heroDetailPopup.gameObject);
			this.heroDetailPopup = null;
		}

		/// <summary>
		/// Returns the stored flag, but forces true when the key equals an excluded variant
		/// followed by GameController.HasPromoCardBeenUnlockedString. For example, if
		/// ExcludedVariants held "X", the key "X" plus that suffix returns true whatever is stored.
		/// </summary>
		public bool GetBooleanFromPlayerPrefs(string infoRequested)
		{
			bool value = PlayerPrefsX.GetBool(infoRequested);
			if (PromoHelper.ExcludedVariants.Any((string v) => infoRequested.Equals(v + GameController.HasPromoCardBeenUnlockedString)))
			{
				value = true;
			}
			return value;
		}

		/// <summary>
		/// Each call saves right after setting, so every change is written out immediately.
		/// </summary>
		public void SetBooleanInPlayerPrefs(string infoToSet, bool boolean)
		{
			Debug.Log("View: Setting " + infoToSet + " to " + boolean + ".");
			PlayerPrefsX.SetBool(infoToSet, boolean);
			PlayerPrefsX.Save();
		}

		/// <summary>
		/// Shows an engine message as a timed prompt, displaying the first associated card beside
		/// it and clearing that card afterwards. A status-effect removal message is suppressed when
		/// the effect's card-destroyed criteria point at a card no longer in play; otherwise it
		/// gets the "Removing effect: " prefix. Card-source templates in the text are replaced
		/// before display.
		/// </summary>
		private IEnumerator ReceiveMessage(MessageAction message)
		{
			this.LogErrorOnFastCoroutines("ReceiveMessage");
			bool showMessage = true;
			string output = message.Message;
			if (message is StatusEffectMessageAction)
			{
				StatusEffectMessageAction statusEffectMessageAction = message as StatusEffectMessageAction;
				if (statusEffectMessageAction.State == StatusEffectMessageAction.StatusEffectState.Removing)
				{
					StatusEffect statusEffect = statusEffectMessageAction.StatusEffect;
					if (statusEffect.CardDestroyedExpiryCriteria != null && statusEffect.CardDestroyedExpiryCriteria.HasCriteria && !statusEffect.CardDestroyedExpiryCriteria.Card.IsInPlay)
					{
						showMessage = false;
					}
					else
					{
						output = "Removing effect: " + message.Message;
					}
				}
				// This check runs after the removal check, so phase-action-prevention effects stay
				// hidden in every state.
				if (statusEffectMessageAction.StatusEffect is PreventPhaseActionStatusEffect)
				{
					showMessage = false;
				}
			}
			if (showMessage)
			{
				bool showingCard = false;
				if (message.HasAssociatedCards)
				{
					// Only the first associated card is shown.
					this.ShowRelatedCard(message.AssociatedCards.First());
					showingCard = true;
				}
				if (message.CardSource != null && message.CardSource.Card != null)
				{
					output = UICardViewFactory.ReplaceTemplates(message.CardSource.Card, output, true);
				}
				yield return base.StartCoroutine(UIGameView.Instance.ShowPromptForDuration(output, GameConstants.PromptDuration));
				if (showingCard)
				{
					this.ClearRelatedCard();
				}
			}
		}

		/// <summary>
		/// Wraps the single decision in a one-element group and awaits MakeDecision for it.
		/// </summary>
		private IEnumerator MakeDecisions(IDecision decision)
		{
			Debug.Log("MakeDecisions start");
			yield return base.StartCoroutine(this.MakeDecision(decision, new IDecision[1] { decision }));
			DebugLogger.Log("MakeDecisions end");
		}

		/// <summary>
		/// Keeps only the decisions the local player may make unilaterally. While more than one
		/// remains, it shows a chooser list, waits for any one to complete, waits out that
		/// decision's consequences, and removes the completed ones. A single remaining uncompleted
		/// decision is made directly. In a multiplayer room it then waits for the whole group,
		/// including decisions that were filtered out.
		/// </summary>
		private IEnumerator PromptForMultipleDecisions(IEnumerable<IDecision> decisions)
		{
			Debug.Log("PromptForMultipleDecisions start: " + decisions.Select((IDecision d) => d.ToStringForMultiplayerDebugging()).ToCommaList());
			List<UIDecisionPresentation> presentations = (from p in decisions.Select((IDecision d) => new UIDecisionPresentation(d, decisions))
				where p.AllowedToMakeDecisionUnilaterally
				select p).ToList();
			Debug.Log("Unilateral decisions: " + presentations.Select((UIDecisionPresentation p) => p.Decision.ToStringForMultiplayerDebugging()).ToCommaList());
			// Example: with unilateral decisions A, B and C, completing B removes B and shows the
			// list again for A and C; after one more completion, the last is made directly.
			while (presentations.Count > 1)
			{
				this.HideFastForwarding();
				Debug.Log("Showing decision chooser list");
				this.ShowDecisionChooserList(presentations);
				// The wait ends as soon as any decision completes, whether by a local choice or by
				// a remote answer applied here.
				while (presentations.All((UIDecisionPresentation p) => !p.Decision.Completed))
				{
					DebugLogger.LogInfrequent("Waiting for multiple decision chooser list to complete");
					this.ApplyRemoteAnswersToDecisions(decisions);
					yield return null;
				}
				this.ShowFastForwardingWithDelay();
				Debug.Log("PromptForMultipleDecisions selected a decision!");
				IEnumerable<UIDecisionPresentation> completed = from p in presentations
					where p.Decision.Completed
					select p;
				while (completed.Any((UIDecisionPresentation p) => p.Decision.PendingConsequences))
				{
					DebugLogger.LogInfrequent("Waiting for multiple decision consequences to be finished");
					this.ApplyRemoteAnswersToDecisions(decisions);
					yield return null;
				}
				// completed is a deferred query, so it is re-evaluated here. It removes every
				// presentation completed by now, not only the one the player picked.
				presentations.RemoveAll((UIDecisionPresentation p) => completed.Contains(p));
				Debug.Log("PromptForMultipleDecisions completed a decision!");
			}
			if (presentations.Count == 1)
			{
				Debug.Log("Showing the last decision directly.");
				UIDecisionPresentation lastPresentation = presentations.First();
				// A remote answer may already have completed the last decision, in which case it
				// is skipped.
				if (!lastPresentation.Decision.Completed && lastPresentation.AllowedToMakeDecisionUnilaterally)
				{
					Debug.Log("Calling MakeDecision for the last decision");
					yield return base.StartCoroutine(this.MakeDecision(lastPresentation.Decision, decisions));
					Debug.Log("Finished MakeDecision for the last decision");
				}
				Debug.Log("Finished showing the last decision directly.");
			}
			if (MultiplayerManager.IsInRoom)
			{
				Debug.Log("Calling WaitForOtherPlayersToMakeDecisions from PromptForMultipleDecisions");
				yield return base.StartCoroutine(this.WaitForOtherPlayersToMakeDecisions(decisions));
			}
			Debug.Log("PromptForMultipleDecisions end");
		}

		/// <summary>
		/// Loops until every decision is completed and none has pending consequences, applying
		/// remote answers each frame and waiting out a newly completed decision's consequences.
		/// While neither the prompt nor the blocking panel is visible, it counts _blockingTextDelay
		/// down and then shows who is still deciding, unless that panel is temporarily hidden. On
		/// exit it cleans up the panel's temporary state and hides it.
		/// </summary>
		private IEnumerator WaitForOtherPlayersToMakeDecisions(IEnumerable<IDecision> decisions)
		{
			Debug.Log("Initially waiting for: " + (from d in decisions
				where !d.Completed || d.PendingConsequences
				select d).Select((IDecision d) => d.ToStringForMultiplayerDebugging()).ToCommaList());
			while (!decisions.All((IDecision d) => d.Completed) || decisions.Any((IDecision d) => d.PendingConsequences))
			{
				DebugLogger.LogInfrequent("Waiting for other players to make decisions");
				IDecision completedDecision = this.ApplyRemoteAnswersToDecisions(decisions);
				if (completedDecision != null)
				{
					while (completedDecision.PendingConsequences)
					{
						DebugLogger.LogInfrequent("Waiting for decision's pending consequences to resolve: " + completedDecision.ToStringForMultiplayerDebugging());
						yield return null;
					}
				}
				if (!this.promptDisplay.gameObject.activeSelf && !this.BlockingTextPanel.gameObject.activeSelf)
				{
					// The delay starts null. The first idle frame sets it to
					// BlockingTextShowDelay, and later frames subtract Time.deltaTime until it is
					// no longer positive. For example, a 1-second delay at 60 frames per second
					// shows the text after about 60 idle frames.
					if (this._blockingTextDelay.HasValue)
					{
						if (this._blockingTextDelay > 0f)
						{
							UIGameView view = this;
							float? blockingTextDelay = this._blockingTextDelay;
							view._blockingTextDelay = ((!blockingTextDelay.HasValue) ? ((float?)null) : new float?(blockingTextDelay.GetValueOrDefault() - Time.deltaTime));
						}
						else if (!this._temporarilyHiddenDecisionDialogs.Contains(this.BlockingTextPanel.gameObject))
						{
							this.ShowBlockingText(this.GetOtherHeroDecisionText(decisions));
						}
					}
					else
					{
						this._blockingTextDelay = GameConstants.BlockingTextShowDelay;
					}
				}
				yield return null;
			}
			this.CleanupTemporaryDialogState(this.BlockingTextPanel.gameObject);
			this.HideBlockingText();
		}

		/// <summary>
		/// Builds the waiting text from the uncompleted decisions only, naming their heroes'
		/// controllers. The specific plural phrase is used only when every pending decision shares
		/// the same kind; mixed kinds fall back to "make decisions". With nothing pending, a
		/// generic message is returned.
		/// </summary>
		private string GetOtherHeroDecisionText(IEnumerable<IDecision> allDecisions)
		{
			IEnumerable<IDecision> pending = from d in allDecisions
				where !d.Completed
				select d;
			if (pending.Count() > 1)
			{
				// For example, two pending DiscardCard SelectCardDecisions give "Waiting for "
				// plus this list plus " to discard cards...".
				string names = pending.Select((IDecision d) => d.HeroTurnTakerController.Name).ToCommaList(true);
				string prefix = "Waiting for " + names + " to ";
				string action = "make decisions";
				if (pending.All((IDecision d) => d is SelectCardDecision))
				{
					if (pending.All((IDecision d) => d.SelectionType == SelectionType.DiscardCard))
					{
						action = "discard cards";
					}
					else if (pending.All((IDecision d) => d.SelectionType == SelectionType.DestroyCard))
					{
						action = "destroy cards";
					}
					else if (pending.All((IDecision d) => d.SelectionType.ToString().Contains("MoveCard")))
					{
						action = "move cards";
					}
					else if (pending.All((IDecision d) => d.SelectionType == SelectionType.PlayCard))
					{
						action = "play cards";
					}
					else if (pending.All((IDecision d) => d.SelectionType == SelectionType.PutIntoPlay))
					{
						action = "put cards into play";
					}
				}
				else if (pending.All((IDecision d) => d is YesNoDecision) && pending.All((IDecision d) => d.SelectionType == SelectionType.DiscardFromDeck))
				{
					action = "decide if they want to discard their top card";
				}
				return prefix + action + "...";
			}
			if (pending.Count() == 1)
			{
				IDecision decision = pending.FirstOrDefault();
				string prefix = "Waiting for " + decision.HeroTurnTakerController.Name + " to ";
				string action = "make a decision";
				if (decision is SelectCardDecision)
				{
					if (decision.SelectionType == SelectionType.DiscardCard)
					{
						action = "discard a card";
					}
					else if (decision.SelectionType == SelectionType.DestroyCard)
					{
						action = "destroy a card";
					}
					else if (decision.SelectionType.ToString().Contains("MoveCard"))
					{
						action = "move a card";
					}
					else if (decision.SelectionType == SelectionType.PlayCard)
					{
						action = "play a card";
					}
					else if (decision.SelectionType == SelectionType.PutIntoPlay)
					{
						action = "put a card into play";
					}
				}
				else if (decision is YesNoDecision && decision.SelectionType == SelectionType.DiscardFromDeck)
				{
					action = "decide if they want to discard their top card";
				}
				return prefix + action + "...";
			}
			return "Waiting for decisions to resolve...";
		}

		/// <summary>
		/// Hides the top decision list before making the chosen decision within its group.
		/// </summary>
		public IEnumerator SelectDecision(IDecision decision, IEnumerable<IDecision> decisionGroup)
		{
			this.HideTopDecisionList();
			yield return base.StartCoroutine(this.MakeDecision(decision, decisionGroup));
		}

		/// <summary>
		/// Acts only on natural-style presentations whose interaction is drag and drop. Play and
		/// put-into-play decisions toggle the in-play area as a drop target. Discard decisions
		/// toggle the deciding hero's discard pile and show or clear the source card. Any other
		/// selection type does nothing.
		/// </summary>
		private void UpdateDecisionActionAreas(UIDecisionPresentation presentation, bool active)
		{
			if (presentation.PresentationStyle != DecisionPresentationStyle.Natural)
			{
				return;
			}
			DecisionPresentationInteraction? interaction = presentation.Interaction;
			if (!(interaction.GetValueOrDefault() == DecisionPresentationInteraction.DragDrop) || !interaction.HasValue)
			{
				return;
			}
			if (presentation.Decision.SelectionType == SelectionType.PlayCard || presentation.Decision.SelectionType == SelectionType.PutIntoPlay)
			{
				this.currentView.cardsInPlayArea.MakeAvailableForDrop(active);
			}
			else
			{
				if (presentation.Decision.SelectionType != SelectionType.DiscardCard)
				{
					return;
				}
				UIDiscardPile discardPile = this.heroPanels[presentation.Decision.HeroTurnTakerController.TurnTaker.Identifier].discardPile;
				discardPile.MakeAvailableForDrop(active);
				if (active && presentation.Decision.CardSource.Card != null)
				{
					this.ShowRelatedCard(presentation.Decision.CardSource.Card);
				}
				else if (!active && this.relatedCardView != null)
				{
					this.ClearRelatedCard();
				}
			}
		}

		/// <summary>
		/// Creates a full card view in the related-card panel, scales it to half the screen height,
		/// and keeps it as relatedCardView for ClearRelatedCard.
		/// </summary>
		public void ShowRelatedCard(Card card)
		{
			GameObject container = this.relatedCardPanel.gameObject;
			GameObject gameObject = UICardViewFactory.CreateCard(card, UICardViewFactory.CardType.FullCard, container, true, true, false, false, true, null);
			UICardView component = gameObject.GetComponent<UICardView>();
			this.PositionFullCardView(component, this.relatedCardContainer);
			this.relatedCardView = component;
		}

		/// <summary>
		/// Does nothing when no related card is shown. Otherwise it destroys the view through the
		/// factory and clears the field.
		/// </summary>
		public void ClearRelatedCard()
		{
			if (this.relatedCardView != null)
			{
				UICardViewFactory.DestroyCardView(this.relatedCardView);
				this.relatedCardView = null;
			}
		}

		/// <summary>
		/// Scales the card so its height is half the screen height. The widget height is first
		/// divided by the root's pixel size adjustment to get pixel units. For example, a 600-unit
		/// card with adjustment 1 on a 1080-pixel screen gets scale 540 / 600 = 0.9.
		/// </summary>
		private void PositionFullCardView(UICardView view, GameObject container)
		{
			UIWidget resizeWidget = view.resizeWidget;
			float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(view.gameObject);
			float cardHeight = (float)resizeWidget.height / pixelSizeAdjustment;
			float targetHeight = (float)Screen.height * 0.5f;
			float scale = targetHeight / cardHeight;
			view.transform.localScale = new Vector3(scale, scale, 1f);
		}
	}
}
