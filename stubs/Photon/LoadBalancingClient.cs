// Stand-in for ExitGames.Client.Photon.LoadBalancing.LoadBalancingClient (and its LoadBalancingPeer).
// Talks to the in-process cloud (PhotonCloud): operations take effect there at once, and everything
// the client hears back (state changes, operation responses, events) is queued and delivered by Service().
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
	public class LoadBalancingPeer
	{
		/// <summary>
		/// Does nothing here, while Photon's peer closes its connection on the client side and ends
		/// its thread.
		/// </summary>
		public void StopThread()
		{
		}
	}

	public class LoadBalancingClient
	{
		public enum ServerConnection
		{
			MasterServer,
			GameServer
		}

		/// <summary>
		/// Connect reads none of these three, so clients with a different AppId or AppVersion still
		/// meet in the one cloud, whereas Photon keeps them apart.
		/// </summary>
		public string AppId;
		public string AppVersion;
		public string MasterServerAddress;
		public bool AutoJoinLobby = true;
		public Action<ClientState> OnStateChangeAction;
		public LoadBalancingPeer loadBalancingPeer = new LoadBalancingPeer();

		public Player LocalPlayer { get; private set; }
		public Room CurrentRoom { get; set; }
		public Dictionary<string, RoomInfo> RoomInfoList { get; private set; }
		public ServerConnection Server { get; private set; }
		public DisconnectCause DisconnectedCause { get; protected set; }

		private ClientState state = ClientState.Uninitialized;
		private readonly Queue<Action> incoming = new Queue<Action>();

		// Where this client is in the cloud (set by PhotonCloud).
		internal PhotonCloud.Actor CloudActor;
		internal PhotonCloud.CloudRoom CloudRoom;
		internal string LobbyName;

		/// <summary>
		/// The protocol is ignored, and no socket or connection is opened.
		/// </summary>
		public LoadBalancingClient(ConnectionProtocol protocol)
		{
			LocalPlayer = new Player(-1, true, this);
			RoomInfoList = new Dictionary<string, RoomInfo>();
		}

		internal ClientState State
		{
			set
			{
				if (state != value)
				{
					state = value;
					if (OnStateChangeAction != null)
					{
						OnStateChangeAction(value);
					}
				}
			}
		}

		public string NickName
		{
			get { return LocalPlayer.NickName; }
			set { LocalPlayer.NickName = value; }
		}

		public bool IsConnected
		{
			get { return state != ClientState.Uninitialized && state != ClientState.PeerCreated && state != ClientState.Disconnected; }
		}

		public bool IsConnectedAndReady
		{
			get { return state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby || state == ClientState.Joined; }
		}

		public int PlayersOnMasterCount
		{
			get { return PhotonCloud.PlayersOnMasterCount; }
		}

		public int PlayersInRoomsCount
		{
			get { return PhotonCloud.PlayersInRoomsCount; }
		}

		/// <summary>Empties the in-process cloud, so a test's rooms and clients do not reach the next test.</summary>
		public static void ResetCloudForTest()
		{
			PhotonCloud.Reset();
		}

		public bool Connect()
		{
			DisconnectedCause = DisconnectCause.None;
			return PhotonCloud.Connect(this);
		}

		/// <summary>
		/// The region is ignored: this connects to the single in-process cloud, where Photon would
		/// reach that region's master server.
		/// </summary>
		public bool ConnectToRegionMaster(string region)
		{
			return Connect();
		}

		public void Disconnect()
		{
			PhotonCloud.Disconnect(this);
		}

		public bool OpJoinLobby(TypedLobby lobby)
		{
			return PhotonCloud.JoinLobby(this, lobby);
		}

		public bool OpCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby lobby)
		{
			if (!PhotonCloud.CanEnterRoom(this))
			{
				return false;
			}
			CurrentRoom = new Room(roomName, PhotonCloud.RoomProperties(roomOptions, false), this);
			return PhotonCloud.CreateRoom(this, roomName, roomOptions, lobby);
		}

		public bool OpJoinRoom(string roomName)
		{
			if (!PhotonCloud.CanEnterRoom(this))
			{
				return false;
			}
			CurrentRoom = new Room(roomName, null, this);
			return PhotonCloud.JoinRoom(this, roomName);
		}

		public bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchmakingMode, TypedLobby lobby, string sqlLobbyFilter)
		{
			return PhotonCloud.JoinRandomRoom(this, expectedCustomRoomProperties, expectedMaxPlayers, matchmakingMode, lobby, sqlLobbyFilter);
		}

		public bool OpLeaveRoom(bool willComeBack)
		{
			return PhotonCloud.LeaveRoom(this, willComeBack);
		}

		/// <summary>
		/// sendReliable is ignored, since nothing sent here is ever lost.
		/// </summary>
		public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
		{
			return PhotonCloud.RaiseEvent(this, eventCode, customEventContent, raiseEventOptions);
		}

		/// <summary>Delivers what arrived for this client since the last call (call it every frame).</summary>
		public void Service()
		{
			// Time to live for players and rooms is checked here and when someone leaves a room,
			// not on a server clock of its own as in Photon.
			PhotonCloud.Tick();
			int count = incoming.Count;
			while (count-- > 0 && incoming.Count > 0)
			{
				incoming.Dequeue()();
			}
		}

		internal void Post(Action message)
		{
			incoming.Enqueue(message);
		}

		internal void PostState(ClientState newState)
		{
			Post(() => State = newState);
		}

		internal void LeftGameServer()
		{
			CurrentRoom = null;
			LocalPlayer.ID = -1;
			LocalPlayer.RoomReference = null;
			Server = ServerConnection.MasterServer;
		}

		public virtual void OnOperationResponse(OperationResponse operationResponse)
		{
			switch (operationResponse.OperationCode)
			{
				case OperationCode.JoinLobby:
					if (operationResponse.ReturnCode == ErrorCode.OK)
					{
						State = ClientState.JoinedLobby;
					}
					break;
				case OperationCode.CreateGame:
				case OperationCode.JoinGame:
				case OperationCode.JoinRandomGame:
					if (operationResponse.ReturnCode == ErrorCode.OK)
					{
						EnteredRoom(operationResponse.Parameters);
					}
					break;
			}
		}

		private void EnteredRoom(Dictionary<byte, object> parameters)
		{
			string name = (string)parameters[ParameterCode.RoomName];
			if (CurrentRoom == null || CurrentRoom.Name != name)
			{
				CurrentRoom = new Room(name, null, this);
			}
			CurrentRoom.CacheProperties((Hashtable)parameters[ParameterCode.GameProperties]);
			CurrentRoom.MasterClientId = (int)parameters[ParameterCode.MasterClientId];
			LocalPlayer.ID = (int)parameters[ParameterCode.ActorNr];
			CurrentRoom.Players.Clear();
			foreach (KeyValuePair<object, object> pair in (Hashtable)parameters[ParameterCode.PlayerProperties])
			{
				int actorNr = (int)pair.Key;
				AddPlayer(actorNr, (Hashtable)pair.Value);
			}
			Server = ServerConnection.GameServer;
			State = ClientState.Joined;
		}

		private Player AddPlayer(int actorNr, Hashtable properties)
		{
			Player player = actorNr == LocalPlayer.ID ? LocalPlayer : CurrentRoom.GetPlayer(actorNr) ?? new Player(actorNr, false, this);
			if (player != LocalPlayer)
			{
				// The local player's own properties are already current here.
				player.CacheProperties(properties);
			}
			player.RoomReference = CurrentRoom;
			CurrentRoom.Players[actorNr] = player;
			return player;
		}

		public virtual void OnEvent(EventData photonEvent)
		{
			Dictionary<byte, object> parameters = photonEvent.Parameters;
			object actorNr;
			parameters.TryGetValue(ParameterCode.ActorNr, out actorNr);
			switch (photonEvent.Code)
			{
				case EventCode.GameList:
					RoomInfoList.Clear();
					UpdateRoomList((Hashtable)parameters[ParameterCode.GameList]);
					break;
				case EventCode.GameListUpdate:
					UpdateRoomList((Hashtable)parameters[ParameterCode.GameList]);
					break;
				case EventCode.Join:
					if (CurrentRoom != null)
					{
						AddPlayer((int)actorNr, (Hashtable)parameters[ParameterCode.PlayerProperties]);
					}
					break;
				case EventCode.Leave:
					if (CurrentRoom != null)
					{
						Player player = CurrentRoom.GetPlayer((int)actorNr);
						if (player != null && (bool)parameters[ParameterCode.IsInactive])
						{
							player.IsInactive = true;
						}
						else
						{
							CurrentRoom.Players.Remove((int)actorNr);
						}
						CurrentRoom.MasterClientId = (int)parameters[ParameterCode.MasterClientId];
					}
					break;
				case EventCode.PropertiesChanged:
					if (CurrentRoom != null)
					{
						Hashtable properties = (Hashtable)parameters[ParameterCode.Properties];
						object target;
						if (parameters.TryGetValue(ParameterCode.TargetActorNr, out target))
						{
							Player player = CurrentRoom.GetPlayer((int)target);
							if (player != null)
							{
								player.CacheProperties(properties);
							}
						}
						else
						{
							CurrentRoom.CacheProperties(properties);
						}
					}
					break;
			}
		}

		private void UpdateRoomList(Hashtable rooms)
		{
			foreach (KeyValuePair<object, object> pair in rooms)
			{
				string name = (string)pair.Key;
				RoomInfo info = new RoomInfo(name, (Hashtable)pair.Value);
				if (info.removedFromList)
				{
					RoomInfoList.Remove(name);
				}
				else
				{
					RoomInfoList[name] = info;
				}
			}
		}
	}
}
