// The in-process stand-in for the Photon cloud (master server, lobbies and game servers) behind
// LoadBalancingClient. It is static: every LoadBalancingClient in the process connects to the same
// cloud, so a second player is simply a second client in the same process.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.LoadBalancing
{
	internal static class PhotonCloud
	{
		internal class Actor
		{
			public int Nr;
			public LoadBalancingClient Client; // null while inactive
			public Hashtable Properties;
			public float InactiveSince;
		}

		internal class CloudRoom
		{
			public string Name;
			public string Lobby;
			public Hashtable Properties;
			public string[] LobbyKeys;
			public byte MaxPlayers;
			public bool IsOpen;
			public bool IsVisible;
			public int PlayerTtl;
			public int EmptyRoomTtl;
			public int LastActorNr;
			public int MasterClientId;
			public float EmptySince;
			public List<Actor> Actors = new List<Actor>();
			public List<CachedEvent> Cache = new List<CachedEvent>();

			public IEnumerable<Actor> Active
			{
				get { return Actors.Where(a => a.Client != null); }
			}
		}

		internal class CachedEvent
		{
			public int Sender;
			public byte Code;
			public object Data;
		}

		private static readonly List<LoadBalancingClient> clients = new List<LoadBalancingClient>();
		private static readonly List<CloudRoom> rooms = new List<CloudRoom>();
		private static readonly System.Random random = new System.Random();

		private static float Now
		{
			// Time.time is Unity's scaled game time, so every time to live here slows or stops
			// with Time.timeScale, unlike the server's own clock.
			get { return UnityEngine.Time.time; }
		}

		public static int PlayersOnMasterCount
		{
			// Counted from the cloud's lists at each read, where Photon's master server sends its
			// counts to clients only every few seconds.
			get { return clients.Count(c => c.CloudActor == null); }
		}

		public static int PlayersInRoomsCount
		{
			get { return rooms.Sum(r => r.Active.Count()); }
		}

		/// <summary>Forgets every client and room, as a cloud started afresh (for tests run in one process).</summary>
		public static void Reset()
		{
			clients.Clear();
			rooms.Clear();
		}

		// -- Connection and lobby

		public static bool Connect(LoadBalancingClient client)
		{
			if (clients.Contains(client))
			{
				return false;
			}
			clients.Add(client);
			client.PostState(ClientState.ConnectingToMasterserver);
			client.PostState(ClientState.ConnectedToMaster);
			return true;
		}

		public static void Disconnect(LoadBalancingClient client)
		{
			if (!clients.Remove(client))
			{
				return;
			}
			if (client.CloudActor != null)
			{
				Depart(client, client.CloudRoom.PlayerTtl != 0);
			}
			client.LobbyName = null;
			client.PostState(ClientState.Disconnecting);
			client.Post(() =>
			{
				client.LeftGameServer();
				client.State = ClientState.Disconnected;
			});
		}

		public static bool JoinLobby(LoadBalancingClient client, TypedLobby lobby)
		{
			if (!clients.Contains(client) || client.CloudActor != null)
			{
				return false;
			}
			client.LobbyName = lobby != null ? lobby.Name : string.Empty;
			Respond(client, OperationCode.JoinLobby, ErrorCode.OK, null, null);
			Hashtable list = new Hashtable();
			// Rooms are listed whatever the lobby type, and UpdateLobby sends changes the same
			// way, while Photon sends room lists only in lobbies of the Default type.
			foreach (CloudRoom room in rooms.Where(r => r.Lobby == client.LobbyName && r.IsVisible))
			{
				list[room.Name] = ListEntry(room, false);
			}
			SendEvent(client, EventCode.GameList, ParameterCode.GameList, list);
			return true;
		}

		private static Hashtable ListEntry(CloudRoom room, bool removed)
		{
			Hashtable entry = new Hashtable();
			entry[WellKnownKey.MaxPlayers] = room.MaxPlayers;
			entry[WellKnownKey.IsOpen] = room.IsOpen;
			entry[WellKnownKey.IsVisible] = room.IsVisible;
			entry[WellKnownKey.PlayerCount] = room.Active.Count();
			entry[WellKnownKey.Removed] = removed;
			foreach (string key in room.LobbyKeys.Where(k => room.Properties.ContainsKey(k)))
			{
				entry[key] = Copy(room.Properties[key]);
			}
			return entry;
		}

		private static void UpdateLobby(CloudRoom room, bool removed)
		{
			if (!room.IsVisible)
			{
				return;
			}
			foreach (LoadBalancingClient client in clients.Where(c => c.CloudActor == null && c.LobbyName == room.Lobby))
			{
				Hashtable list = new Hashtable();
				list[room.Name] = ListEntry(room, removed);
				SendEvent(client, EventCode.GameListUpdate, ParameterCode.GameList, list);
			}
		}

		// -- Entering and leaving rooms

		public static bool CanEnterRoom(LoadBalancingClient client)
		{
			return clients.Contains(client) && client.CloudActor == null;
		}

		/// <summary>The property table a room starts with: its custom properties (without nulls) and, for the cloud, nothing else.</summary>
		public static Hashtable RoomProperties(RoomOptions options, bool copy)
		{
			Hashtable properties = new Hashtable();
			if (options != null && options.CustomRoomProperties != null)
			{
				foreach (KeyValuePair<object, object> pair in options.CustomRoomProperties.Where(p => p.Value != null))
				{
					properties[pair.Key] = copy ? Copy(pair.Value) : pair.Value;
				}
			}
			return properties;
		}

		public static bool CreateRoom(LoadBalancingClient client, string name, RoomOptions options, TypedLobby lobby)
		{
			if (name == null)
			{
				name = Guid.NewGuid().ToString();
			}
			if (rooms.Any(r => r.Name == name))
			{
				Respond(client, OperationCode.CreateGame, ErrorCode.GameIdAlreadyExists, "A game with the specified id already exist.", null);
				return true;
			}
			options = options ?? new RoomOptions();
			CloudRoom room = new CloudRoom
			{
				Name = name,
				Lobby = lobby != null ? lobby.Name : string.Empty,
				Properties = RoomProperties(options, true),
				LobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0],
				MaxPlayers = options.MaxPlayers,
				IsOpen = options.IsOpen,
				IsVisible = options.IsVisible,
				PlayerTtl = options.PlayerTtl,
				EmptyRoomTtl = options.EmptyRoomTtl
			};
			rooms.Add(room);
			Enter(client, room, OperationCode.CreateGame);
			return true;
		}

		public static bool JoinRoom(LoadBalancingClient client, string name)
		{
			CloudRoom room = rooms.FirstOrDefault(r => r.Name == name);
			if (room == null)
			{
				Respond(client, OperationCode.JoinGame, ErrorCode.GameDoesNotExist, "Game does not exist", null);
			}
			else if (!room.IsOpen)
			{
				Respond(client, OperationCode.JoinGame, ErrorCode.GameClosed, "Game closed", null);
			}
			else if (IsFull(room))
			{
				Respond(client, OperationCode.JoinGame, ErrorCode.GameFull, "Game full", null);
			}
			else
			{
				Enter(client, room, OperationCode.JoinGame);
			}
			return true;
		}

		public static bool JoinRandomRoom(LoadBalancingClient client, Hashtable expectedProperties, byte expectedMaxPlayers, MatchmakingMode mode, TypedLobby lobby, string sqlLobbyFilter)
		{
			if (!CanEnterRoom(client))
			{
				return false;
			}
			// Lobbies are told apart by name only, while Photon tells them apart by name and type.
			string lobbyName = lobby != null ? lobby.Name : string.Empty;
			List<CloudRoom> candidates = rooms.Where(r => r.Lobby == lobbyName && r.IsOpen && r.IsVisible && !IsFull(r)
				&& (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
				&& (expectedProperties == null || expectedProperties.All(p => Equals(r.Properties[p.Key], p.Value)))
				&& (string.IsNullOrEmpty(sqlLobbyFilter) || SqlLobbyFilter.Matches(sqlLobbyFilter, LobbyProperties(r)))).ToList();
			if (candidates.Count == 0)
			{
				Respond(client, OperationCode.JoinRandomGame, ErrorCode.NoRandomMatchFound, "No match found", null);
				return true;
			}
			CloudRoom room = mode == MatchmakingMode.RandomMatching ? candidates[random.Next(candidates.Count)] : candidates[0];
			Enter(client, room, OperationCode.JoinRandomGame);
			return true;
		}

		private static Hashtable LobbyProperties(CloudRoom room)
		{
			Hashtable properties = new Hashtable();
			foreach (string key in room.LobbyKeys.Where(k => room.Properties.ContainsKey(k)))
			{
				properties[key] = room.Properties[key];
			}
			return properties;
		}

		private static bool IsFull(CloudRoom room)
		{
			return room.MaxPlayers > 0 && room.Active.Count() >= room.MaxPlayers;
		}

		private static void Enter(LoadBalancingClient client, CloudRoom room, byte operationCode)
		{
			Actor actor = new Actor { Nr = ++room.LastActorNr, Client = client, Properties = (Hashtable)Copy(client.LocalPlayer.CustomProperties) };
			actor.Properties[WellKnownKey.PlayerName] = client.LocalPlayer.NickName;
			room.Actors.Add(actor);
			client.CloudActor = actor;
			client.CloudRoom = room;
			client.LobbyName = null;
			if (!room.Active.Any(a => a.Nr == room.MasterClientId))
			{
				room.MasterClientId = actor.Nr;
			}

			Hashtable roomProperties = (Hashtable)Copy(room.Properties);
			roomProperties[WellKnownKey.MaxPlayers] = room.MaxPlayers;
			roomProperties[WellKnownKey.IsOpen] = room.IsOpen;
			roomProperties[WellKnownKey.IsVisible] = room.IsVisible;
			Hashtable players = new Hashtable();
			foreach (Actor other in room.Actors)
			{
				players[other.Nr] = ActorProperties(other);
			}
			Dictionary<byte, object> parameters = new Dictionary<byte, object>();
			parameters[ParameterCode.RoomName] = room.Name;
			parameters[ParameterCode.ActorNr] = actor.Nr;
			parameters[ParameterCode.GameProperties] = roomProperties;
			parameters[ParameterCode.PlayerProperties] = players;
			parameters[ParameterCode.MasterClientId] = room.MasterClientId;
			client.PostState(ClientState.Joining);
			Respond(client, operationCode, ErrorCode.OK, null, parameters);

			int[] actorList = room.Actors.Select(a => a.Nr).ToArray();
			foreach (Actor other in room.Active)
			{
				Dictionary<byte, object> join = new Dictionary<byte, object>();
				join[ParameterCode.ActorNr] = actor.Nr;
				join[ParameterCode.PlayerProperties] = ActorProperties(actor);
				join[ParameterCode.ActorList] = actorList;
				Send(other.Client, EventCode.Join, join);
			}
			foreach (CachedEvent cached in room.Cache)
			{
				SendCustomEvent(client, cached.Sender, cached.Code, cached.Data);
			}
			UpdateLobby(room, false);
		}

		private static Hashtable ActorProperties(Actor actor)
		{
			Hashtable properties = (Hashtable)Copy(actor.Properties);
			properties[WellKnownKey.PlayerIsInactive] = actor.Client == null;
			return properties;
		}

		public static bool LeaveRoom(LoadBalancingClient client, bool willComeBack)
		{
			if (client.CloudActor == null)
			{
				return false;
			}
			Depart(client, willComeBack);
			client.PostState(ClientState.Leaving);
			client.PostState(ClientState.DisconnectingFromGameserver);
			client.Post(() =>
			{
				client.LeftGameServer();
				client.State = ClientState.ConnectingToMasterserver;
			});
			client.PostState(ClientState.ConnectedToMaster);
			return true;
		}

		/// <summary>Takes the client's actor out of its room, or marks it inactive when it may come back.</summary>
		private static void Depart(LoadBalancingClient client, bool inactive)
		{
			Actor actor = client.CloudActor;
			CloudRoom room = client.CloudRoom;
			client.CloudActor = null;
			client.CloudRoom = null;
			inactive = inactive && room.PlayerTtl != 0;
			actor.Client = null;
			actor.InactiveSince = Now;
			if (!inactive)
			{
				RemoveActor(room, actor);
			}
			if (room.MasterClientId == actor.Nr)
			{
				Actor next = room.Active.OrderBy(a => a.Nr).FirstOrDefault();
				if (next != null)
				{
					room.MasterClientId = next.Nr;
				}
			}
			SendLeave(room, actor, inactive);
			if (!room.Active.Any())
			{
				room.EmptySince = Now;
			}
			UpdateLobby(room, false);
			Expire(room);
		}

		private static void RemoveActor(CloudRoom room, Actor actor)
		{
			room.Actors.Remove(actor);
			// Always drops the leaving actor's cached events, which Photon does only while
			// CleanupCacheOnLeave is on, as it is by default.
			room.Cache.RemoveAll(e => e.Sender == actor.Nr);
		}

		private static void SendLeave(CloudRoom room, Actor actor, bool inactive)
		{
			foreach (Actor other in room.Active)
			{
				Dictionary<byte, object> leave = new Dictionary<byte, object>();
				leave[ParameterCode.ActorNr] = actor.Nr;
				leave[ParameterCode.IsInactive] = inactive;
				leave[ParameterCode.MasterClientId] = room.MasterClientId;
				Send(other.Client, EventCode.Leave, leave);
			}
		}

		/// <summary>Drops inactive players whose time to live is over, and rooms left empty for longer than theirs.</summary>
		public static void Tick()
		{
			foreach (CloudRoom room in rooms.ToList())
			{
				Expire(room);
			}
		}

		private static void Expire(CloudRoom room)
		{
			if (room.PlayerTtl >= 0)
			{
				foreach (Actor actor in room.Actors.Where(a => a.Client == null && (Now - a.InactiveSince) * 1000f >= room.PlayerTtl).ToList())
				{
					RemoveActor(room, actor);
					SendLeave(room, actor, false);
				}
			}
			if (!room.Actors.Any() && (Now - room.EmptySince) * 1000f >= room.EmptyRoomTtl && rooms.Remove(room))
			{
				UpdateLobby(room, true);
			}
		}

		// -- Properties and events

		public static void SetRoomProperties(LoadBalancingClient client, Hashtable properties)
		{
			if (client == null || client.CloudActor == null)
			{
				return;
			}
			CloudRoom room = client.CloudRoom;
			// Byte-keyed entries such as IsOpen are merged like any other and leave the room's
			// IsOpen, IsVisible and MaxPlayers fields, which joining and the lobby use, unchanged;
			// the Photon server applies them to the room itself.
			Merge(room.Properties, properties);
			foreach (Actor other in room.Active.Where(a => a != client.CloudActor))
			{
				SendEvent(other.Client, EventCode.PropertiesChanged, ParameterCode.Properties, Copy(properties));
			}
			Respond(client, OperationCode.SetProperties, ErrorCode.OK, null, null);
			if (properties.Keys.OfType<string>().Any(k => room.LobbyKeys.Contains(k)))
			{
				UpdateLobby(room, false);
			}
		}

		public static void SetPlayerProperties(LoadBalancingClient client, Player player, Hashtable properties)
		{
			if (client == null || client.CloudActor == null)
			{
				return;
			}
			CloudRoom room = client.CloudRoom;
			int actorNr = player.IsLocal ? client.CloudActor.Nr : player.ID;
			Actor target = room.Actors.FirstOrDefault(a => a.Nr == actorNr);
			if (target == null)
			{
				return;
			}
			Merge(target.Properties, properties);
			foreach (Actor other in room.Active.Where(a => a != client.CloudActor))
			{
				Dictionary<byte, object> changed = new Dictionary<byte, object>();
				changed[ParameterCode.TargetActorNr] = actorNr;
				changed[ParameterCode.Properties] = Copy(properties);
				Send(other.Client, EventCode.PropertiesChanged, changed);
			}
			Respond(client, OperationCode.SetProperties, ErrorCode.OK, null, null);
		}

		public static bool RaiseEvent(LoadBalancingClient client, byte code, object content, RaiseEventOptions options)
		{
			Actor sender = client.CloudActor;
			if (sender == null)
			{
				return false;
			}
			CloudRoom room = client.CloudRoom;
			options = options ?? new RaiseEventOptions();
			if (options.CachingOption == EventCaching.RemoveFromRoomCache)
			{
				room.Cache.RemoveAll(e => e.Code == code && (options.TargetActors == null || options.TargetActors.Contains(e.Sender)));
				return true;
			}
			if (options.CachingOption == EventCaching.AddToRoomCache)
			{
				room.Cache.Add(new CachedEvent { Sender = sender.Nr, Code = code, Data = Copy(content) });
			}
			IEnumerable<Actor> receivers;
			if (options.TargetActors != null)
			{
				receivers = room.Active.Where(a => options.TargetActors.Contains(a.Nr));
			}
			else if (options.Receivers == ReceiverGroup.All)
			{
				receivers = room.Active;
			}
			else if (options.Receivers == ReceiverGroup.MasterClient)
			{
				receivers = room.Active.Where(a => a.Nr == room.MasterClientId);
			}
			else
			{
				receivers = room.Active.Where(a => a != sender);
			}
			foreach (Actor receiver in receivers.ToList())
			{
				SendCustomEvent(receiver.Client, sender.Nr, code, content);
			}
			return true;
		}

		// -- Delivery

		private static void SendCustomEvent(LoadBalancingClient client, int sender, byte code, object content)
		{
			Dictionary<byte, object> parameters = new Dictionary<byte, object>();
			parameters[ParameterCode.ActorNr] = sender;
			if (content != null)
			{
				parameters[ParameterCode.Data] = Copy(content);
			}
			Send(client, code, parameters);
		}

		private static void SendEvent(LoadBalancingClient client, byte code, byte parameterCode, object value)
		{
			Dictionary<byte, object> parameters = new Dictionary<byte, object>();
			parameters[parameterCode] = value;
			Send(client, code, parameters);
		}

		private static void Send(LoadBalancingClient client, byte code, Dictionary<byte, object> parameters)
		{
			EventData data = new EventData { Code = code, Parameters = parameters };
			client.Post(() => client.OnEvent(data));
		}

		private static void Respond(LoadBalancingClient client, byte operationCode, int returnCode, string message, Dictionary<byte, object> parameters)
		{
			OperationResponse response = new OperationResponse
			{
				OperationCode = operationCode,
				ReturnCode = (short)returnCode,
				DebugMessage = message,
				Parameters = parameters ?? new Dictionary<byte, object>()
			};
			client.Post(() => client.OnOperationResponse(response));
		}

		private static void Merge(Hashtable target, Hashtable changes)
		{
			foreach (KeyValuePair<object, object> pair in changes)
			{
				if (pair.Value == null)
				{
					target.Remove(pair.Key);
				}
				else
				{
					target[pair.Key] = Copy(pair.Value);
				}
			}
		}

		/// <summary>What goes over the wire is a copy: tables and arrays are copied, other values are immutable.</summary>
		private static object Copy(object value)
		{
			Hashtable table = value as Hashtable;
			if (table != null)
			{
				Hashtable copy = new Hashtable();
				foreach (KeyValuePair<object, object> pair in table)
				{
					copy[pair.Key] = Copy(pair.Value);
				}
				return copy;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Copy(array.GetValue(i)), i);
				}
				return copy;
			}
			return value;
		}
	}
}
