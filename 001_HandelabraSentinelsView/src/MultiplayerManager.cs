/*
 * Wraps a Photon load-balancing network client in a Unity singleton that persists across scenes.
 * It connects to the US region master, joins the default lobby, matchmakes into rooms, and keeps
 * shared game state in room and player custom properties. Most of the public surface is static and
 * reaches the client through Instance, and the per-frame Update pumps that client, whose state
 * changes and hero requests arrive at the private handlers. Hero control works by request and
 * approval: non-masters raise events to the master client, whose handlers validate them and then
 * rewrite the room hero list, the variant map and the target player's hero list. Undo consistency
 * is checked by comparing MD5 hashes of the game state that each player publishes, and a sync is
 * requested from a player whose hash differs.
 */
using System.Collections.Generic;

using System.IO;
using System.Linq;
using System.Text;

using Unibill.Impl;

using System.Security.Cryptography;

using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

using UnityEngine;
using System;

namespace Handelabra.Sentinels.View
{

	/// <summary>
	/// Only one instance survives: Awake destroys later copies and keeps the first across scene
	/// loads, and the static members below all reach the client through that instance.
	/// </summary>
	public class MultiplayerManager : MonoBehaviour
	{

		const string APP_ID = "YOUR_PHOTON_APP_ID";

		const string DISTRIBUTION_APP_VERSION = "3";

		private const string NO_SERVICE_ID = "n";

		private const string STEAM_SERVICE_ID = "s";

		private const string APPLE_GAME_CENTER_SERVICE_ID = "i";

		private const string AMAZON_GAME_CIRCLE_SERVICE_ID = "a";

		private const string GOOGLE_PLAY_GAME_SERVICES_SERVICE_ID = "g";

		/// <summary>
		/// Code point 0x1f, a control character, joins the three parts of a player name built by
		/// BuildPlayerName; SplitPlayerName and the ban filter in JoinRandomRoom depend on the same
		/// separator.
		/// </summary>
		private const int PLAYER_NAME_SPLIT_CHAR = 0x1f;

		/// <summary>
		/// Built lazily once in SplitPlayerName, because string.Split with string separators takes
		/// an array.
		/// </summary>
		private static string[] PLAYER_NAME_SPLIT_ARRAY;

		/// <summary>
		/// When true, StartControllingHero lets a non-master write hero ownership directly instead
		/// of sending a request to the master client.
		/// </summary>
		public bool UseDeveloperSetup = false;

		[System.NonSerialized]
		private static MultiplayerManager s_instance;

		public static AGSPlayer AmazonGameCircleLocalPlayer;

		/// <summary>
		/// Filled by HandleOnPlayerJoined and cleared when the client starts disconnecting from the
		/// game server, so GetPlayerById can still resolve players who have since left the current
		/// room.
		/// </summary>
		public static Dictionary<int, Player> PlayersEverInCurrentRoom = new Dictionary<int, Player>();

		public static MultiplayerManager Instance
		{
			get
			{
				// Resolution order is the cached instance, then a scene object named
				// MultiplayerManager, then a new GameObject. In the last case AddComponent runs
				// Awake at once, which sets s_instance, so later calls hit the cache.
				if (s_instance != null)
				{
					return s_instance;
				}
				GameObject go = GameObject.Find("MultiplayerManager");
				if (go != null)
				{
					s_instance = go.GetComponent<MultiplayerManager>();
					return s_instance;
				}
				MultiplayerManager manager = new GameObject("MultiplayerManager").AddComponent<MultiplayerManager>();
				Debug.LogWarning("Instantiated a new MultiplayerManager", manager);
				return manager;
			}
		}

		public static bool Initialized
		{
			// Only checks the cached field and, unlike Instance, never creates a manager; the
			// static getters below test it first so that reading them has no side effects.
			get { return s_instance != null; }
		}

		public SentinelsClient Client { get; private set; }

		public TextChatManager TextChatManager { get; private set; }

		public RemoteDecisionManager DecisionManager { get; private set; }

		public static string ConnectionError
		{
			get
			{
				// Returns null while the client reports no disconnect cause. Otherwise it returns
				// a readable message for the cause, and falls back to the enum name for any cause
				// without its own case.
				string error = null;
				if (Initialized && (Instance.Client != null) && (Instance.Client.DisconnectedCause != DisconnectCause.None))
				{
					switch (Instance.Client.DisconnectedCause)
					{
						case DisconnectCause.DisconnectByServer:
							error = "The server disconnected.";
							break;

						case DisconnectCause.DisconnectByServerUserLimit:
							error = "The server disconnected because there are too many players.";
							break;

						case DisconnectCause.Exception:
							error = "Internal network communication exception.";
							break;

						case DisconnectCause.ExceptionOnConnect:
							error = "Cannot connect to the server. Check your Internet connection. The server may be temporarily down.";
							break;

						case DisconnectCause.InvalidAuthentication:
							error = "Invalid app ID.";
							break;

						case DisconnectCause.InvalidRegion:
							error = "Invalid region.";
							break;

						case DisconnectCause.MaxCcuReached:
							error = "Too many players on the server.";
							break;

						case DisconnectCause.TimeoutDisconnect:
							error = "Timed out.";
							break;

						default:
							error = Instance.Client.DisconnectedCause.ToString();
							break;

					}
				}
				return error;
			}
		}

		public static Dictionary<int, Player> PlayersInCurrentRoom
		{
			// Requires a current room, because CurrentRoom is dereferenced without a check;
			// GetPlayerById tests IsInRoom before using it.
			get { return Instance.Client.CurrentRoom.Players; }
		}

		public static Player GetPlayerById(int playerId, bool checkPastPlayers = false)
		{
			// Looks in the live room first. Departed players are returned only when
			// checkPastPlayers is set and HandleOnPlayerJoined recorded them. Outside a room the
			// result is always null.
			if (IsInRoom)
			{
				if (PlayersInCurrentRoom.ContainsKey(playerId))
				{
					return PlayersInCurrentRoom[playerId];
				}
				if (checkPastPlayers && PlayersEverInCurrentRoom.ContainsKey(playerId))
				{
					return PlayersEverInCurrentRoom[playerId];
				}
			}
			return null;
		}

		public static GameConstants.VotingStyle RoomVotingStyle
		{
			get
			{
				// Room property "vs" is read as an int and cast; a missing or non-int value gives
				// 0 cast to the enum.
				return (GameConstants.VotingStyle)GetRoomProperty<int>("vs");
			}
		}

		public static Player LocalPlayer
		{
			get
			{
				if (Initialized && (Instance.Client != null))
				{
					return Instance.Client.LocalPlayer;
				}
				return null;
			}
		}

		public static int LocalPlayerID
		{
			get
			{
				if (Initialized && (Instance.Client != null))
				{
					return Instance.Client.LocalPlayer.ID;
				}
				// -1 stands for no client, because real IDs come from the client's local player.
				return -1;
			}
		}

		private void Awake()
		{
			// A second manager, for example one brought in by a scene load, destroys itself before
			// touching any state, so the original client and its event subscriptions are kept.
			if (s_instance != null)
			{
				Destroy(gameObject);
				return;
			}
			s_instance = this;
			DontDestroyOnLoad(gameObject);
			// Keeps the application running while unfocused, and with it Update pumping the
			// client.
			Application.runInBackground = true;
			this.Client = new SentinelsClient();
			this.Client.AppId = APP_ID;
			this.Client.AppVersion = DISTRIBUTION_APP_VERSION;
			// Subscribing before any connection means the handlers are in place for the first
			// state change; Connect calls this again, but the guard flag makes the second call do
			// nothing.
			this.SubscribeToClientEvents();
			this.TextChatManager = new TextChatManager();
			this.DecisionManager = new RemoteDecisionManager();
		}

		void OnEnable()
		{
			// Re-registers this object if the cached instance has been cleared, without repeating
			// Awake's setup.
			if (s_instance == null)
			{
				s_instance = this;
			}
		}

		/// <summary>
		/// Guards against double subscription, because both Awake and Connect call
		/// SubscribeToClientEvents and each += would otherwise add the handlers again.
		/// </summary>
		[System.NonSerialized]
		private bool _subscribedToClientEvents = false;

		private void SubscribeToClientEvents()
		{
			if (!_subscribedToClientEvents)
			{
				_subscribedToClientEvents = true;
				this.Client.OnStateChangeAction += OnStateChanged;

				this.Client.OnRequestStartControllingHero += HandleOnRequestStartControllingHero;
				this.Client.OnRequestStopControllingHero += HandleOnRequestStopControllingHero;
				this.Client.OnRequestChangeHeroVariant += HandleOnRequestChangeHeroVariant;
				this.Client.OnRequestRegainControlOfHero += HandleOnRequestRegainControlOfHero;

				this.Client.OnPlayerJoined += HandleOnPlayerJoined;
			}
		}

		public bool Connect()
		{
			// When already connected it returns true at once and leaves the nickname untouched.
			if (this.Client.IsConnected)
			{
				Debug.Log("Already connected.");
				return true;
			}

			// PlayerName is null unless a social user is signed in (see HasPlayerName), so the
			// nickname can be null here.
			this.Client.NickName = PlayerName;
			Debug.Log("Setting player name: " + this.Client.NickName);

			this.SubscribeToClientEvents();

			// The lobby is joined by OnStateChanged on ConnectedToMaster, which names
			// SentinelsClient.DefaultLobby explicitly.
			this.Client.AutoJoinLobby = false;

			bool connectSuccess;

			bool connectToLocalServer = false;

			string serverAddress = null;

			if (connectToLocalServer)
			{
				if (PlayerPrefsX.HasKey(GameConstants.MultiplayerOverrideServerAddressKey))
				{
					serverAddress = PlayerPrefsX.GetString(GameConstants.MultiplayerOverrideServerAddressKey);
					Debug.Log("Found PlayerPrefs override address: " + serverAddress);
				}
				else
				{
					string currentDirectory = System.IO.Path.GetFullPath(".");
					string serverFilePath = System.IO.Path.Combine(currentDirectory, "server.txt");
					if (File.Exists(serverFilePath))
					{
						Debug.Log("Found local server address in: " + serverFilePath);
						serverAddress = File.ReadAllText(serverFilePath).Trim();
					}
				}
			}

			if (!string.IsNullOrEmpty(serverAddress))
			{

				if (!serverAddress.Contains(":"))
				{
					serverAddress += ":5055";
				}

				Debug.Log("Using local multiplayer server: " + serverAddress);
				this.Client.MasterServerAddress = serverAddress;
				connectSuccess = this.Client.Connect();
			}
			else
			{
				Debug.Log("Using internet server");
				// Connects to the US region's master server. Later progress and failures arrive
				// through OnStateChanged and DisconnectedCause.
				connectSuccess = this.Client.ConnectToRegionMaster("US");
			}

			Debug.Log("Connect: " + connectSuccess + " error: " + this.Client.DisconnectedCause);

			return connectSuccess;
		}

		void OnDestroy()
		{
			// Only the registered instance tears down; duplicates destroyed in Awake return here
			// so they don't clear s_instance for the live manager.
			if (s_instance != this)
			{
				return;
			}
			s_instance = null;

			// since we subscribe to events in Awake() and unsubscribe in here - subscribing during awake should be cool.
			if (this.Client != null && _subscribedToClientEvents)
			{
				this.Client.OnStateChangeAction -= OnStateChanged;

				this.Client.OnRequestStartControllingHero -= HandleOnRequestStartControllingHero;
				this.Client.OnRequestStopControllingHero -= HandleOnRequestStopControllingHero;
				this.Client.OnRequestChangeHeroVariant -= HandleOnRequestChangeHeroVariant;
				this.Client.OnRequestRegainControlOfHero -= HandleOnRequestRegainControlOfHero;

				_subscribedToClientEvents = false;
			}
		}

		public static void DisconnectAndDestroy()
		{
			// Disconnects, stops the peer's thread, then destroys the GameObject, whose OnDestroy
			// clears s_instance and unsubscribes. Does nothing if no manager is registered.
			if (Initialized)
			{
				if (s_instance.Client != null)
				{
					s_instance.Client.Disconnect();
					if (s_instance.Client.loadBalancingPeer != null)
					{
						s_instance.Client.loadBalancingPeer.StopThread();
					}
				}
				Destroy(s_instance.gameObject);
			}
		}

		public void OnApplicationQuit()
		{
			if (this.Client != null && this.Client.loadBalancingPeer != null)
			{
				this.Client.Disconnect();
				this.Client.loadBalancingPeer.StopThread();
			}
			// With Client cleared, Update, LocalPlayer and IsConnected treat the manager as
			// offline during shutdown.
			this.Client = null;
		}

		void Update()
		{
			if (this.Client != null)
			{
				// Service is called once per frame; this is the only place in the class that
				// drives the client's network processing.
				this.Client.Service();
			}
		}

		// --------------------------------------------------------
		// -- Lobby, room creation, player properties

		void OnStateChanged(ClientState state)
		{
			Debug.Log("OnStateChanged: " + state);

			// ConnectedToMaster joins the default lobby. Joined resets the local player
			// properties, so a new room starts with no heroes, not ready and not AFK.
			// DisconnectingFromGameserver forgets the past players of the room being left.
			switch (state)
			{
				case ClientState.ConnectedToMaster:
					// After connecting to master we should join the default game lobby:
					this.Client.OpJoinLobby(SentinelsClient.DefaultLobby);
					break;

				case ClientState.JoinedLobby:
					break;

				case ClientState.Joining:
					break;

				case ClientState.Joined:
					ResetLocalPlayerProperties();
					break;

				case ClientState.DisconnectingFromGameserver:
					PlayersEverInCurrentRoom.Clear();
					break;
			}
		}

		/// <summary>
		/// Tells the MatchMaking to join a random room or create one if non is available.
		/// However: folks can and should make up games by name and set a password should they want.
		/// </summary>
		/// <remarks>
		/// This method can fail @ join but it won't, if it creates a room.
		/// If the join fails and the room creation was made by this call, it will create a unique room nameand join it.
		/// </remarks>
		public static bool JoinRandomRoom(string heroIdentifier = null, Periodical periodical = null)
		{
			Debug.Log("JoinRandomRoom: " + heroIdentifier + " " + periodical);

			IEnumerable<string> expansionIdentifiers = DLCHelper.AllUnpurchasedAndDownloadedExpansionIdentifiers;
			// Builds a SQL-style lobby filter over room properties C0 to C8, starting with rooms
			// whose C2 is unset or 0; HasGameStarted also reads C2.
			string sqlLobbyFilter = string.Format("({0} IS NULL OR {0} = 0)", "C2");
			// Each downloaded expansion the player hasn't purchased excludes rooms whose C0
			// contains it. With expansions X and Y this appends (C0 IS NULL OR C0 NOT LIKE "%X%")
			// AND (C0 IS NULL OR C0 NOT LIKE "%Y%").
			if (expansionIdentifiers.Count() > 0)
			{
				IEnumerable<string> terms = expansionIdentifiers.Select(i => string.Format("({0} IS NULL OR {0} NOT LIKE \"%{1}%\")", "C0", i));
				sqlLobbyFilter += " AND " + terms.ToRecursiveString(" AND ");
			}
			// With a hero chosen, the filter skips rooms whose C1 already lists that hero. It
			// requires C0 to list the hero's expansion when the hero has one, and it requires C8
			// to be unset. DeckDefinitionCache must know the identifier.
			if (heroIdentifier != null)
			{
				string term = string.Format("({0} IS NULL OR {0} NOT LIKE \"%{1}%\")", "C1", heroIdentifier);
				DeckDefinition definition = DeckDefinitionCache.GetDeckDefinition(heroIdentifier);
				if (definition.ExpansionIdentifier != null)
				{
					// Heroes from an expansion only join rooms that allow that expansion.
					term += string.Format(" AND ({0} LIKE \"%{1}%\")", "C0", definition.ExpansionIdentifier);
				}
				term += string.Format(" AND ({0} IS NULL)", "C8");
				sqlLobbyFilter += " AND " + term;
			}

			string playerFirstName;
			string playerSecondName;
			string playerDisplayName;
			SplitPlayerName(PlayerName, out playerFirstName, out playerSecondName, out playerDisplayName);
			// The ban fragment holds only the service and service ID, each followed by the
			// separator, so a listing in a room's C6 matches whatever display name follows. For
			// example, g<sep>42<sep>Sam gives g<sep>42<sep>. A null PlayerName leaves both parts
			// null and the fragment is just two separators.
			string splitString = char.ConvertFromUtf32(PLAYER_NAME_SPLIT_CHAR);
			string playerNameFilter = playerFirstName + splitString + playerSecondName + splitString;

			sqlLobbyFilter += string.Format(" AND ({0} IS NULL OR {0} NOT LIKE \"%{1}%\")", "C6", playerNameFilter);
			sqlLobbyFilter += string.Format(" AND ({0} IS NULL OR {0} > 0)", "C7");

			// A periodical restricts matches to rooms whose C8 equals its ObjectId; the LIKE
			// pattern has no wildcards.
			if (periodical != null)
			{
				sqlLobbyFilter += string.Format(" AND ({0} LIKE \"{1}\")", "C8", periodical.ObjectId);
			}

			Debug.Log("SQL is " + sqlLobbyFilter);

			// Remembered so that ChooseQuickPlayHero can claim this hero once the room is joined;
			// it is cleared there.
			_quickPlayHeroIdentifier = heroIdentifier;

			return Instance.Client.JoinRandomRoom(null, 0, MatchmakingMode.FillRoom, SentinelsClient.DefaultLobby, sqlLobbyFilter, periodical);
		}

		public static bool JoinRoom(string name)
		{
			return Instance.Client.OpJoinRoom(name);
		}

		public static bool CreateRoom(string name = null, Hashtable customProperties = null, byte? maxPlayers = null)
		{
			return Instance.Client.CreateRoom(name, customProperties, maxPlayers);
		}

		public static bool LeaveRoom(bool willReturnLater = false)
		{
			Debug.Log("LeaveRoom: " + willReturnLater);

			// SaveCurrentInfoForLastRoom has to run before ResetLocalPlayerProperties, because it
			// reads the local hero list that the reset overwrites. Without willReturnLater, the
			// saved room is forgotten instead.
			if (willReturnLater)
			{
				SaveCurrentInfoForLastRoom();
			}
			else
			{
				ClearLastRoom();
			}
			ResetLocalPlayerProperties();
			return Instance.Client.OpLeaveRoom(willReturnLater);
		}

		public static string LastRoomName
		{
			get
			{
				// Stored in PlayerPrefsX and saved on every write, so the value survives a
				// restart; RegainControlOfLastHeroes relies on the matching hero list.
				return PlayerPrefsX.GetString(GameConstants.MultiplayerLastRoomNameKey);
			}
			set
			{
				Debug.Log("Setting LastRoomName to " + value);
				PlayerPrefsX.SetString(GameConstants.MultiplayerLastRoomNameKey, value);
				PlayerPrefsX.Save();
			}
		}

		public static string LastRoomHeroIdentifiers
		{
			get
			{
				var p = PlayerPrefsX.GetString(GameConstants.MultiplayerLastRoomHeroIdentifiersKey);
				return p;
			}
			set
			{
				Debug.Log("Setting LastRoomHeroIdentifiers to " + value);
				PlayerPrefsX.SetString(GameConstants.MultiplayerLastRoomHeroIdentifiersKey, value);
				PlayerPrefsX.Save();
			}
		}

		public static void SaveCurrentInfoForLastRoom()
		{
			// Heroes are stored comma-joined, so A and B become "A,B", which
			// RegainControlOfLastHeroes splits again. A null argument to
			// GetHeroesControlledByPlayer means the local player.
			LastRoomName = RoomName;
			var heroIdentifiers = GetHeroesControlledByPlayer(null);
			LastRoomHeroIdentifiers = heroIdentifiers.ToRecursiveString(",");
		}

		public static void ClearLastRoom()
		{
			Debug.Log("ClearLastRoom");
			PlayerPrefsX.DeleteKey(GameConstants.MultiplayerLastRoomNameKey);
			PlayerPrefsX.DeleteKey(GameConstants.MultiplayerLastRoomHeroIdentifiersKey);
		}

		public static void ResetLocalPlayerProperties()
		{
			Debug.Log("ResetLocalPlayerProperties");

			// Writes null for ready, hero list and undo hashes, republishes the profile colour,
			// image and purchased expansions, and sets AFK to false. It runs on join and on leave,
			// so per-room state doesn't carry into the next room.
			var properties = new Hashtable();
			properties["r"] = null;

			properties["h"] = null;
			properties["u"] = null;

			properties["c"] = PlayerPrefsX.GetString(GameConstants.MultiplayerProfileColorKey);
			properties["i"] = PlayerPrefsX.GetString(GameConstants.MultiplayerProfileImageKey);
			properties["e"] = DLCHelper.AllPurchasedAndDownloadedExpansionIdentifiers.ToRecursiveString(",");

			properties["a"] = false;

			Instance.Client.LocalPlayer.SetCustomProperties(properties);
		}

		public static void SetPlayerProfileProperties()
		{
			// Refreshes only the profile fields and leaves ready, heroes, undo hashes and AFK as
			// they are.
			var properties = new Hashtable();
			properties["c"] = PlayerPrefsX.GetString(GameConstants.MultiplayerProfileColorKey);
			properties["i"] = PlayerPrefsX.GetString(GameConstants.MultiplayerProfileImageKey);
			properties["e"] = DLCHelper.AllPurchasedAndDownloadedExpansionIdentifiers.ToRecursiveString(",");
			Instance.Client.LocalPlayer.SetCustomProperties(properties);
		}

		public static void UpdatePlayerName()
		{
			Instance.Client.NickName = PlayerName;
		}

		public static void SetRoomProperties(Hashtable props)
		{
			// Non-master calls are logged but still sent; ownership is not enforced here.
			if (!MultiplayerManager.IsRoomMaster)
			{
				Debug.LogWarning("WARNING: SetRoomProperties called by non-master!");
			}
			if (Instance.Client.CurrentRoom != null)
			{
				Instance.Client.CurrentRoom.SetCustomProperties(props);

			}
			else
			{
				Debug.LogError("ERROR: SetRoomProperties called with a null current room!");
			}
		}

		public static void SetRoomProperty(string key, object value)
		{
			var t = "SetRoomProperty: " + key + " = " + value;
			Debug.Log(t);

			if (!MultiplayerManager.IsRoomMaster)
			{
				Debug.LogWarning("WARNING: SetRoomProperty called by non-master! Key = " + key);
			}

			var properties = new Hashtable();
			properties[key] = value;
			SetRoomProperties(properties);
		}

		public static T GetRoomProperty<T>(string key, RoomInfo roomInfo = null)
		{
			// Falls back to the current room when roomInfo is null. A missing key, a missing room
			// or a value of another type each give default(T), so an int stored under a key read
			// as bool gives false.
			T result = default(T);
			if (roomInfo == null)
			{
				roomInfo = Instance.Client.CurrentRoom;
			}
			if (roomInfo != null)
			{
				Hashtable props = roomInfo.CustomProperties;
				if (props.ContainsKey(key))
				{
					var obj = props[key];
					if (obj is T)
					{
						result = (T)obj;
					}
				}
			}
			else
			{
				Debug.LogWarning("Room info is null!");
			}
			return result;
		}

		public static IEnumerable<string> GetRoomCommaSeparatedProperty(string key, RoomInfo roomInfo = null)
		{
			// A missing or empty value gives an empty array, never null, and "A,B" gives
			// ["A","B"]. SetRoomCommaSeparatedProperty writes an empty list as "", which reads
			// back as empty.
			var s = GetRoomProperty<string>(key, roomInfo);
			if (!string.IsNullOrEmpty(s))
			{
				var p = s.Split(',');
				return p;
			}
			return new string[0];
		}

		public static void SetRoomCommaSeparatedProperty(string key, IEnumerable<string> values)
		{
			// Warns for non-masters but writes anyway through SetRoomProperty, which checks and
			// warns again.
			if (!MultiplayerManager.IsRoomMaster)
			{
				Debug.LogWarning("WARNING: SetRoomCommaSeparatedProperty called by non-master! Key = " + key);
			}
			var s = string.Empty;
			if (values.Count() > 0)
			{
				s = values.ToRecursiveString(",");
			}
			SetRoomProperty(key, s);
		}

		public static Dictionary<string, object> GetRoomSimpleJSONProperty(string key, RoomInfo roomInfo = null)
		{
			// Unity's new JsonUtility.ToJson() doesn't support serializing Dictionaries.
			var s = GetRoomProperty<string>(key, roomInfo);
			// The value is JSON text parsed with MiniJSON. An empty or missing string gives a
			// fresh empty dictionary, so callers can always modify the result and write it back.
			if (!string.IsNullOrEmpty(s))
			{
				#pragma warning disable 618
				var p = MiniJsonExtensions.hashtableFromJson(s);
				#pragma warning restore 618
				return p;
			}
			return new Dictionary<string, object>();
		}

		public static void SetRoomSimpleJSONProperty(string key, Dictionary<string, object> dict)
		{
			// Unity's new JsonUtility.ToJson() doesn't support serializing Dictionaries.
			if (!MultiplayerManager.IsRoomMaster)
			{
				Debug.LogWarning("WARNING: SetRoomSimpleJSONProperty called by non-master! Key = " + key);
			}
			var s = string.Empty;
			// An empty dictionary is stored as "" rather than "{}", which is exactly what
			// GetRoomSimpleJSONProperty treats as empty.
			if (dict.Count() > 0)
			{
				#pragma warning disable 618
				s = MiniJsonExtensions.toJson(dict);
				#pragma warning restore 618
			}
			SetRoomProperty(key, s);
		}

		public static void SetPlayerProperties(Hashtable props, Player player = null)
		{
			// A null player means the local player; the player getters and setters below use the
			// same default.
			if (player == null)
			{
				player = Instance.Client.LocalPlayer;
			}
			player.SetCustomProperties(props);
		}

		public static void SetPlayerProperty(string key, object value, Player player = null)
		{
			var t = "SetPlayerProperty: " + key + " = " + value;
			Debug.Log(t);
			var properties = new Hashtable();
			properties[key] = value;
			SetPlayerProperties(properties, player);
		}

		public static T GetPlayerProperty<T>(string key, Player player = null)
		{
			if (player == null)
			{
				player = Instance.Client.LocalPlayer;
			}
			return player.GetCustomProperty<T>(key);
		}

		public static IEnumerable<string> GetPlayerCommaSeparatedProperty(string key, Player player = null)
		{
			if (player == null)
			{
				player = Instance.Client.LocalPlayer;
			}
			return player.GetCommaSeparatedProperty(key);
		}

		public static string SetPlayerCommaSeparatedProperty(string key, IEnumerable<string> values, Player player = null)
		{
			// Returns the string that was written, "" for an empty sequence.
			var s = string.Empty;
			if (values.Count() > 0)
			{
				s = values.ToRecursiveString(",");
			}
			SetPlayerProperty(key, s, player);
			return s;
		}


		public static RoomInfo GetRoomInfo(string name)
		{
			RoomInfo info = null;
			// Looks the name up in the client's room list; the result is null when not connected
			// or when the name isn't listed.
			if (IsConnected && Instance.Client.RoomInfoList.ContainsKey(name))
			{
				info = Instance.Client.RoomInfoList[name];
			}
			return info;
		}

		public static bool IsConnected
		{
			get { return Initialized && (Instance.Client != null) && Instance.Client.IsConnectedAndReady; }
		}

		public static bool IsLocalPlayerReady
		{
			get { return GetPlayerProperty<bool>("r"); }
		}

		public static bool HasGameStarted
		{
			get { return GetRoomProperty<bool>("C2"); }
		}

		public static string RoomName
		{
			get { return (Initialized && (Instance.Client != null) && (Instance.Client.CurrentRoom != null)) ? Instance.Client.CurrentRoom.Name : null; }
		}

		public static Player RoomMaster
		{
			// Looks up the master by indexing the room's Players with MasterClientId; null outside
			// a room.
			get { return (Initialized && (Instance.Client != null) && (Instance.Client.CurrentRoom != null)) ? Instance.Client.CurrentRoom.Players[Instance.Client.CurrentRoom.MasterClientId] : null; }
		}

		public static bool IsInRoom
		{
			get { return Initialized && (Instance.Client != null) && (Instance.Client.CurrentRoom != null); }
		}

		public static bool IsRoomMaster
		{
			get { return IsInRoom && Instance.Client.LocalPlayer.IsMasterClient; }
		}

		public static bool IsFixedScenario
		{
			// A fixed scenario is a room with a C8 value; JoinRandomRoom and
			// HandleOnRequestStartControllingHero treat that value as a periodical ID.
			get { return Initialized && IsInRoom && (GetRoomProperty<string>("C8") != null); }
		}

		public static bool WillBecomeRoomMaster
		{
			get
			{
				// True when the master is missing or inactive and the local player has the lowest
				// ID among all other players in the room, active or not. For example, with master
				// 1 inactive and players 1, 3 and 5, player 3 gets true. It needs at least one
				// non-master player, because First throws on an empty sequence.
				bool result = false;
				int masterID = Instance.Client.CurrentRoom.MasterClientId;
				if (!PlayersInCurrentRoom.ContainsKey(masterID) || PlayersInCurrentRoom[masterID].IsInactive)
				{
					int lowestPlayerId = PlayersInCurrentRoom.Keys.Where(i => (i != masterID)).OrderBy(i => i).First();
					if (lowestPlayerId == MultiplayerManager.LocalPlayerID)
					{
						result = true;
					}
				}
				return result;
			}
		}

		public static bool HasPlayerName
		{
			get
			{
				bool result = false;
				// Requires an authenticated Social.localUser with both an ID and a user name.
				result = (Social.localUser != null) && Social.localUser.authenticated && !string.IsNullOrEmpty(Social.localUser.id) && !string.IsNullOrEmpty(Social.localUser.userName);

				return result;
			}
		}

		public static string PlayerName
		{
			get
			{
				// Built with the Google Play service code from Social.localUser, so ID 42 and user
				// Sam give g<sep>42<sep>Sam; null when HasPlayerName is false.
				if (HasPlayerName)
				{
					string service = NO_SERVICE_ID;
					string servicePlayerID = null;
					string displayName = null;
					service = GOOGLE_PLAY_GAME_SERVICES_SERVICE_ID;
					servicePlayerID = Social.localUser.id;
					displayName = Social.localUser.userName;
					return BuildPlayerName(service, servicePlayerID, displayName);
				}
				return null;
			}
		}

		private static string BuildPlayerName(string service, string servicePlayerID, string displayName)
		{
			string splitString = char.ConvertFromUtf32(PLAYER_NAME_SPLIT_CHAR);
			return service + splitString + servicePlayerID + splitString + displayName;
		}

		private static string[] SplitPlayerName(string playerName, out string service, out string servicePlayerID, out string displayName)
		{
			service = null;
			servicePlayerID = null;
			displayName = null;
			if (playerName == null)
			{
				Debug.LogError("Null playerName!");
				return null;
			}
			if (PLAYER_NAME_SPLIT_ARRAY == null)
			{
				PLAYER_NAME_SPLIT_ARRAY = new string[]
				{
					char.ConvertFromUtf32(PLAYER_NAME_SPLIT_CHAR)
				};
			}
			// StringSplitOptions.None keeps empty parts, so positions stay fixed. Exactly three
			// parts are required; a display name containing the separator gives four, is logged as
			// invalid and leaves all outputs null. The raw parts are still returned.
			string[] parts = playerName.Split(PLAYER_NAME_SPLIT_ARRAY, StringSplitOptions.None);
			if (parts.Length == 3)
			{
				service = parts[0];
				servicePlayerID = parts[1];
				displayName = parts[2];
			}
			else
			{
				Debug.LogError("Invalid player name: " + playerName);
			}
			return parts;
		}

		public static string GetPlayerDisplayName(string playerName)
		{
			string service;
			string servicePlayerID;
			string displayName;
			// The result is null when the name is null or malformed, because SplitPlayerName
			// leaves its outputs null in those cases.
			SplitPlayerName(playerName, out service, out servicePlayerID, out displayName);
			return displayName;
		}

		public static string GetPlayerServiceID(string playerName)
		{
			string service;
			string servicePlayerID;
			string displayName;
			SplitPlayerName(playerName, out service, out servicePlayerID, out displayName);
			return servicePlayerID;
		}

		//

		public static bool SendDecisionAnswer(string decisionIdentifier, bool isVote, int? answerIndex, bool autoDecided, bool skipped, bool isUnilateral, bool isUnilateralForAnotherPlayer)
		{
			if (IsInRoom)
			{
				var anAnswer = new Handelabra.Sentinels.View.RemoteDecisionAnswer(decisionIdentifier, answerIndex, autoDecided, skipped, Instance.Client.LocalPlayer.ID, isUnilateral, isUnilateralForAnotherPlayer);
				byte eventCode = (byte)RemoteGameEvents.OnDecisionAnswer;
				ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions options = null;
				string debugMsg = "Sending decision answer to everyone else: ";
				// There are three routings. A unilateral answer goes only to the master client
				// under the plain answer event, even when isVote is set, because it is checked
				// first. A vote uses the vote event and goes to all, sender included. Any other
				// answer passes no options and uses the client's default receivers.
				if (isUnilateral)
				{
					options = new RaiseEventOptions();
					options.Receivers = ReceiverGroup.MasterClient;
					debugMsg = "Sending unilateral decision answer to master only: ";
				}
				else if (isVote)
				{
					eventCode = (byte)RemoteGameEvents.OnVoteDecisionAnswer;
					options = new RaiseEventOptions();
					options.Receivers = ReceiverGroup.All;
					debugMsg = "Sending vote decision answer to everyone including me: ";
				}
				Debug.Log(debugMsg + anAnswer);
				return Instance.Client.OpRaiseEvent(eventCode, anAnswer.ToHashtable(), true, options);
			}
			else
			{
				Debug.LogWarning("Not in room!");
				return false;
			}
		}

		public static bool SendFinalDecisionAnswer(RemoteDecisionAnswer answer, int? onlyToPlayerID = null)
		{
			if (IsInRoom)
			{
				if (IsRoomMaster)
				{
					Debug.Log("SendFinalDecisionAnswer: " + answer);
					var options = new RaiseEventOptions();
					options.Receivers = ReceiverGroup.All;
					// Final answers are added to the room cache, so players who join later receive
					// them too; ClearFinalDecisionAnswerQueue removes them.
					options.CachingOption = EventCaching.AddToRoomCache;
					// With onlyToPlayerID set, TargetActors limits delivery to that one player.
					if (onlyToPlayerID != null)
					{
						options.Receivers = ReceiverGroup.Others;
						options.TargetActors = new int[] { onlyToPlayerID.Value };
					}
					var res = Instance.Client.OpRaiseEvent((byte)RemoteGameEvents.OnFinalDecisionAnswer, answer.ToHashtable(), true, options);
					Debug.Log("Result: " + res);
					return res;
				}
				else
				{
					Debug.LogWarning("Not the room master!");
				}
			}
			else
			{
				Debug.LogWarning("Not in room!");
			}
			return false;
		}

		public static bool ClearFinalDecisionAnswerQueue()
		{
			if (IsInRoom)
			{
				if (IsRoomMaster)
				{
					var options = new RaiseEventOptions();
					options.CachingOption = EventCaching.RemoveFromRoomCache;
					Debug.Log("ClearFinalDecisionAnswerQueue");
					// Raises the same event code with no content and RemoveFromRoomCache, which
					// removes the cached final answers for that code from the room cache.
					return Instance.Client.OpRaiseEvent((byte)RemoteGameEvents.OnFinalDecisionAnswer, null, true, options);
				}
				else
				{
					Debug.LogWarning("Not the room master!");
				}
			}
			else
			{
				Debug.LogWarning("Not in room!");
			}
			return false;
		}


		//

		public static TextChatMessage SendTextChatMessage(string message)
		{
			if (IsInRoom)
			{
				return Instance.TextChatManager.SendTextChatMessage(message);
			}
			else
			{
				Debug.LogWarning("Not in room!");
				return null;
			}
		}

		public static bool SendUndo(string key, bool isVote)
		{
			if (IsInRoom)
			{
				Debug.Log("Sending undo: " + key + " isVote: " + isVote);
				var undo = new RemoteUndo(key, Instance.Client.LocalPlayer.ID);
				byte eventCode = (byte)RemoteGameEvents.OnUndo;
				ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions options = null;
				// A non-vote undo passes no options and uses the default receivers; a vote undo
				// uses its own event, sent to everyone including the sender.
				if (isVote)
				{
					eventCode = (byte)RemoteGameEvents.OnVoteUndo;
					options = new RaiseEventOptions();
					options.Receivers = ReceiverGroup.All;
				}

				return Instance.Client.OpRaiseEvent(eventCode, undo.ToHashtable(), true, options);
			}
			else
			{
				Debug.LogWarning("Not in room!");
				return false;
			}
		}

		//

		public static string ComputeUndoHash(Game game, string key)
		{
			// Hashes only the game's state string: MD5 over its UTF-8 bytes, written as 32
			// lowercase hex characters. Equal states on two clients therefore give equal strings
			// for CheckUndoHash to compare.
			MD5 md5 = MD5.Create();
			var gameString = game.ToStateString();
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(gameString));
			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash)
			{
				sb.Append(b.ToString("x2").ToLower());
			}
			var s = sb.ToString();
			return s;
		}

		private static Player FindPlayerWithDifferentHash(string key, string hash)
		{
			// Checks every remote player that recorded a hash under this key and returns the first
			// that differs. A player with no "u" table or no entry for the key is skipped and
			// never counts as a mismatch.
			foreach (var player in MultiplayerManager.Instance.Client.CurrentRoom.Players.Values.Where(p => !p.IsLocal))
			{
				var playerHashes = player.GetCustomProperty<Hashtable>("u");
				if (playerHashes != null && playerHashes.ContainsKey(key))
				{
					if (!hash.Equals(playerHashes[key]))
					{
						Debug.LogWarning("Hash mismatch: we have " + hash + " but " + player.NickName + " has " + playerHashes[key]);
						return player;
					}
				}
			}
			return null;
		}

		public static bool CheckUndoHash(string key, string hash)
		{
			if (IsInRoom)
			{
				Debug.Log("Checking undo hash " + key + ": " + hash);
				var firstPlayerWithDifferentHash = FindPlayerWithDifferentHash(key, hash);

				// True when no remote hash for the key differs, which includes the case where
				// nobody else has recorded one yet.
				return firstPlayerWithDifferentHash == null;
			}
			else
			{
				Debug.LogWarning("Not in room!");
				return false;
			}
		}

		public static void RecordUndoHash(string key, string hash)
		{
			if (IsInRoom)
			{
				Debug.Log("Recording undo hash " + key + ": " + hash);
				// A read-modify-write of the local "u" table: the whole table is published again
				// with this key set, replacing any earlier hash under the same key.
				var hashes = GetPlayerProperty<Hashtable>("u");
				if (hashes == null)
				{
					hashes = new Hashtable();
				}
				hashes[key] = hash;
				SetPlayerProperty("u", hashes);
			}
			else
			{
				Debug.LogWarning("Not in room!");
			}
		}

		public static void RemoveUndoHash(string key)
		{
			if (IsInRoom)
			{
				Debug.Log("Removing undo hash for " + key);
				var hashes = GetPlayerProperty<Hashtable>("u");
				if (hashes == null)
				{
					hashes = new Hashtable();
				}
				if (hashes.ContainsKey(key))
				{
					hashes.Remove(key);
				}
				// Publishes the table even when the key was absent, so a missing "u" property
				// becomes an empty table.
				SetPlayerProperty("u", hashes);
			}
			else
			{
				Debug.LogWarning("Not in room!");
			}
		}

		//

		public static bool RequestSync(string key, string badHash)
		{
			if (IsInRoom)
			{
				Debug.Log("Requesting sync for " + key + ": " + badHash);
				// Only the first mismatching player is asked. If the mismatch has gone by now,
				// nothing is sent and the method returns false.
				var otherPlayer = FindPlayerWithDifferentHash(key, badHash);
				if (otherPlayer != null)
				{
					var options = new RaiseEventOptions();
					options.TargetActors = new int[] { otherPlayer.ID };
					return Instance.Client.OpRaiseEvent((byte)RemoteGameEvents.OnSyncRequest, key, true, options);
				}
				else
				{
					Debug.LogWarning("Different hash no longer found??");
				}
			}
			else
			{
				Debug.LogWarning("Not in room!");
			}
			return false;
		}


		public static bool SendSyncResponse(string key, int playerID, byte[] bytes)
		{
			if (IsInRoom)
			{
				var options = new RaiseEventOptions();
				options.TargetActors = new int[] { playerID };
				// The reply holds the key in "k", the given state bytes in "b" and the completed
				// remote decision answers as hashtables in "d", and it goes only to the requesting
				// player.
				Hashtable info = new Hashtable();
				info["k"] = key;
				info["b"] = bytes;

				var decisionAnswers = Instance.DecisionManager.CompletedRemoteDecisionAnswers.Select(a => a.ToHashtable()).ToArray();
				info["d"] = decisionAnswers;

				return Instance.Client.OpRaiseEvent((byte)RemoteGameEvents.OnSyncResponse, info, true, options);
			}
			else
			{
				Debug.LogWarning("Not in room!");
				return false;
			}
		}

		//

		public static void ChooseQuickPlayHero()
		{
			// Runs once per quick-play join, because the stored hero is cleared whether or not it
			// was claimed. A master adds the hero to C1 itself; for a non-master,
			// StartControllingHero becomes a request that the master's handler approves and adds
			// to C1.
			if (_quickPlayHeroIdentifier != null)
			{
				var roomHeroes = GetRoomCommaSeparatedProperty("C1").ToList();
				if (!roomHeroes.Contains(_quickPlayHeroIdentifier) && (MultiplayerManager.PlayerControllingHero(_quickPlayHeroIdentifier) == null))
				{
					Debug.Log("Choosing quick play hero: " + _quickPlayHeroIdentifier);
					if (MultiplayerManager.IsRoomMaster)
					{
						roomHeroes.Add(_quickPlayHeroIdentifier);
						MultiplayerManager.SetRoomCommaSeparatedProperty("C1", roomHeroes.Distinct());
					}
					MultiplayerManager.StartControllingHero(_quickPlayHeroIdentifier);
				}
				else
				{
					Debug.LogWarning("Quick play hero is already chosen, not choosing it.");
				}
				_quickPlayHeroIdentifier = null;
			}
		}

		private static string _quickPlayHeroIdentifier = null;

		public static void StartControllingHero(string identifier, string promoIdentifier = null, Player player = null, bool isRegainRequest = false)
		{
			if (IsInRoom)
			{
				Debug.Log("StartControllingHero: " + identifier);
				if (IsRoomMaster || WillBecomeRoomMaster || Instance.UseDeveloperSetup)
				{
					// The master, its successor or a developer setup writes the hero list
					// directly. Before that, the hero is taken from a different player who holds
					// it, so two active players don't both list it.
					var currentPlayer = PlayerControllingHero(identifier);
					if ((currentPlayer != null) && (currentPlayer != player))
					{
						StopControllingHero(identifier, currentPlayer);
					}

					Debug.Log("Room master setting player property for " + player);

					// Set current player's controlled heroes.
					var heroes = GetPlayerCommaSeparatedProperty("h", player).ToList();
					heroes.Add(identifier);
					Debug.Log("Player heroes are now " + heroes.ToRecursiveString(", "));

					// Distinct keeps the list free of duplicates when the hero was already
					// present.
					SetPlayerCommaSeparatedProperty("h", heroes.Distinct(), player);

					// Only after the game has started are the others told through chat; player ??
					// LocalPlayer names the local player when none was given.
					if (HasGameStarted)
					{
						// This is a remote game that has already started.
						// Notify all the other players that this player has stepped in.
						Instance.TextChatManager.SendControlHeroNotification(player ?? LocalPlayer, identifier);
					}
				}
				else if (player == null)
				{
					Debug.Log("Requesting to start controlling hero: " + identifier);

					// A non-master can only ask for itself. The request goes to the master client,
					// with the promo in "p" when given, and uses the regain event code when
					// isRegainRequest is set.
					RaiseEventOptions options = new RaiseEventOptions();
					options.Receivers = ReceiverGroup.MasterClient;
					var data = new Hashtable();
					data["h"] = identifier;
					if (!string.IsNullOrEmpty(promoIdentifier))
					{
						data["p"] = promoIdentifier;
					}
					var eventCode = isRegainRequest ? (byte)RemoteGameEvents.OnRequestRegainControlOfHero : (byte)RemoteGameEvents.OnRequestStartControllingHero;
					Instance.Client.OpRaiseEvent(eventCode, data, true, options);
				}
				else
				{
					Debug.LogWarning("Non-master is asking to StartControllingHero on another player! " + identifier);
				}
			}
		}

		public static void RegainControlOfLastHeroes()
		{
			if (IsInRoom)
			{
				var lastRoomHeroes = LastRoomHeroIdentifiers;
				Debug.Log("Attempting to regain control of: " + lastRoomHeroes);
				if (!string.IsNullOrEmpty(lastRoomHeroes))
				{
					// Each saved hero with no active controller is requested with the regain flag;
					// heroes that someone else now holds are left alone.
					var parts = lastRoomHeroes.Split(',');
					foreach (var part in parts)
					{
						var player = PlayerControllingHero(part);
						Debug.Log("Player controlling " + part + " is: " + player);
						if (player == null)
						{
							Debug.Log("Regaining control of hero: " + part);
							StartControllingHero(part, isRegainRequest: true);
						}
					}
				}
			}
		}

		public static void StopControllingHero(string identifier, Player player = null)
		{
			if (IsInRoom)
			{
				Debug.Log("StopControllingHero: " + identifier);
				// The master rewrites the player's list without the hero; a non-master can only
				// ask to release its own heroes through OnRequestStopControllingHero.
				if (IsRoomMaster || WillBecomeRoomMaster)
				{
					// Set current player's controlled heroes.
					var heroNames = GetPlayerCommaSeparatedProperty("h", player).Where(h => h != identifier);

					SetPlayerCommaSeparatedProperty("h", heroNames.Distinct(), player);
				}
				else if (player == null)
				{
					RaiseEventOptions options = new RaiseEventOptions();
					options.Receivers = ReceiverGroup.MasterClient;
					var data = new Hashtable();
					data["h"] = identifier;
					Instance.Client.OpRaiseEvent((byte)RemoteGameEvents.OnRequestStopControllingHero, data, true, options);
				}
				else
				{
					Debug.LogWarning("Non-master is asking to StopControllingHero on another player! " + identifier);
				}
			}
		}

		private void HandleOnRequestStopControllingHero(int playerID, string heroIdentifier, string promoIdentifier)
		{
			// Honoured only before the game starts, by the master or its successor, and only when
			// the hero is in C1 and the requester is its active controller. The hero is then
			// removed from C1, from the C5 variant map unless the scenario is fixed, and from the
			// player's list.
			if ((IsRoomMaster || WillBecomeRoomMaster) && !HasGameStarted)
			{
				if (PlayersInCurrentRoom.ContainsKey(playerID))
				{
					var player = PlayersInCurrentRoom[playerID];
					var heroes = GetRoomCommaSeparatedProperty("C1").ToList();

					if (heroes.Contains(heroIdentifier) && (PlayerControllingHero(heroIdentifier) == player))
					{
						Debug.Log("Approving StartControllingHeroRequest from " + playerID + " for " + heroIdentifier);
						heroes.Remove(heroIdentifier);
						MultiplayerManager.SetRoomCommaSeparatedProperty("C1", heroes.Distinct());
						if (!IsFixedScenario)
						{
							var variants = GetRoomSimpleJSONProperty("C5");
							if (variants.ContainsKey(heroIdentifier))
							{
								variants.Remove(heroIdentifier);
							}
							MultiplayerManager.SetRoomSimpleJSONProperty("C5", variants);
						}
						StopControllingHero(heroIdentifier, player);
					}
					else
					{
						Debug.LogWarning("Received HandleOnRequestStopControllingHero but the hero is not in the game, or that player is not controlling it.");
					}

				}
				else
				{
					Debug.LogWarning("Received HandleOnRequestStopControllingHero from playerID not in the room: " + playerID);
				}
			}
			else
			{
				Debug.LogWarning("Non-master received HandleOnRequestStopControllingHero!");
			}
		}

		private void HandleOnRequestStartControllingHero(int playerID, string heroIdentifier, string promoIdentifier)
		{
			if ((IsRoomMaster || WillBecomeRoomMaster) && !HasGameStarted)
			{
				if (PlayersInCurrentRoom.ContainsKey(playerID))
				{
					var player = PlayersInCurrentRoom[playerID];
					var heroes = GetRoomCommaSeparatedProperty("C1").ToList();

					// Approves only a hero that is not yet in C1 and has no active controller, so
					// when two players ask for the same hero, the first request processed wins and
					// the second is logged and ignored.
					if (!heroes.Contains(heroIdentifier) && (PlayerControllingHero(heroIdentifier) == null))
					{
						Debug.Log("Approving StartControllingHeroRequest from " + playerID + " for " + heroIdentifier);
						heroes.Add(heroIdentifier);

						var heroesDistincted = heroes.Distinct();

						if (IsFixedScenario)
						{
							var periodicalID = GetRoomProperty<string>("C8");
							var periodical = ScenarioManager.GetPeriodicalByID(periodicalID);
							if (periodical != null)
							{
								// In a fixed scenario, C1 follows the scenario's hero order.
								// IndexOf returns -1 for heroes not in that order, so they sort
								// first; with scenario order [B, A], adding B to [A] gives [B, A].
								heroesDistincted = heroesDistincted.OrderBy(i => periodical.Scenario.Heroes.IndexOf(i));

								// If the incoming player is fixed with a variant, force it to be that variant.
								var variants = periodical.Scenario.Variants;
								// The scenario's variant overrides the requested promo: the listed
								// variant when there is one, otherwise no promo at all.
								if (variants.ContainsKey(heroIdentifier))
								{
									promoIdentifier = variants[heroIdentifier];
								}
								else
								{
									promoIdentifier = null;
								}
							}
						}

						SetRoomCommaSeparatedProperty("C1", heroesDistincted);

						// C5 maps a hero identifier to its promo; an empty promo removes the entry
						// instead of storing an empty value.
						var variants2 = GetRoomSimpleJSONProperty("C5");
						if (string.IsNullOrEmpty(promoIdentifier))
						{
							if (variants2.ContainsKey(heroIdentifier))
							{
								variants2.Remove(heroIdentifier);
							}
						}
						else
						{
							variants2[heroIdentifier] = promoIdentifier;
						}
						MultiplayerManager.SetRoomSimpleJSONProperty("C5", variants2);

						// Writes the hero into the requester's "h" list through the master branch
						// of StartControllingHero.
						StartControllingHero(heroIdentifier, promoIdentifier, player);
					}
					else
					{
						Debug.LogWarning("Received HandleOnRequestStartControllingHero but the hero is already in the game, or someone else is controlling it.");
					}

				}
				else
				{
					Debug.LogWarning("Received HandleOnRequestStartControllingHero from playerID not in the room: " + playerID);
				}
			}
			else
			{
				Debug.LogWarning("Non-master received HandleOnRequestStartControllingHero!");
				
			}
		}

		private void HandleOnRequestRegainControlOfHero(int playerID, string heroIdentifier, string promoIdentifier)
		{
			// Unlike start and stop requests there is no HasGameStarted check, so a rejoining
			// player can reclaim a hero mid-game. The hero must already be in C1, and it is taken
			// from whoever currently holds it.
			if (MultiplayerManager.IsRoomMaster || MultiplayerManager.WillBecomeRoomMaster)
			{
				if (PlayersInCurrentRoom.ContainsKey(playerID))
				{
					var newPlayer = PlayersInCurrentRoom[playerID];
					var heroes = MultiplayerManager.GetRoomCommaSeparatedProperty("C1").ToList();

					if (heroes.Contains(heroIdentifier))
					{
						Debug.Log("Approving RequestRegainControlOfHero from " + playerID + " for " + heroIdentifier);
						var oldPlayer = MultiplayerManager.PlayerControllingHero(heroIdentifier);
						if (oldPlayer != null)
						{
							Debug.Log("Taking control of " + heroIdentifier + " away from " + oldPlayer.ID);
							MultiplayerManager.StopControllingHero(heroIdentifier, oldPlayer);
						}
						MultiplayerManager.StartControllingHero(heroIdentifier, promoIdentifier, newPlayer);
					}
					else
					{
						Debug.LogWarning("Received HandleOnRequestRegainControlOfHero but the hero is not in the game.");
					}

				}
				else
				{
					Debug.LogWarning("Received HandleOnRequestRegainControlOfHero from playerID not in the room: " + playerID);
				}

			}
			else
			{
				Debug.LogWarning("Non-master received HandleOnRequestRegainControlOfHero!");
			}
		}

		public static bool IsControllingHero(string identifier)
		{
			// Helper method that returns true if the local player is controlling a given hero.
			if (MultiplayerManager.IsInRoom)
			{
				IEnumerable<string> heroIdentifiers = MultiplayerManager.GetPlayerCommaSeparatedProperty("h");
				return heroIdentifiers.Contains(identifier);
			}
			return false;
		}

		public static Player PlayerControllingHero(string identifier)
		{
			Player controllingPlayer = null;
			if (MultiplayerManager.IsInRoom)
			{
				// Returns the first active player, in the order of the Players dictionary, whose
				// "h" list contains the hero. Inactive players are skipped, so a disconnected
				// player's heroes read as uncontrolled.
				foreach (var player in MultiplayerManager.Instance.Client.CurrentRoom.Players.Values)
				{
					if (!player.IsInactive)
					{
						var heroes = MultiplayerManager.GetPlayerCommaSeparatedProperty("h", player);
						if (heroes.Contains(identifier))
						{
							controllingPlayer = player;
							break;
						}
					}
				}
			}
			return controllingPlayer;
		}

		public static IEnumerable<string> GetHeroesControlledByPlayer(int? playerID = null)
		{
			// Null outside a room or when the ID isn't in the room, an empty list for an inactive
			// player, and otherwise the player's "h" list; a null playerID means the local player.
			if (MultiplayerManager.IsInRoom)
			{
				Player lookAtPlayer;
				if (playerID != null)
				{
					lookAtPlayer = MultiplayerManager.Instance.Client.CurrentRoom.GetPlayer(playerID.Value);
				}
				else
				{
					lookAtPlayer = MultiplayerManager.Instance.Client.LocalPlayer;
				}
				if (lookAtPlayer != null)
				{
					if (lookAtPlayer.IsInactive)
					{
						return new string[0];
					}
					return MultiplayerManager.GetPlayerCommaSeparatedProperty("h", lookAtPlayer);
				}
			}
			return null;
		}

		public static IEnumerable<string> GetOrphanedHeroes()
		{
			// Heroes in C1 with no active controller, including heroes whose controller has gone
			// inactive; the result is copied into a list, so it is a snapshot.
			IEnumerable<string> heroes = MultiplayerManager.GetRoomCommaSeparatedProperty("C1");
			return (from h in heroes
					where MultiplayerManager.PlayerControllingHero(h) == null
					select h).ToList<string>();
		}

		public static IEnumerable<Player> GetPlayersControllingAnyHeroes()
		{
			if (MultiplayerManager.IsInRoom)
			{
				// The where clause runs only when the result is enumerated, so hero lists are read
				// at that moment. Inactive players drop out because their hero list is empty.
				return (
						   from p in MultiplayerManager.Instance.Client.CurrentRoom.Players.Values
						   where MultiplayerManager.GetHeroesControlledByPlayer(p.ID).Count<string>() > 0
						   select p
					   );
			}
			return null;
		}

		public static bool IsSpectating
		{
			get
			{
				return IsInRoom && GetHeroesControlledByPlayer().Count() == 0;
			}
		}

		public static void KickPlayerFromRoom(Player player)
		{
			// Adds the player's full nickname to C6, once, and JoinRandomRoom's filter checks that
			// list by service and ID. Then OnPlayerKicked is sent to that player alone.
			if (IsRoomMaster)
			{
				var bannedPlayerFilter = GetRoomCommaSeparatedProperty("C6");
				if (!bannedPlayerFilter.Contains(player.NickName))
				{
					var filters = bannedPlayerFilter.ToList();
					filters.Add(player.NickName);
					SetRoomCommaSeparatedProperty("C6", filters);
				}

				var options = new RaiseEventOptions();
				options.TargetActors = new int[] { player.ID };
				Instance.Client.OpRaiseEvent((byte)RemoteGameEvents.OnPlayerKicked, null, true, options);
			}
			else
			{
				Debug.LogError("KickPlayerFromRoom called by non-master!");
			}
		}

		// -- Hero promo variants

		public static void RequestChangeHeroVariant(string heroIdentifier, string promoIdentifier)
		{
			Debug.Log("Requesting to change variant: " + heroIdentifier + " promo: " + promoIdentifier);

			// Always addressed to the master client, so a master's own request also reaches
			// HandleOnRequestChangeHeroVariant for the same checks.
			RaiseEventOptions options = new RaiseEventOptions();
			options.Receivers = ReceiverGroup.MasterClient;
			var data = new Hashtable();
			data["h"] = heroIdentifier;
			if (promoIdentifier != null)
			{
				data["p"] = promoIdentifier;
			}
			Instance.Client.OpRaiseEvent((byte)RemoteGameEvents.OnRequestChangeHeroVariant, data, true, options);
		}

		private void HandleOnRequestChangeHeroVariant(int playerID, string heroIdentifier, string promoIdentifier)
		{
			// Stricter than the control handlers: only the current master, only before the game
			// starts, and only for a hero that is in C1 and actively controlled by the requester.
			// An empty promo removes the hero's C5 entry.
			if (IsRoomMaster && (!HasGameStarted))
			{
				if (PlayersInCurrentRoom.ContainsKey(playerID))
				{
					var player = PlayersInCurrentRoom[playerID];
					if (PlayerControllingHero(heroIdentifier) == player)
					{
						var heroes = GetRoomCommaSeparatedProperty("C1");
						if (heroes.Contains(heroIdentifier))
						{
							Debug.Log("HandleOnRequestChangeHeroVariant updating " + heroIdentifier + " to " + promoIdentifier);
							var variants = GetRoomSimpleJSONProperty("C5");
							if (string.IsNullOrEmpty(promoIdentifier))
							{
								if (variants.ContainsKey(heroIdentifier))
								{
									variants.Remove(heroIdentifier);
								}
							}
							else
							{
								variants[heroIdentifier] = promoIdentifier;
							}
							SetRoomSimpleJSONProperty("C5", variants);
						}
						else
						{
							Debug.LogWarning("Received HandleOnRequestChangeHeroVariant but the hero " + heroIdentifier + " is not in the game");
						}
					}
					else
					{
						Debug.LogWarning("Received HandleOnRequestChangeHeroVariant but the hero " + heroIdentifier + " is not controlled by player " + playerID);
					}
				}
				else
				{
					Debug.LogWarning("Received HandleOnRequestChangeHeroVariant from playerID not in the room: " + playerID);
				}
			}
			else
			{
				Debug.LogWarning("Non-master received HandleOnRequestChangeHeroVariant!");
			}
		}

		public static bool IsClosedHandView(Card card, bool? overrideFlipped = null)
		{
			// An explicit false override always shows the card face-up, while true or null fall
			// through to the normal test. A card is hidden only in a room without the "oh" flag,
			// when it is in a hand whose owner hero the local player doesn't control and that
			// hero's controller isn't AFK.
			if ((overrideFlipped != null) && !overrideFlipped.Value)
			{
				// Explicit card view says it shouldn't be flipped (example: top of trash)
				return false;
			}
			return IsInRoom && (!GetRoomProperty<bool>("oh")) && (card.Location.IsHand) && !IsControllingHero(card.Owner.Identifier) && (!IsAfk(card.Owner.ToHero()));
		}

		public static bool IsClosedHandView(TurnTaker turnTaker)
		{
			// The same test for a whole turn taker, without an override; non-hero turn takers are
			// never closed.
			return IsInRoom && (!GetRoomProperty<bool>("oh")) && (turnTaker.IsHero) && !MultiplayerManager.IsControllingHero(turnTaker.Identifier) && (!IsAfk(turnTaker.ToHero()));
		}

		public static void SetAfk(bool afk, Player player = null)
		{
			var showThisCommand = true;

			if (UIGameView.Instance != null)
			{
				// With the game view open and room flag "go" set, going AFK is refused, but
				// clearing AFK is still allowed.
				var disableAfkButtonDuringGame = GetRoomProperty<bool>("go");
				if (disableAfkButtonDuringGame && afk)
				{
					// If we don't want to allow folks to go afk during the game, then don't allow it.
					showThisCommand = false;
				}
			}

			if (showThisCommand)
			{
				bool isAfk = GetPlayerProperty<bool>("a", player);
				// The property is written only on a real change, which also refreshes the visible
				// decisions; the chat notice goes out only when the local player goes AFK.
				if (isAfk != afk)
				{
					MultiplayerManager.SetPlayerProperty("a", afk, player);
					if (UIGameView.Instance != null)
					{
						UIGameView.Instance.UpdateVisibleDecisionPresentations();
					}
					if (afk)
					{
						if (player == null || player == LocalPlayer)
						{
							// Only show notification if it's yourself.
							MultiplayerManager.Instance.TextChatManager.SendAFKNotification();
						}
					}
				}
			}
		}

		public static void ClearAfk()
		{
			// If the game view is closed then we don't clear the state.
			if (UIGameView.Instance != null && IsInRoom && IsAfk())
			{
				SetAfk(false);
			}
		}

		public static bool IsAfk(Player player = null)
		{
			return GetPlayerProperty<bool>("a", player);
		}

		public static bool IsAfk(int playerId)
		{
			return IsAfk(GetPlayerById(playerId));
		}

		public static bool IsAfk(TurnTaker turnTaker)
		{
			// Non-hero turn takers are never AFK; for a hero, the answer comes from the player
			// found by PlayerControllingHero.
			if (turnTaker.IsHero)
			{
				return IsAfk(PlayerControllingHero(turnTaker.Identifier));
			}
			return false;
		}

		public static bool IsAfk(TurnTakerController ttc)
		{
			if (ttc != null)
			{
				return IsAfk(ttc.TurnTaker);
			}
			return false;
		}

		public static IEnumerable<Player> GetAfkPlayers()
		{
			// Limited to players who control heroes. GetPlayersControllingAnyHeroes returns null
			// outside a room, so this needs IsInRoom to hold.
			return from p in GetPlayersControllingAnyHeroes()
						 where IsAfk(p)
						 select p;
		}

		private void HandleOnPlayerJoined(int playerID)
		{
			// Stores the Player object as it is at join time; a later departure leaves it here
			// until the next DisconnectingFromGameserver clears the map.
			if (MultiplayerManager.Instance.Client.CurrentRoom.Players.ContainsKey(playerID))
			{
				PlayersEverInCurrentRoom[playerID] = MultiplayerManager.Instance.Client.CurrentRoom.Players[playerID];
			}
		}

		public static bool ShouldShowMessageToNonControllingHeroes(TurnTaker turntaker)
		{
			// True for a hero the local player doesn't control, or for one whose controller is
			// AFK; false for non-heroes and outside a room.
			if (turntaker.IsHero && IsInRoom)
			{
				return (!IsControllingHero(turntaker.Identifier) || IsAfk(turntaker));
			}
			return false;
		}

	}
}
