/*
 * Connects game-engine events and multiplayer messages to the on-screen board for this partial
 * MonoBehaviour. Each of the four action hooks (will/did perform, will/did apply) waits on the
 * shared VisibleForegroundElements list until no other element is visible. It then awaits the
 * matching step of the UI action that UIGameActionFactory returns. RunTurnPhase runs every allowed
 * action of the active phase, saves undo files before and after, and then starts the next phase.
 * Undo votes are kept in _remoteUndoVotes, keyed by player ID; the room master tallies them and
 * broadcasts the winner, and sync requests and responses pass raw save bytes that are then
 * reloaded. The rest covers card-view lookup, camera and render-texture setup, the log file,
 * option changes, and the fast-forward button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using ExitGames.Client.Photon.LoadBalancing;
using System.IO;

namespace Handelabra.Sentinels.View
{
    public partial class UIGameView : MonoBehaviour
    {
        /// <summary>
        /// A vote is stored only if its sender controls a hero, and a newer vote from the same
        /// player replaces the older one because the key is PlayerID. Only the room master tallies
        /// the votes with GetRemoteUndo. A winning file is broadcast with isVote false, so
        /// receiving clients take the else branch and load it with no vote check. Queued
        /// final-decision answers are cleared before the send and the local load.
        /// </summary>
        private void RemoteUndo(RemoteUndo undo, bool isVote)
        {
            if (isVote)
            {
                var playersInGame = MultiplayerManager.GetPlayersControllingAnyHeroes();
                if (playersInGame.Any(p => p.ID == undo.PlayerID))
                {
                    _remoteUndoVotes[undo.PlayerID] = undo;
                    if (MultiplayerManager.IsRoomMaster)
                    {
                        RemoteUndo result = GetRemoteUndo(_remoteUndoVotes, playersInGame);
                        if (result != null && !string.IsNullOrEmpty(result.UndoFile))
                        {
                            MultiplayerManager.ClearFinalDecisionAnswerQueue();
                            MultiplayerManager.SendUndo(result.UndoFile, false);
                            LoadUndoFile(undo.UndoFile, false);
                        }
                    }
                }
            }
            else
            {
                LoadUndoFile(undo.UndoFile, false);
            }
        }
        /// <summary>
        /// Returns the players whose stored vote names this entry's Key. A vote is dropped when its
        /// save file no longer exists, and a voter is dropped when they are not in
        /// PlayersInCurrentRoom. Each player appears at most once, in the dictionary's order.
        /// </summary>
        public IEnumerable<Player> GetPlayersVotingForUndoFileItem(UndoManager.UndoFile undo)
        {
            var voters = new List<Player>();
            var votesForCurrentDecision = _remoteUndoVotes.Values.Where(v => v.UndoFile == undo.Key && GameSerializer.DoesSaveFilenameExist(v.UndoFile));
            var voterIDs = votesForCurrentDecision.Select(v => v.PlayerID).Distinct();
            foreach (var voterID in voterIDs)
            {
                if (MultiplayerManager.PlayersInCurrentRoom.ContainsKey(voterID))
                {
                    voters.Add(MultiplayerManager.PlayersInCurrentRoom[voterID]);
                }
            }
            return voters;
        }
        /// <summary>
        /// Same filtering as GetPlayersVotingForUndoFileItem, but it accepts a vote for any
        /// non-empty, existing undo file. The result is everyone currently asking for some undo,
        /// whichever file they chose.
        /// </summary>
        public IEnumerable<Player> GetPlayersVotingForUndo()
        {
            var voters = new List<Player>();
            var votesForCurrentDecision = _remoteUndoVotes.Values.Where(v => !string.IsNullOrEmpty(v.UndoFile) && GameSerializer.DoesSaveFilenameExist(v.UndoFile));
            var voterIDs = votesForCurrentDecision.Select(v => v.PlayerID).Distinct();
            foreach (var voterID in voterIDs)
            {
                if (MultiplayerManager.PlayersInCurrentRoom.ContainsKey(voterID))
                {
                    voters.Add(MultiplayerManager.PlayersInCurrentRoom[voterID]);
                }
            }
            return voters;
        }

        /// <summary>
        /// Counts existing-file votes without checking room membership, so the result can exceed
        /// GetPlayersVotingForUndo. For example, with three valid votes where one voter has left
        /// the room, this returns 3 while the player list holds 2.
        /// </summary>
        public int GetTotalVoteCountForUndo()
        {
            var totalVotes = _remoteUndoVotes.Values.Count(v => !string.IsNullOrEmpty(v.UndoFile) && GameSerializer.DoesSaveFilenameExist(v.UndoFile));
            return totalVotes;
        }

        /// <summary>
        /// Logs an error whenever GameController.ForceFastCoroutines is set as a presentation hook
        /// starts. The context string names the hook that found it.
        /// </summary>
        private void LogErrorOnFastCoroutines(string context)
        {
            if (GameController.ForceFastCoroutines) Debug.LogError("ForceFastCoroutines is on inappropriately! " + context);
        }

        /// <summary>
        /// Picks the card whose villain-panel reaction should play, or returns null. The card
        /// source wins unless the action is a ModifyDealDamageAction. Then, for damage, the source
        /// beats the target; then come the card being played and the card being moved. For example,
        /// a DealDamageAction whose CardSource card and DamageSource are not active Ennead
        /// characters, but whose Target is, returns the Target.
        /// </summary>
        private Card EnneadCardForAction(GameAction action)
        {
            Card card = null;
            if (action.CardSource != null && action.CardSource.Card.IsActiveEnneadCharacter && !(action is ModifyDealDamageAction))
            {
                card = action.CardSource.Card;
            }
            else if (action is DealDamageAction)
            {
                DealDamageAction damageAction = action as DealDamageAction;
                if (damageAction.DamageSource != null && damageAction.DamageSource.IsActiveEnneadCharacter)
                {
                    card = damageAction.DamageSource;
                }
                else if (damageAction.Target != null && damageAction.Target.IsActiveEnneadCharacter)
                {
                    card = damageAction.Target;
                }
            }
            else if (action is PlayCardAction)
            {
                PlayCardAction playAction = action as PlayCardAction;
                if (playAction.CardToPlay != null && playAction.CardToPlay.IsActiveEnneadCharacter)
                {
                    card = playAction.CardToPlay;
                }
            }
            else if (action is MoveCardAction)
            {
                MoveCardAction moveAction = action as MoveCardAction;
                if (moveAction.CardToMove != null && moveAction.CardToMove.IsActiveEnneadCharacter)
                {
                    card = moveAction.CardToMove;
                }
            }
            return card;
        }

        /// <summary>
        /// The Ennead reaction is started but not awaited, so it runs alongside the UI action's
        /// WillPerformAction. Only the UI action delays the engine.
        /// </summary>
        private IEnumerator WillPerformAction(GameAction action)
        {
            DebugLogger.Log("WillPerformAction start: " + action);

            LogErrorOnFastCoroutines("WillPerformAction");

            // Passing this as the exclusion lets the view register itself as a foreground element
            // without blocking its own hooks. Any other visible element holds the hook here one
            // frame at a time.
            while (IsForegroundElementPresent(this))
            {
                yield return null;
            }

            var enneadCard = EnneadCardForAction(action);
            if (enneadCard != null)
            {
                Debug.Log("Ennead character will perform an action: " + action);
                this.StartCoroutine(villainPanel.WillPerformEnneadAction(enneadCard));
            }

            // GetAction can return null. That action then has no presentation, and the coroutine
            // only logs.
            var uiAction = UIGameActionFactory.GetAction(Instance.currentView, action);
            if (uiAction != null)
            {
                yield return this.StartCoroutine(uiAction.WillPerformAction());
            }

            DebugLogger.Log("WillPerformAction end: " + action);
        }

        /// <summary>
        /// Same wait-then-delegate pattern as WillPerformAction, awaiting the UI action's
        /// DidPerformAction step, with no Ennead reaction.
        /// </summary>
        private IEnumerator DidPerformAction(GameAction action)
        {
            DebugLogger.Log("DidPerformAction start: " + action);

            LogErrorOnFastCoroutines("DidPerformAction");

            while (IsForegroundElementPresent(this))
            {
                yield return null;
            }

            var uiAction = UIGameActionFactory.GetAction(Instance.currentView, action);
            if (uiAction != null)
            {
                yield return this.StartCoroutine(uiAction.DidPerformAction());
            }

            DebugLogger.Log("DidPerformAction end: " + action);

        }

        /// <summary>
        /// Same wait-then-delegate pattern, awaiting the UI action's WillApplyActionChanges step.
        /// </summary>
        private IEnumerator WillApplyActionChanges(GameAction action)
        {
            DebugLogger.Log("WillApplyActionChanges start: " + action);

            LogErrorOnFastCoroutines("WillApplyActionChanges");

            while (IsForegroundElementPresent(this))
            {
                yield return null;
            }

            var uiAction = UIGameActionFactory.GetAction(Instance.currentView, action);
            if (uiAction != null)
            {
                yield return this.StartCoroutine(uiAction.WillApplyActionChanges());
            }

            DebugLogger.Log("WillApplyActionChanges end: " + action);

        }

        /// <summary>
        /// Same wait-then-delegate pattern, awaiting the UI action's DidApplyActionChanges step.
        /// </summary>
        private IEnumerator DidApplyActionChanges(GameAction action)
        {
            DebugLogger.Log("DidApplyActionChanges start: " + action);

            LogErrorOnFastCoroutines("DidApplyActionChanges");

            while (IsForegroundElementPresent(this))
            {
                yield return null;
            }

            var uiAction = UIGameActionFactory.GetAction(Instance.currentView, action);
            if (uiAction != null)
            {
                yield return this.StartCoroutine(uiAction.DidApplyActionChanges());
            }

            DebugLogger.Log("DidApplyActionChanges end: " + action);
        }

        /// <summary>
        /// Runs one turn phase to completion. It saves an undo file first, then repeats one phase
        /// action per loop pass and re-checks CanPerformPhaseAction after each awaited action.
        /// After the loop it logs the try-to-play message, saves the before-undo file, and starts
        /// the next phase. That last coroutine is started but not awaited, so this coroutine
        /// finishes without waiting for the next phase.
        /// </summary>
        public IEnumerator RunTurnPhase(bool saveUndoFile = true)
        {
            // The pre-phase save is skipped when the caller opts out, when no phase is active, and
            // for start and end phases.
            if (saveUndoFile && GameController.ActiveTurnPhase != null && !GameController.ActiveTurnPhase.IsStart && !GameController.ActiveTurnPhase.IsEnd)
            {
                //Saving immediately before a turn phase starts just in case.
                bool success = UndoManager.SaveUndoFile(GameController.Game);
                // A failed save only matters in a room: it shows the resync panel without the
                // auto-load flag. Offline failures are ignored.
                if (MultiplayerManager.IsInRoom && !success)
                {
                    ResyncPanel.Show(false);
                }
            }

            //Clean things up before performing a turn phase.
            Resources.UnloadUnusedAssets();
            // Runs after UnloadUnusedAssets so memory released by unloaded assets is collected
            // before the phase's presentation starts.
            System.GC.Collect();

            TurnPhase phase = GameController.ActiveTurnPhase;
            TurnTakerController ttc = GameController.ActiveTurnTakerController;
            HeroTurnTakerController hero = null;
            // hero stays null for villain and environment turn takers. The use-power, draw and
            // incapacitated branches rely on it being set.
            if (ttc.IsHero) hero = ttc.ToHero();

            while (GameController.CanPerformPhaseAction(phase))
            {
                UpdateHUD();

                if (phase.IsPlayCard)
                {
                    if (phase.TurnTaker.IsHero)
                    {
                        yield return StartCoroutine(GameController.SelectAndPlayCardFromHand(hero));
                    }
                    else
                    {
                        yield return StartCoroutine(GameController.PlayTopCard(ttc));
                    }
                }
                else if (phase.IsUsePower)
                {
                    yield return StartCoroutine(GameController.SelectAndUsePower(hero));
                }
                else if (phase.IsDrawCard)
                {
                    // A draw phase always draws into the active hero's HeroTurnTaker; no card is
                    // selected.
                    yield return StartCoroutine(GameController.DrawCard(hero.HeroTurnTaker));
                }
                else if (phase.IsUseIncapacitatedAbility)
                {
                    yield return StartCoroutine(GameController.SelectAndUseIncapacitatedAbility(hero));
                }
            }

            // After the loop, a hero play phase whose action count is still above zero logs the
            // same message the logs use for a try-to-play step. For example, a count of 1 sends
            // the message, while 0 or null skips it.
            if (phase.IsPlayCard && phase.TurnTaker.IsHero && hero != null)
            {
                int? phaseActionCount = phase.GetPhaseActionCount();
                if (phaseActionCount != null && phaseActionCount.Value > 0)
                {
                    // we want to match the formatting that appears in the logs, and the language key is shared
                    // this is not the same message that appears in the UI, which is phrased as a question
                    string message = GameController.GetTryToPlayCardMessage(hero);
                    if (message != null)
                    {
                        yield return StartCoroutine(GameController.SendMessageAction(message, Priority.Medium, null));
                    }
                }
            }

            //Save undo file after the phase has been performed and before the next phase is performed
            if (GameController.ActiveTurnPhase != null)
            {
                // SaveBeforeUndoFileIfAppropriate decides for itself whether to write. As with the
                // first save, only an in-room failure raises the resync panel.
                var success = UndoManager.SaveBeforeUndoFileIfAppropriate(GameController);
                if (MultiplayerManager.IsInRoom && !success)
                {
                    ResyncPanel.Show(false);
                }
            }

            //Enter the next phase
            StartCoroutine(GameController.EnterNextTurnPhase());
        }

        //Returns all the card views that are present in this game view
        public IEnumerable<UICardView> FindAllCardViews()
        {
            // Gathers card views under the current layout and under every character panel, then
            // drops those marked IsBeingDestroyed. The Where is lazy, so each enumeration
            // re-checks that flag.
            List<UICardView> allCardViews = currentView.GetComponentsInChildren<UICardView>().ToList();
            foreach (UICharacterPanel characterPanel in characterPanels.Values)
            {
                allCardViews.AddRange(characterPanel.GetComponentsInChildren<UICardView>());
            }

            return allCardViews.Where(c => !c.IsBeingDestroyed);
        }

        //Returns any existing card views that correspond to the given cards
        public IEnumerable<UICardView> FindCardViewsForCards(IEnumerable<Card> cards)
        {
            // Keeps the order of the input cards and skips cards with no view. A card listed twice
            // adds its view twice, and each lookup rescans all views.
            IEnumerable<UICardView> all = FindAllCardViews();
            List<UICardView> result = new List<UICardView>();
            foreach (Card card in cards)
            {
                // If two views share a card, only the first one found is used.
                UICardView found = all.FirstOrDefault(v => v.Card == card);
                if (found != null)
                {
                    result.Add(found);
                }
            }

            return result;
        }

        //Returns any existing card views that correspond to the given card
        public UICardView FindCardViewForCard(Card card)
        {
            IEnumerable<UICardView> all = FindAllCardViews();
            UICardView result = all.FirstOrDefault(v => v.Card == card);

            return result;
        }

        //Takes in a card location and finds the UICardLocation it maps to
        public UICardLocation FindCardLocation(Location location)
        {
            // Maps an engine location to a UI container, or returns null. NextToCard is checked
            // first, whatever the owner. Villain and environment map only their play areas; the
            // active turn taker maps its play area and hand. Any other case, such as a card in a
            // non-active hero's hand or any deck or trash, returns null.
            UICardLocation uiLocation = null;

            //Find the place a UICardLocation for the location maps to, then return that object
            TurnTaker villainTaker = this.GameController.FindVillainTurnTakerController().TurnTaker;
            TurnTaker envTaker = this.GameController.FindEnvironmentTurnTakerController().TurnTaker;
            if (location.Name == LocationName.NextToCard)
            {
                // Uses the Instance singleton's card views. A missing owner view leaves the result
                // null.
                UICardView uiView = Instance.FindCardViewForCard(location.OwnerCard);
                if (uiView != null)
                {
                    uiLocation = uiView.NextToCardLocation;
                }
            }
            else if (location.OwnerTurnTaker == villainTaker)
            {
                if (location.Name == LocationName.PlayArea)
                {
                    uiLocation = currentView.villainCardsInPlayArea;
                }
            }
            else if (location.OwnerTurnTaker == envTaker)
            {
                if (location.Name == LocationName.PlayArea)
                {
                    uiLocation = currentView.environmentCardsInPlayArea;
                }
            }
            else if(location.OwnerTurnTaker == GameController.ActiveTurnTaker)
            {
                if (location.Name == LocationName.PlayArea)
                {
                    uiLocation = currentView.cardsInPlayArea;
                }
                else if (location.Name == LocationName.Hand)
                {
                    uiLocation = currentView.handArea;
                }
            }

            return uiLocation;
        }

        //Make sure all cameras are inactive, then make sure the appropriate camera is active
        private IEnumerator InitializeCameras()
        {
            // Waits until the end of the frame, then disables every MainCamera-tagged camera,
            // repeating each frame until at least one is found. Afterwards only the chosen panel's
            // render texture is switched on.
            yield return new WaitForEndOfFrame();

            GameObject[] cameras = null;
            do
            {
                cameras = GameObject.FindGameObjectsWithTag("MainCamera");
                for (int i = 0; i < cameras.Length; i++)
                {
                    Camera camera = cameras[i].GetComponent<Camera>();
                    Debug.Log("Turning off camera " + camera.name);
                    camera.enabled = false;
                }

                yield return new WaitForEndOfFrame();

            } while (cameras.Length == 0);

            // Uses the active turn taker's panel, falling back to the villain's when there is
            // none.
            TurnTaker tt = GameController.ActiveTurnTaker;
            if (tt == null)
            {
                tt = GameController.FindVillainTurnTakerController().TurnTaker;
            }

            // The characterPanels dictionary is indexed with the turn taker's Identifier, so a
            // turn taker with no panel throws KeyNotFoundException.
            UICharacterPanel panel = characterPanels[tt.Identifier];
            Debug.Log("Turning on camera for panel " + panel.name);
            panel.SetRenderTextureEnabled(true);
        }

        private void InitializeStaticRenderTextures()
        {
            // GL.Clear draws into RenderTexture.active, so the previous target is saved here and
            // restored after every texture is cleared.
            RenderTexture prev = RenderTexture.active;

            TurnTaker tt = GameController.ActiveTurnTaker;
            if (tt == null)
            {
                tt = GameController.FindVillainTurnTakerController().TurnTaker;
            }

            UICharacterPanel panel = characterPanels[tt.Identifier];

            Color lightGray = new Color32(200, 200, 200, 255);
            foreach(RenderTexture texture in panel.renderTexturePanel.renderTextures)
            {
                RenderTexture.active = texture;
                // Clears both depth and colour of each of the panel's render textures to light
                // gray, which is 200 of 255 in each channel.
                GL.Clear(true, true, lightGray);
            }
            panel.SetRenderTextureEnabled(true);

            RenderTexture.active = prev;
        }

        private void InitializeStaticEnvironmentTextures(TurnTaker environment)
        {
            // Gives each panel a distinct random index in [0, Count). Random.Range with ints
            // excludes the upper bound, and there are as many panels as indexes. With 3 panels the
            // first draw takes any of 0–2, and later draws retry until they hit an unused value.
            HashSet<int> indexes = new HashSet<int>();
            foreach (UICharacterPanel panel in characterPanels.Values)
            {
                int index;
                do
                {
                    index = UnityEngine.Random.Range(0, characterPanels.Count);
                }
                while (indexes.Contains(index));

                indexes.Add(index);

                // The texture load is started but not awaited, so textures can appear after this
                // method returns.
                StartCoroutine(ResourceHelper.LoadEnvironmentPanelTextureAsync(this, panel.renderTexturePanel.texture, environment, index));
            }

            TurnTaker tt = GameController.ActiveTurnTaker;
            if (tt == null)
            {
                tt = GameController.FindVillainTurnTakerController().TurnTaker;
            }

            UICharacterPanel panel2 = characterPanels[tt.Identifier];
            panel2.SetRenderTextureEnabled(true);
        }

        public void OnShowMenu()
        {
            // Only sets a flag asking the feedback panel to capture a screenshot; nothing is
            // captured here.
            this.FeedbackPanel.ShouldCaptureScreenshot = true;
        }

        private void WriteLogFileOutput(string message) 
        {
            // The file is opened lazily on the first write, in append mode, with AutoFlush on.
            // Each line reaches disk at once, even if CloseLogFileOutput is never called.
            if (LogFileOutput == null) {
                string path = GameSerializer.GetLogFilePath();
                Debug.Log("Opening log file " + path);
                LogFileOutput = new System.IO.StreamWriter(path, true);
                LogFileOutput.AutoFlush = true;
            }

            LogFileOutput.WriteLine(message);
        }

        public void CloseLogFileOutput() {
            // Flushes and closes the writer before copying the log, then nulls the field so the
            // next write reopens the file.
            if (LogFileOutput != null) {
                LogFileOutput.Flush();
                LogFileOutput.Close();
                LogFileOutput = null;
                GameSerializer.CopyLogFile();
            }
        }

        public void UpdateFromOptions()
        {
            // Applies the stored effects volume to the AudioSource on the UIGameActionFactory
            // instance.
            UIGameActionFactory.Instance.GetComponent<AudioSource>().volume = PlayerPrefsX.GetFloat(GameConstants.EffectsVolumeKey, GameConstants.EffectsVolumeDefaultValue);

            //Update music if it's on and the music player exists
            float volume = PlayerPrefsX.GetFloat(GameConstants.MusicVolumeKey, GameConstants.MusicVolumeDefaultValue);
            // Music is refreshed only if its volume is above zero and the audio controller exists.
            // The environment identifier is passed as both arguments.
            if (volume > 0 && AudioController.DoesInstanceExist())
            {
                var environment = GameController.FindEnvironmentTurnTakerController().TurnTaker.Identifier;
                //if env->env and environment has death music, then changing the environment does not cause the death music to be replaced with another track.
                MusicHelper.EnsureMusicIsPlaying(environment, environment);
            }

            //Update page turn speed
            this.BookController.book.turntime = GameConstants.PageTurnDuration;

            //Update character panel image fade speed
            foreach (UICharacterPanel panel in this.characterPanels.Values)
            {
                panel.renderTexturePanel.tweenColor.duration = GameConstants.PanelFadeDuration;
            }

            bool autoDraw;
            bool autoGainHPOrder;
            bool autoHandDiscard;
            // In a room, the three auto-decision settings come from room properties, so every
            // client uses the same values; offline they come from local preferences.
            if (MultiplayerManager.IsInRoom)
            {
                //This check make it so that multiplayer games get their auto decision preferences
                //from room properties rather than the player's preferences.
                autoDraw = MultiplayerManager.GetRoomProperty<bool>("ad");
                autoGainHPOrder = MultiplayerManager.GetRoomProperty<bool>("ag");
                autoHandDiscard = MultiplayerManager.GetRoomProperty<bool>("adh");
            }
            else
            {
                autoDraw = PlayerPrefsX.GetBool(GameConstants.AutoDrawKey, GameConstants.AutoDrawDefaultValue);
                autoGainHPOrder = PlayerPrefsX.GetBool(GameConstants.AutoGainHPOrderKey, GameConstants.AutoGainHPOrderDefaultValue);
                autoHandDiscard = PlayerPrefsX.GetBool(GameConstants.AutoDiscardHandKey, GameConstants.AutoDiscardHandDefaultValue);
            }

            // Each setting maps only to Always or Never; Smart is never chosen here.
            GameController.PlayerPolicies.AutoDrawCards = autoDraw ? AlwaysSmartNever.Always : AlwaysSmartNever.Never;
            GameController.PlayerPolicies.AutoDecideGainHPOrder = autoGainHPOrder ? AlwaysSmartNever.Always : AlwaysSmartNever.Never;
            GameController.PlayerPolicies.AutoDecideHandDiscardOrder = autoHandDiscard ? AlwaysSmartNever.Always : AlwaysSmartNever.Never;
        }

        public void RestartGamePressed()
        {
            // The first press only reveals the confirm button; RestartConfirmPressed does the
            // restart.
            ConfirmRestartButton.gameObject.SetActive(true);
        }

        public void RestartConfirmPressed()
        {
            // Deletes the continue save, then builds new-game data either for the tutorial or from
            // the current game, before pushing the Loading view.
            GameSerializer.RemoveContinue();

            NewGameDataContainer data = NewGameDataContainer.CreateInstance(true);
            if (IsTutorialMode)
                data.ConfigureForTutorial();
            else
                data.ConfigureWithGame(this.GameController.Game);
            MenuController.PushViewController("Loading");
        }

        //Add this monobehavior to the list of foreground elements.  We will not proceed to the next
        //threaded coroutine until there are no foreground elements remaining.
        public void AddVisibleForegroundElement(MonoBehaviour monoBehaviour)
        {
            // Duplicates are refused, so one RemoveVisibleForegroundElement call fully clears an
            // element.
            if (!VisibleForegroundElements.Contains(monoBehaviour))
            {
                VisibleForegroundElements.Add(monoBehaviour);
            }
        }

        public void RemoveVisibleForegroundElement(MonoBehaviour monoBehaviour)
        {
            if (VisibleForegroundElements.Contains(monoBehaviour))
            {
                VisibleForegroundElements.Remove(monoBehaviour);
            }
        }

        public bool IsForegroundElementPresent(MonoBehaviour exclude)
        {
            // True when any registered element other than exclude is present.
            return VisibleForegroundElements.Any(mb => mb != exclude);
        }

        public void SetUserInteractionEnabled(bool enabled)
        {
            // An active blocker means interaction is off, so the flag is inverted.
            InteractionBlocker.SetActive(!enabled);
        }

        public void ContinueDemoPressed()
        {
            this.DemoPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// A card is selectable if there is no restriction list or the list contains it, and the
        /// presentation is not restricted to skipping. Optional play-from-hand or play-from-deck
        /// card selections also need CanPlayCard to return CanPlay. For example, an optional
        /// PlayCardFromHand with no restriction list still rejects a card the engine cannot play.
        /// Mandatory decisions skip that check.
        /// </summary>
        public bool CanSelectCardForDecisionPresentation(Card card, UIDecisionPresentation presentation)
        {
            // It is possible to select any card chosen by the answer data, 
            // or any card if the answer data does not contain a card list. 
            bool result = (presentation.RestrictedCardChoices == null || presentation.RestrictedCardChoices.Contains(card)) && !presentation.RestrictedToSkip;
            if (result && presentation.Decision is SelectCardDecision)
            {
                SelectionType selectionType = presentation.Decision.SelectionType;
                if (presentation.Decision.IsOptional)
                {
                    if (selectionType == SelectionType.PlayCardFromHand || selectionType == SelectionType.PlayCardFromDeck)
                    {
                        var cardController = GameController.FindCardController(card);
                        // The second argument is true only for deck plays.
                        var can = GameController.CanPlayCard(cardController, selectionType == SelectionType.PlayCardFromDeck);
                        result = can == CanPlayCardResult.CanPlay;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Answers a sync request by sending the stored bytes for key to the requesting player. If
        /// the data cannot be read, nothing is sent and only a warning is logged.
        /// </summary>
        private void HandleOnSyncRequest(string key, int playerID)
        {
            byte[] bytes = GameSerializer.ReadGameData(key);
            if (bytes != null)
            {
                MultiplayerManager.SendSyncResponse(key, playerID, bytes);
            }
            else
            {
                Debug.LogWarning("Could not get bytes for " + key);
            }
        }

        /// <summary>
        /// The received bytes are written locally before anything loads. If the write fails, no
        /// resync prompt or load happens.
        /// </summary>
        private void HandleOnSyncResponse(string key, int playerID, byte[] bytes, IEnumerable<RemoteDecisionAnswer> answers)
        {
            Debug.Log("HandleOnSyncResponse for " + key);
            var success = GameSerializer.WriteGameData(key, bytes);
            if (success)
            {
                Debug.Log("Successfully wrote " + bytes.Length + " to " + key);
                StartCoroutine(PromptAndLoadResync(key, answers));
            }
            else
            {
                Debug.LogWarning("Could not write game data for " + key);
            }
        }

        /// <summary>
        /// Waits until the resync panel is dismissed, meaning its GameObject is no longer active.
        /// Then it loads the synced file with the flag set to true, and only after the load passes
        /// the accompanying decision answers to the DecisionManager.
        /// </summary>
        private IEnumerator PromptAndLoadResync(string key, IEnumerable<RemoteDecisionAnswer> answers)
        {
            Analytics.LogMultiplayerResyncReceived(key);
            ResyncPanel.Show(true);
            while (ResyncPanel.gameObject.activeSelf)
            {
                yield return null;
            }
            LoadUndoFile(key, true);
            MultiplayerManager.Instance.DecisionManager.AddSyncedDecisionAnswers(answers);
            yield return null;
        }
        private void HandleOnPlayerLeft(int playerID, bool isComingBack, bool isInactive)
        {
            Debug.Log("HandleOnPlayerLeft: " + playerID);
            // Once the room's game-over flag is set, departures are ignored.
            if (!MultiplayerManager.GetRoomProperty<bool>("go")) //"Game Over" flag
            {
                //Show player left panel so players in the room can assign heroes.
                ReassignHeroesPanel.ShowForPlayerLeft(playerID, isComingBack, isInactive);
                //If a player has voted before and then left, their votes don't count anymore.  Remove them from the decision and undo lists.
                RemoveVotes(playerID);
            }
        }

        public void MultiplayerPropertiesChanged()
        {
            Debug.Log("UIGameView MultiplayerPropertiesChanged");
            //Refresh the hand if we are viewing it and open/closed hand setting has changed.
            RefreshOpenClosedHands();

            //If the open-hand setting has changed, update the decision presentation so only
            //available choices are selectable
            UpdateVisibleDecisionPresentations();

            //If the Multiplayer turn options enum changed, update the player markers.
            foreach (var layout in new UITurnTakerLayout[] { heroLayout, villainLayout, environmentLayout })
            {
                layout.UpdateAllPlayerMarkers();
            }
        }

        /// <summary>
        /// Acts only while the hero layout shows an active hero and the "oh" room property is
        /// false. It refreshes the hand only when the first card's sprite disagrees with the
        /// closed-hand view. For example, if the view should be closed but the sprite name does not
        /// end in "DeckBack", the hand is refreshed. An empty hand is never refreshed.
        /// </summary>
        public void RefreshOpenClosedHands()
        {
            //If closed-hand setting has changed while an active hero is being shown,
            //refresh the hand.
            if (currentView == heroLayout && GameController.Game.ActiveTurnTaker.IsHero && !MultiplayerManager.GetRoomProperty<bool>("oh"))
            {
                var isClosedHandView = MultiplayerManager.IsClosedHandView(GameController.Game.ActiveTurnTaker);
                var firstHandCard = heroLayout.handArea.GetOrderedCardViews().FirstOrDefault();
                if (firstHandCard != null && isClosedHandView != firstHandCard.CardImage.spriteName.EndsWith("DeckBack"))
                {
                    currentView.handArea.RefreshAllCardViews();
                    currentView.handArea.RefreshLayoutNextFrame(false);
                }
            }
        }

        /// <summary>
        /// Clears the player's decision votes and undo vote, so they no longer count toward any
        /// tally.
        /// </summary>
        private void RemoveVotes(int playerID)
        {
            MultiplayerManager.Instance.DecisionManager.RemoveVotes(playerID);
            if (_remoteUndoVotes.ContainsKey(playerID))
            {
                _remoteUndoVotes.Remove(playerID);
            }
        }


        /// <summary>
        /// Sets the flag, then hides the visible prompt, dismisses the temporary full card, and
        /// skips the damage panel.
        /// </summary>
        public void StartFastForwarding()
        {
            Debug.Log("StartFastForwarding");
            IsFastForwarding = true;
            if (promptDisplay.gameObject.activeSelf) HidePrompt();
            TemporaryFullCardPanel.GetComponent<DismissTemporaryCard>().DismissTheCard();
            UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>().DealDamagePanel.Skip();
        }
        public void StopFastForwarding()
        {
            IsFastForwarding = false;
        }
        /// <summary>
        /// Schedules the button to appear after a delay. _showFastForwardSoon blocks a second
        /// schedule, and it is cleared only in HideFastForwarding, so no new schedule starts until
        /// the button is hidden.
        /// </summary>
        public void ShowFastForwardingWithDelay()
        {
            if (!FastForwarder.IsShown && _showFastForwardSoon == null)
            {
                // Started by method name, but the returned Coroutine handle is kept so that
                // HideFastForwarding can stop this coroutine.
                _showFastForwardSoon = StartCoroutine("WaitThenShowFastForwarding");
            }
        }

        private IEnumerator WaitThenShowFastForwarding()
        {
            yield return new WaitForSeconds(GameConstants.FastForwardButtonDelay);
            ShowFastForwardingNow();
        }
        public void ShowFastForwardingNow()
        {
            FastForwarder.Show();
        }
        /// <summary>
        /// Cancels a pending delayed show, if any, before hiding, so the button cannot reappear
        /// after this call.
        /// </summary>
        public void HideFastForwarding()
        {
            if (_showFastForwardSoon != null)
            {
                StopCoroutine(_showFastForwardSoon);
                _showFastForwardSoon = null;
            }
            FastForwarder.Hide();
        }
    }
}
