using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Handelabra.Sentinels.Engine.Model;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// The view controller for the multiplayer menu scene.
    /// </summary>
    public class MultiplayerMenuViewController : MonoBehaviour
    {
        #region Enumerations
        /// <summary>
        /// Indicates whether a player can join a given room.
        /// </summary>
        public enum CanJoinRoomResult
        {
            /// <summary>
            /// The player can join the room.
            /// </summary>
            CanJoin = 0,

            /// <summary>
            /// It is unknown whether the player can join the room.
            /// </summary>
            CannotJoinUnknown,

            /// <summary>
            /// The player cannot join the room because the game has already started.
            /// </summary>
            CannotJoinGameHasStarted,

            /// <summary>
            /// The player cannot join the room because it is full.
            /// </summary>
            CannotJoinFull,

            /// <summary>
            /// The player cannot join the room because it requires expansion packs.
            /// </summary>
            CannotJoinRequiredExpansions,

            /// <summary>
            /// The player cannot join the room because there are no public slots available.
            /// </summary>
            CannotJoinNoPublicSlots,

            /// <summary>
            /// The player cannot join the room because they've been kicked.
            /// </summary>
            CannotJoinKicked
        }
        #endregion // Enumerations

        #region InspectorFields
        /// <summary>
        /// The label that displays the overall connect status of the game.
        /// </summary>
        public UILabel StatusLabel;

        /// <summary>
        /// The panel that shows when the player is connected.
        /// </summary>
        public UIPanel ConnectedPanel;

        /// <summary>
        /// The panel that allows the player to edit their player name.
        /// </summary>
        public UIPanel PlayerNameEditPanel;

        /// <summary>
        /// The text box that displays and allows edit of player name.
        /// </summary>
        public UIInput PlayerNameTextBox;

        /// <summary>
        /// The grid that displays the available games.
        /// </summary>
        public UIGrid GameListGrid;

        /// <summary>
        /// The prefab to use as a game entry in the game list.
        /// </summary>
        public GameObject GameListEntryPrefab;

        /// <summary>
        /// The popup list of the quick play hero choice.
        /// </summary>
        public UIScrollablePopupList QuickPlayHeroPopupList;

        /// <summary>
        /// The label displaying current quick play hero setting.
        /// </summary>
        public UILabel QuickPlayHeroLabel;

        /// <summary>
        /// The component that identifies this player in multiplayer games.
        /// </summary>
        public UIPlayerMarker PlayerMarker;

        /// <summary>
        /// The panel that shows while the player is connecting.
        /// </summary>
        public UIPanel ConnectingPanel;

        /// <summary>
        /// The panel that shows when the player is waiting to pair their account to joining a friend's game.
        /// </summary>
        public UIPanel JoiningPanel;

        /// <summary>
        /// The label that displays text about the party we are joining and the game that we are joining.
        /// </summary>
        public UILabel JoiningLabel;

        /// <summary>
        /// The panel that shows rejoining a game.
        /// </summary>
        public UIPanel RejoinGamePanel;

        /// <summary>
        /// The container that will house the rejoin game entry.
        /// </summary>
        public UIWidget RejoinGameEntryParent;

        /// <summary>
        /// The panel that contains the error message when we are unable to join a game.
        /// </summary>
        public UIPanel ErrorPanel;

        /// <summary>
        /// The label that displays the main error message.
        /// </summary>
        public UILabel ErrorMessageLabel;

        /// <summary>
        /// The label that displays the error message details.
        /// </summary>
        public UILabel ErrorDetailsLabel;

        /// <summary>
        /// The developer test button.
        /// </summary>
        public UIButton DeveloperTestButton;

        /// <summary>
        /// The observer demo button.
        /// </summary>
        public UIButton ObserverDemoButton;

        /// <summary>
        /// The multiplayer settings dialog.
        /// </summary>
        public UIMultiplayerSettingsDialog MultiplayerSettingsDialog;

        /// <summary>
        /// The panel for allowing users to find a specific game by name.
        /// </summary>
        public UIPanel FindGamePanel;

        /// <summary>
        /// The text box in which players can enter a named game.
        /// </summary>
        public UIInput RoomNameTextBox;

        /// <summary>
        /// The label for showing errors if the room could not be joined by name.
        /// </summary>
        public UILabel FindGameErrorLabel;

        /// <summary>
        /// The panel that shows when the connection is lost.
        /// </summary>
        public UIPanel DisconnectionPanel;

        /// <summary>
        /// The text file where the serialized profile store data resides.
        /// </summary>
        public TextAsset ProfileData;

        /// <summary>
        /// The scroll view for the game list.
        /// </summary>
        public UIScrollView GameListScrollView;

        /// <summary>
        /// The game object that displays the beta feedback banner.
        /// </summary>
        public GameObject BetaFeedbackPanel;

        /// <summary>
        /// The container that houses the game instructions panel.
        /// </summary>
        public UIPanel HelpPanelContainer;

        /// <summary>
        /// The game instructions panel.
        /// </summary>
        public HelpPanel HelpPanel;

        /// <summary>
        /// The game center service panel.
        /// </summary>
        public GameCenterServicePanel GameCenterServicePanel;

        /// <summary>
        /// The Amazon GameCircle service panel.
        /// </summary>
        public AmazonGameCircleServicePanel AmazonGameCircleServicePanel;

        /// <summary>
        /// The GooglePlay game services panel.
        /// </summary>
        public GooglePlayGameServicePanel GooglePlayGameServicePanel;

        /// <summary>
        /// The Steam service panel.
        /// </summary>
        public SteamServicePanel SteamServicePanel;

        /// <summary>
        /// Debugging text box for viewing player ID.
        /// </summary>
        public UIInput DebugPlayerIDTextBox;

        /// <summary>
        /// The container that houses the periodical game.
        /// </summary>
        public UIWidget PeriodicalGameContainer;

        /// <summary>
        /// The periodical game view.
        /// </summary>
        public PeriodicalView PeriodicalGameView;
        #endregion // InspectorFields

        #region Fields
        private MultiplayerServicePanel _servicePanel;
        private IEnumerable<DeckDefinition> _sortedPlayableHeroDecks;
        #endregion // Fields

        #region PrivateMethods
        private void SubscribeEvents()
        {
            // Handlers attach only if the manager and client exist when Start runs. A client
            // created later would not get these handlers.
            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnStateChangeAction += StateChanged;
                MultiplayerManager.Instance.Client.OnGameListChanged += GameListChanged;
                MultiplayerManager.Instance.Client.OnJoinGameFailed += JoinGameFailed;
                MultiplayerManager.Instance.Client.OnJoinRandomGameFailed += JoinRandomGameFailed;
                MultiplayerManager.Instance.Client.OnCreateGameFailed += CreateGameFailed;
            }
        }

        private void UnsubscribeEvents()
        {
            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnStateChangeAction -= StateChanged;
                MultiplayerManager.Instance.Client.OnGameListChanged -= GameListChanged;
                MultiplayerManager.Instance.Client.OnJoinGameFailed -= JoinGameFailed;
                MultiplayerManager.Instance.Client.OnJoinRandomGameFailed -= JoinRandomGameFailed;
                MultiplayerManager.Instance.Client.OnCreateGameFailed -= CreateGameFailed;
            }
        }
        #endregion

        #region EventHandlers
        private void Awake()
        {
            // The Google Play panel is the only service panel used here. The other service panel
            // fields are never read in this class.
            _servicePanel = GooglePlayGameServicePanel;
            if (_servicePanel != null)
            {
                _servicePanel.SubscribeEvents();
            }
        }

        private void Start()
        {
            // fade in the background music
            MusicHelper.EnsureMusicIsPlaying(GameConstants.MainMenuMusicID, null);

            // hide the naming panel until we are connected
            ConnectedPanel.gameObject.SetActive(false);

            // hide the connecting panel until we start connecting
            ConnectingPanel.gameObject.SetActive(false);

            // start with the join panel hidden until connected
            JoiningPanel.gameObject.SetActive(false);

            // Hide disconnection panel
            DisconnectionPanel.gameObject.SetActive(false);

            SubscribeEvents();

            // assign an initial color, icon and name if we don't have one
            if (string.IsNullOrEmpty(PlayerPrefsX.GetString(GameConstants.MultiplayerProfileColorKey)))
            {
                // load the color profile from the json text asset
                ProfileDataModel profileStore = new ProfileDataModel(ProfileData.text);

                // grab a random color and set it in player prefs
                System.Random random = new System.Random();
                ProfileColor randomVisibleColor = profileStore.Colors.Where(c => c.IsAllowed).TakeRandom(1, random).First();
                PlayerPrefsX.SetString(GameConstants.MultiplayerProfileColorKey, randomVisibleColor.ColorString);

                PlayerPrefsX.Save();
            }

            if (string.IsNullOrEmpty(PlayerPrefsX.GetString(GameConstants.MultiplayerProfileImageKey)))
            {
                // default the image
                PlayerPrefsX.SetString(GameConstants.MultiplayerProfileImageKey, "DefaultIcon");

                PlayerPrefsX.Save();
            }

            // Schrodinger's player state
            if (MultiplayerManager.IsInRoom)
            {
                Debug.Log("MultiplayerMenuViewController Start: IsInRoom");

                // restart in new room
                MultiplayerManager.LeaveRoom(false);
            }
            else if (MultiplayerManager.IsConnected)
            {
                Debug.Log("MultiplayerMenuViewController Start: IsConnected");

                // already connected, show that state
                StateChanged(ClientState.ConnectedToMaster);
            }
            else
            {
                Debug.Log("MultiplayerMenuViewController Start: Not Connected");

                if (MultiplayerManager.HasPlayerName)
                {
                    Connect();
                }
                else
                {
                    Authenticate();
                }
            }

            // populate quick play hero list
            _sortedPlayableHeroDecks = DLCHelper.AllPlayableHeroIdentifiers
                .Select(d => DeckDefinitionCache.GetDeckDefinition(d))
                .OrderBy(d => d.SortName);

            QuickPlayHeroPopupList.items.Add("any hero");
            QuickPlayHeroPopupList.items.AddRange(_sortedPlayableHeroDecks.Select(d => d.Name));

            // hide the test button in release
            if (!Debug.isDebugBuild)
            {
                DeveloperTestButton.gameObject.SetActive(false);
            }

            // hide observer demo button
            bool observerDemoGameEnabled = false;
            ObserverDemoButton.gameObject.SetActive(observerDemoGameEnabled);

            // hide beta feedback panel
            bool showBetaPanel = false;
            BetaFeedbackPanel.SetActive(showBetaPanel);

            if (ParseManager.Initialized)
            {
                // The cached periodical is shown at once, and the async fetch replaces it when it
                // returns. A null result hides the container.
                DisplayPeriodical(ScenarioManager.LatestPeriodical);
                ScenarioManager.FetchLatestPeriodicalAsync(OnPeriodicalQuerySingleResult);
            }
            else
            {
                DisplayPeriodical(null);
            }
        }

        private void OnDestroy()
        {
            UnsubscribeEvents();
        }

        private void Update()
        {
            string testStatus = MultiplayerManager.IsConnected ? "Connected!" : "Not connected!";

            string connectionError = MultiplayerManager.ConnectionError;

            if (connectionError != null)
            {
                testStatus += " Error: " + connectionError;

                ConnectingPanel.gameObject.SetActive(false);
            }
            else if (MultiplayerManager.IsConnected)
            {
                // PlayersOnMasterCount includes this client, so one is subtracted. With 3 players
                // on master, the label reports 2 other players. A count of zero or below reads as
                // nobody.
                int lobbyCount = MultiplayerManager.Instance.Client.PlayersOnMasterCount - 1;
                string lobbyString = lobbyCount <= 0 
                    ? "Nobody else is looking for a game right now."
                    : lobbyCount == 1
                        ? "1 other player is looking for a game right now."
                        : string.Format("{0} other players are looking for a game right now.", lobbyCount);

                int inGameCount = MultiplayerManager.Instance.Client.PlayersInRoomsCount;
                string inGameString = inGameCount <= 0
                    ? "Nobody is in a game."
                    : inGameCount == 1
                        ? "1 player is in a game."
                        : string.Format("{0} players are in games.", inGameCount);

                testStatus += string.Format(" {0} {1}", lobbyString, inGameString);
            }

            StatusLabel.text = testStatus;

            if (MultiplayerManager.IsConnected)
            {
                PlayerMarker.gameObject.SetActive(true);
                PlayerMarker.ConfigureWithPlayer(MultiplayerManager.Instance.Client.LocalPlayer);
            }
            else
            {
                PlayerMarker.gameObject.SetActive(false);
            }
        }
        #endregion // EventHandlers

        #region PrivateMethods
        private void OnPeriodicalQuerySingleResult(Periodical periodical)
        {
            DisplayPeriodical(periodical);
        }

        private void DisplayPeriodical(Periodical periodical)
        {
            if (periodical != null)
            {
                PeriodicalGameContainer.gameObject.SetActive(true);
                PeriodicalGameView.ConfigureWithPeriodical(periodical, true);
            }
            else
            {
                PeriodicalGameContainer.gameObject.SetActive(false);
            }
        }

        private void Authenticate()
        {
            if (_servicePanel != null)
            {
                Debug.Log("Authenticating...");
                _servicePanel.Authenticate();
            }
        }

        /// <summary>
        /// Connect to the multiplayer server.
        /// </summary>
        public void Connect()
        {
            ConnectedPanel.gameObject.SetActive(false);
            DisconnectionPanel.gameObject.SetActive(false);

            ConnectingPanel.gameObject.SetActive(true);

            MultiplayerManager.Instance.Connect();
        }

        private void ShowJoining(string message)
        {
            JoiningLabel.text = message;
            JoiningPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// The joining panel is hidden so the error dialog replaces the progress message.
        /// </summary>
        private void ShowErrorDialog(string message, string debugMessage)
        {
            JoiningPanel.gameObject.SetActive(false);
            ErrorPanel.gameObject.SetActive(true);

            ErrorMessageLabel.text = message;
            ErrorDetailsLabel.text = debugMessage;
        }
        #endregion // PrivateMethods

        #region PublicMethods
        /// <summary>
        /// Quick play a game.
        /// </summary>
        public void QuickPlay()
        {
            MultiplayerManager.ClearLastRoom();

            string heroIdentifierSpecified = GetQuickPlayHeroIdentifier();

            ShowJoining("Joining game...");

            Analytics.LogMultiplayerQuickPlay(heroIdentifierSpecified);

            // attempt to find a game, preferring one with the specified challenge
            MultiplayerManager.JoinRandomRoom(heroIdentifierSpecified, null);
        }

        /// <summary>
        /// Find a specific game.
        /// </summary>
        public void FindGame()
        {
            FindGamePanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Join an already created game by name.
        /// </summary>
        public void JoinNamedGame()
        {
            MultiplayerManager.ClearLastRoom();

            string roomName = RoomNameTextBox.value;
            if (!string.IsNullOrEmpty(roomName))
            {
                // sanitize name
                string searchName = roomName.Trim().ToLower().Replace("#", string.Empty).Replace("'", string.Empty);

                Dictionary<string, RoomInfo> actualRooms = MultiplayerManager.Instance.Client.RoomInfoList;
                // More than one room can normalize to the same search name. In that case the first
                // key in dictionary order wins, and that order is not guaranteed.
                Dictionary<string, RoomInfo> possibleRoom = actualRooms
                    .Where(r => r.Key.ToLower().Replace("#", string.Empty).Replace("'", string.Empty).Equals(searchName))
                    .ToDictionary(r => r.Key, r => r.Value);
                
                if (possibleRoom.Count == 0)
                {
                    Analytics.LogEvent("Multiplayer Find Game Not Found");
                    FindGameErrorLabel.text = "Could not find that game.";
                }
                else
                {
                    string actualRoomName = possibleRoom.Keys.First();
                    Debug.Log("Actual room name is " + actualRoomName);

                    RoomInfo info = actualRooms[actualRoomName];

                    // Passing searchingByName as true skips the public-slot check in CanJoinRoom.
                    // A named game can therefore be joined even when C7 reports no free public
                    // slots.
                    CanJoinRoomResult canJoinResult = CanJoinRoom(info, true);
                    if (canJoinResult == CanJoinRoomResult.CanJoin)
                    {
                        Analytics.LogEvent("Multiplayer Find Game Success");
                        FindGamePanel.gameObject.SetActive(false);
                        FindGameErrorLabel.text = null;

                        ShowJoining("Joining game...");
                        MultiplayerManager.JoinRoom(actualRoomName);
                    }
                    else
                    {
                        string message = "Could not join the game";

                        switch (canJoinResult)
                        {
                            case CanJoinRoomResult.CannotJoinFull:
                                message += " because it is full.";
                                break;
                            case CanJoinRoomResult.CannotJoinGameHasStarted:
                                message += " because it has already started.";
                                break;
                            case CanJoinRoomResult.CannotJoinKicked:
                                message += " because you have been kicked.";
                                break;
                            case CanJoinRoomResult.CannotJoinRequiredExpansions:
                                message += " because you do not have the required expansion packs installed.";
                                break;
                            default:
                                message += ".";
                                break;
                        }

                        Analytics.LogEvent("Multiplayer Find Game Could Not Join");
                        FindGameErrorLabel.text = message;
                    }
                }
            }
        }

        /// <summary>
        /// Custom set up a game.
        ///
        /// Will open the Multiplayer Settings Dialog 
        /// if one exists, otherwise it will use settings
        /// from the PlayerPrefs.
        /// </summary>
        public void CustomGame()
        {
            MultiplayerManager.ClearLastRoom();

            if (MultiplayerSettingsDialog != null)
            {
                MultiplayerSettingsDialog.gameObject.SetActive(true);

                if (MultiplayerSettingsDialog.CreateGameButton != null)
                    MultiplayerSettingsDialog.CreateGameButton.gameObject.SetActive(true);
            }
            else
            {
                ShowJoining("Creating game...");
                MultiplayerManager.CreateRoom(null, null);
            }
        }

        /// <summary>
        /// Creates a custom game based on the options of the custom game settings dialog.
        /// </summary>
        public void CreateCustomGame()
        {
            MultiplayerManager.ClearLastRoom();

            // Without a settings dialog, the hash stays null and the room is created with default
            // properties.
            Hashtable hash = null;
            string joinGameMessage = "Creating game...";
            byte? customPeriodicalMaxPlayerCount = null;

            if (MultiplayerSettingsDialog != null)
            {
                // get the custom properties to pass to the next scene
                hash = MultiplayerSettingsDialog.GetMultiplayerSettings();

                // add the periodical to the game startup settings if there is one.
                if (PlayerPrefsX.HasKey(GameConstants.MultiplayerCustomGamePeriodicalIDKey))
                {
                    string periodicalObjectID = PlayerPrefsX.GetString(GameConstants.MultiplayerCustomGamePeriodicalIDKey);
                    Periodical periodical = ScenarioManager.GetPeriodicalByID(periodicalObjectID);

                    // This assumes GetMultiplayerRoomProperties and GetPeriodicalByID both return
                    // values. A periodical ID with no cached periodical would throw here.
                    hash.Merge(periodical.GetMultiplayerRoomProperties());
                    // The maximum player count becomes the scenario's hero count, narrowed to a
                    // byte. For example, a 4-hero scenario gives a 4-player room.
                    customPeriodicalMaxPlayerCount = (byte)periodical.Scenario.Heroes.Count();
                    // The key is deleted after use so that the next custom game is not silently a
                    // periodical.
                    PlayerPrefsX.DeleteKey(GameConstants.MultiplayerCustomGamePeriodicalIDKey);
                    joinGameMessage = "Creating weekly one-shot...";
                }

                MultiplayerSettingsDialog.gameObject.SetActive(false);
            }

            Analytics.LogMultiplayerCustomGameCreated(hash);
            ShowJoining(joinGameMessage);
            MultiplayerManager.CreateRoom(null, hash, customPeriodicalMaxPlayerCount);
        }

        /// <summary>
        /// Quick plays a periodical game.
        /// </summary>
        public void QuickPlayPeriodicalGame()
        {
            // Both quick and custom periodical play do nothing when Parse is not initialized or no
            // latest periodical has been fetched.
            if (ParseManager.Initialized && ScenarioManager.LatestPeriodical != null)
            {
                Analytics.LogMultiplayerPlayQuickPeriodical(ScenarioManager.LatestPeriodical);
                MultiplayerManager.ClearLastRoom();

                ShowJoining("Joining weekly one-shot...");

                // attempt to find a game, preferring one with a specified scenario
                Periodical periodical = ScenarioManager.LatestPeriodical;
                MultiplayerManager.JoinRandomRoom(null, periodical);
            }
        }

        /// <summary>
        /// Starts up the custom game dialog to create a custom periodical game.
        /// </summary>
        public void CustomPeriodicalGame()
        {
            if (ParseManager.Initialized && ScenarioManager.LatestPeriodical != null)
            {
                Analytics.LogMultiplayerPlayCustomPeriodical(ScenarioManager.LatestPeriodical);

                // The periodical ID is handed to CreateCustomGame through preferences rather than
                // a field. This keeps the request alive across the dialog, and across a reconnect
                // in StateChanged.
                PlayerPrefsX.SetString(GameConstants.MultiplayerCustomGamePeriodicalIDKey,
                    ScenarioManager.LatestPeriodical.ObjectId);
                CustomGame();
            }
        }

        /// <summary>
        /// Start the set up a specific developer test game.
        /// </summary>
        public void DeveloperTestGame()
        {
            MultiplayerManager.ClearLastRoom();

            MultiplayerManager.Instance.UseDeveloperSetup = true;

            // name the room after the developer's user name
            string developerName = System.Environment.UserName;

            switch(developerName.ToLower())
            {
                case "devuser":
                    developerName = "Tester";
                    break;
                default:
                    break;
            }

            string roomName = developerName + " test game";

            // Use an existing room if one exists. It's more reliable and ensures developers can get a game going,
            // especially hampered by the possibility that hosting a game can fail.
            if (MultiplayerManager.Instance.Client.RoomInfoList.ContainsKey(roomName))
            {
                ShowJoining("Joining game...");
                MultiplayerManager.JoinRoom(roomName);
            }
            else
            {
                ShowJoining("Creating game...");
                // OpenHands is turned off only when creating the developer room, not when joining
                // it.
                PlayerPrefsX.SetBool(GameConstants.OpenHandsKey, false);
                MultiplayerManager.CreateRoom(roomName, null);
            }

        }
        
        /// <summary>
        /// Observer view a cinematic game for demo purposes.
        /// </summary>
        public void ObserverDemoGame()
        {
            MultiplayerManager.ClearLastRoom();

            ShowJoining("Creating game...");

            System.Random random = new System.Random();

            Hashtable roomArguments = new Hashtable();

            // always have one of the base 3 heroes (Ra'kha can't do the cinematic)
            string c3Hero = new string[] { "Ambuscade",
                "BaronBlade", 
                "Omnitron" }.TakeRandom(1, random).First();
            roomArguments["C3"] = c3Hero;

            // always have one of the challenging environments (no base 2 environments for C4)
            string c4Environment = new string[] { "InsulaPrimalis", 
                "SilverGulch1883" }.TakeRandom(1, random).First();
            roomArguments["C4"] = c4Environment;

            MultiplayerManager.CreateRoom(null, roomArguments);
        }

        /// <summary>
        /// Rejoins the last game when the rejoin prompt is acknowledged.
        /// </summary>
        public void RejoinGame()
        {
            Analytics.LogEvent("Multiplayer Rejoin Game Accepted");
            RejoinGamePanel.gameObject.SetActive(false);
            ShowJoining("Re-joining game...");
            // This assumes LastRoomName is still set. AbandonRejoinGame and joins outside a rejoin
            // clear it.
            MultiplayerManager.JoinRoom(MultiplayerManager.LastRoomName);
        }

        /// <summary>
        /// Abandons the last room and hides the rejoin panel.
        /// </summary>
        public void AbandonRejoinGame()
        {
            Analytics.LogEvent("Multiplayer Rejoin Game Abandoned");
            MultiplayerManager.ClearLastRoom();
            RejoinGamePanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the help panel with information about multiplayer games.
        /// </summary>
        public void ShowHelp()
        {
            HelpPanelContainer.gameObject.SetActive(true);
            HelpPanel.ShowSection("multiplayer");
        }
        #endregion // PublicMethods

        #region EventHandlers
        private void ShowRejoinIfNecessary()
        {
            string lastRoomName = MultiplayerManager.LastRoomName;
            if (!string.IsNullOrEmpty(lastRoomName))
            {
                RoomInfo info = MultiplayerManager.GetRoomInfo(lastRoomName);
                // The prompt is offered only if the last room still exists and its game has
                // started. Otherwise the panel is hidden, but LastRoomName is kept.
                if (info != null && MultiplayerManager.GetRoomProperty<bool>("C2", info))
                {
                    Analytics.LogEvent("Multiplayer Rejoin Game Prompt");
                    RejoinGamePanel.gameObject.SetActive(true);

                    // Earlier entries under RejoinGameEntryParent are removed before a new one is
                    // added each time the prompt is shown.
                    foreach (Transform oldEntry in RejoinGameEntryParent.transform)
                    {
                        Destroy(oldEntry.gameObject);
                    }

                    Transform gameListEntry = NGUITools.AddChild(RejoinGameEntryParent.gameObject,
                        GameListEntryPrefab).transform;
                    gameListEntry.name = lastRoomName;
                    gameListEntry.gameObject.SetActive(true);

                    MultiplayerGameListEntry entry = gameListEntry.GetComponent<MultiplayerGameListEntry>();
                    entry.UpdateWithRoomInfo(info);
                }
                else
                {
                    RejoinGamePanel.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Player changed player name.
        /// </summary>
        public void PlayerNameChanged()
        {
            string roomName = PlayerNameTextBox.value;
            // Empty names are ignored. A change while disconnected triggers a new connection
            // before the name is pushed.
            if (!string.IsNullOrEmpty(roomName))
            {
                PlayerPrefsX.SetString(GameConstants.MultiplayerOverridePlayerNameKey, roomName);

                PlayerNameEditPanel.gameObject.SetActive(false);

                if (!MultiplayerManager.IsConnected)
                {
                    Connect();
                }

                MultiplayerManager.UpdatePlayerName();
            }
        }

        /// <summary>
        /// An option for quick play hero was chosen.
        /// </summary>
        public void QuickPlayHeroChanged()
        {
            Analytics.LogMultiplayerQuickPlayHeroChanged(QuickPlayHeroPopupList.value);
            QuickPlayHeroLabel.text = QuickPlayHeroPopupList.value;
        }

        /// <summary>
        /// Identify the hero in quick play
        /// </summary>
        /// <returns>The hero's token identifier.</returns>
        private string GetQuickPlayHeroIdentifier()
        {
            string heroIdentifierSpecified = null;

            // Index 0 is the "any hero" entry added first in Start, so a selection at index i maps
            // to hero deck i - 1 in the sorted deck list. For example, index 3 picks the third
            // sorted hero. An index of 0 or -1 (the value was not found) leaves the identifier
            // null, which asks JoinRandomRoom for any hero.
            int indexOfSelection = QuickPlayHeroPopupList.items.IndexOf(QuickPlayHeroPopupList.value);
            if (indexOfSelection > 0)
            {
                // This relies on the popup items after "any hero" staying in the same order as
                // _sortedPlayableHeroDecks. Both come from the same OrderBy by SortName, so
                // inserting or reordering popup items would pick the wrong hero.
                DeckDefinition heroDeckSpecified = _sortedPlayableHeroDecks.ElementAt(indexOfSelection - 1);
                heroIdentifierSpecified = heroDeckSpecified.Identifier;
            }

            return heroIdentifierSpecified;
        }

        private CanJoinRoomResult CanJoinRoom(RoomInfo info, bool searchingByName = false)
        {
            // A room that is hidden or closed reports the unknown result rather than a specific
            // reason. The checks below apply only to rooms that are visible and open.
            if (info.IsVisible && info.IsOpen)
            {
                // C2 is read as a bool flag meaning the game has started. The same flag is used in
                // ShowRejoinIfNecessary to offer the rejoin prompt.
                bool started = MultiplayerManager.GetRoomProperty<bool>("C2", info);
                if (started)
                {
                    return CanJoinRoomResult.CannotJoinGameHasStarted;

                }
                else if (info.PlayerCount >= info.MaxPlayers)
                {
                    return CanJoinRoomResult.CannotJoinFull;
                }
                else
                {
                    IEnumerable<string> requiredExpansions = MultiplayerManager.GetRoomCommaSeparatedProperty(
                        "C0", info);
                    // Every expansion named in C0 must be both purchased and downloaded. An empty
                    // C0 list passes, because All is true on an empty sequence.
                    bool hasRequiredExpansions = requiredExpansions.All(e => DLCHelper.IsExpansionPurchased(e) && DLCHelper.IsExpansionDownloaded(e));
                    if (!hasRequiredExpansions)
                    {
                        return CanJoinRoomResult.CannotJoinRequiredExpansions;
                    }

                    // Public slots (C7) only limit rooms that are listed or joined without a name.
                    // A missing or zero C7 value hides the room from the browse list.
                    if(!searchingByName)
                    {
                        int freePlayerSlots = MultiplayerManager.GetRoomProperty<int>("C7", info);
                        if(freePlayerSlots <= 0)
                        {
                            return CanJoinRoomResult.CannotJoinNoPublicSlots;
                        }
                    }

                    IEnumerable<string> kickedPlayers = MultiplayerManager.GetRoomCommaSeparatedProperty
                        ("C6", info);
                    // A kicked player is matched by player name, so renaming would change the
                    // outcome of this check.
                    if (kickedPlayers.Contains(MultiplayerManager.PlayerName))
                    {
                        return CanJoinRoomResult.CannotJoinKicked;
                    }
                }
            }
            else
            {
                return CanJoinRoomResult.CannotJoinUnknown;
            }

            // A room reaches this line only after passing every check, because each failing check
            // returns earlier.
            return CanJoinRoomResult.CanJoin;
        }

        private void GameListChanged(bool isUpdate)
        {
            Dictionary<string, RoomInfo> roomDict = MultiplayerManager.Instance.Client.RoomInfoList;

            // remove visible rooms that can't be joined
            roomDict = roomDict
                .Where(r => CanJoinRoom(r.Value) == CanJoinRoomResult.CanJoin)
                .ToDictionary(r => r.Key, r => r.Value);

            List<Transform> children = GameListGrid.GetChildList();

            // get the game objects that need to be removed
            var remove = children.Where(v => !roomDict.ContainsKey(v.name));

            // remove them first
            foreach (var child in remove)
            {
                // The entry is removed from the grid before it is destroyed. Destroy is deferred
                // to the end of the frame, so without RemoveChild the grid would still lay out the
                // dead entry.
                GameListGrid.RemoveChild(child);
                Destroy(child.gameObject);
            }

            // refresh list
            children = GameListGrid.GetChildList();

            // add and update existing rooms
            foreach (var roomName in roomDict.Keys)
            {
                // Entries are keyed by their GameObject name, which is set to the room name. A
                // renamed entry would be destroyed and recreated on the next change.
                Transform child = children.FirstOrDefault(v => v.name == roomName);
                if (child == null)
                {
                    child = NGUITools.AddChild(GameListGrid.gameObject, GameListEntryPrefab).transform;
                    child.name = roomName;
                    child.gameObject.SetActive(true);

                    GameListGrid.AddChild(child);

                    GameListGrid.repositionNow = true;

                    // The new-game sound plays only for list updates. It does not play for the
                    // initial fill that StateChanged triggers with false.
                    if (isUpdate)
                    {
                        EffectsHelper.PlayEffect(GameConstants.NewGameSoundID);
                    }
                }

                MultiplayerGameListEntry entry = child.GetComponent<MultiplayerGameListEntry>();
                entry.UpdateWithRoomInfo(roomDict[roomName]);
            }

            // start the scrolling at the top
            GameListScrollView.ResetPosition();

            // The rejoin prompt is re-evaluated on every list change, since the last room's C2
            // flag or presence may change.
            ShowRejoinIfNecessary();
        }

        private void StateChanged(ClientState state)
        {
            switch (state)
            {
                case ClientState.ConnectedToMaster:
                    DisconnectionPanel.gameObject.SetActive(false);

                    ConnectingPanel.gameObject.SetActive(false);

                    ConnectedPanel.gameObject.SetActive(true);

                    ShowRejoinIfNecessary();
                    // GameListChanged also calls ShowRejoinIfNecessary, so the prompt logic runs
                    // twice on connect.
                    GameListChanged(false);

                    if (_servicePanel != null)
                    {
                        _servicePanel.ShowProfileButton(true);
                    }

                    if (DebugPlayerIDTextBox.gameObject.activeSelf)
                        DebugPlayerIDTextBox.value = MultiplayerManager.GetPlayerServiceID(MultiplayerManager.PlayerName);

                    // A pending weekly one-shot request stored in preferences is consumed here
                    // once connected. The key is deleted before joining so that a reconnect does
                    // not join twice. The quick-play key takes priority over the custom-game key.
                    if (PlayerPrefsX.HasKey(GameConstants.MultiplayerQuickPlayPeriodicalIDKey))
                    {
                        string periodicalObjectID = PlayerPrefsX.GetString(GameConstants.MultiplayerQuickPlayPeriodicalIDKey);
                        PlayerPrefsX.DeleteKey(GameConstants.MultiplayerQuickPlayPeriodicalIDKey);

                        Periodical periodical = ScenarioManager.GetPeriodicalByID(periodicalObjectID);
                        ShowJoining("Joining weekly one-shot...");
                        MultiplayerManager.JoinRandomRoom(null, periodical);
                    }
                    else if (PlayerPrefsX.HasKey(GameConstants.MultiplayerCustomGamePeriodicalIDKey))
                    {
                        // CustomGame opens the settings dialog. The custom periodical key is left
                        // in place here, and CreateCustomGame reads and deletes it.
                        CustomGame();
                    }

                    break;

                case ClientState.Disconnected:
                    ConnectedPanel.gameObject.SetActive(false);
                    DisconnectionPanel.gameObject.SetActive(true);

                    if (_servicePanel != null)
                    {
                        _servicePanel.ShowProfileButton(false);
                    }

                    break;

                case ClientState.Joining:
                    JoiningPanel.gameObject.SetActive(true);
                    break;

                case ClientState.Joined:
                    // Per-room state is reset on every join. PlayersEverInCurrentRoom is refilled
                    // with only the players currently present.
                    MultiplayerManager.Instance.DecisionManager.ClearState();
                    MultiplayerManager.PlayersEverInCurrentRoom.Clear();
                    MultiplayerManager.PlayersEverInCurrentRoom.Merge(MultiplayerManager.PlayersInCurrentRoom);

                    string lastRoomName = MultiplayerManager.LastRoomName;
                    Debug.Log("last room is " + lastRoomName + " and CurrentRoom is " + MultiplayerManager.Instance.Client.CurrentRoom.Name);
                    //If it's a dev game, or a rejoin, skip the set-up
                    if (MultiplayerManager.Instance.UseDeveloperSetup
                        || lastRoomName == MultiplayerManager.Instance.Client.CurrentRoom.Name)
                    {
                        // show loading splash
                        MenuController.PushViewController("Loading");
                    }
                    else
                    {
                        // We are not rejoining, so clear the last room so we don't get lost.
                        MultiplayerManager.ClearLastRoom();

                        // show game set up
                        MenuController.PushViewController("SetupGame");
                    }
                    break;

                default:
                    break;
            }
        }

        private void JoinGameFailed(short returnCode, string debugMessage)
        {
            ShowErrorDialog("Could not join the game.", 
                string.Format("Code {0}: {1}", returnCode, debugMessage));

            // The current room is cleared after a failed join, so the client does not keep
            // pointing at a room it never entered.
            MultiplayerManager.Instance.Client.CurrentRoom = null;
        }

        private void JoinRandomGameFailed(short returnCode, string debugMessage)
        {
            ShowErrorDialog("Could not join a random game.", 
                string.Format("Code {0}: {1}", returnCode, debugMessage));

            MultiplayerManager.Instance.Client.CurrentRoom = null;
        }

        /// <summary>
        /// Unlike the join failures, a create failure does not reset CurrentRoom.
        /// </summary>
        private void CreateGameFailed(short returnCode, string debugMessage)
        {
            ShowErrorDialog("Could not create the game.", 
                string.Format("Code {0}: {1}", returnCode, debugMessage));

        }
        #endregion // EventHandlers
    }
}
