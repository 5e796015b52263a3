/*
 * Wraps a Photon LoadBalancingClient over UDP for multiplayer games. It defines the short keys
 * used in property hashtables and the custom event codes, turns incoming operation responses and
 * events into typed C# events, and creates rooms with default settings. OnOperationResponse
 * reports failures through the *Failed events. When a quick-play random join finds no room, it
 * creates one from the Periodical saved by JoinRandomRoom. OnEvent reads the payload and sender
 * from each event and routes it by code to the matching listener event, which is raised only when
 * something is subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	/// <summary>
	/// A client that allows projects to talk to Sentinels multiplayer games.
	/// </summary>
	public class SentinelsClient : LoadBalancingClient
	{
		/// <summary>
		/// Signatures for the listener events below. The isVote, isFinalAnswer and isUpdate flags
		/// are derived from the event code in OnEvent rather than read from the payload.
		/// </summary>
		public delegate void PropertiesChangedHandler();
		public delegate void RemoteDecisionAnsweredHandler(RemoteDecisionAnswer answer, bool isVote, bool isFinalAnswer);
		public delegate void RemoteUndoHandler(RemoteUndo remoteUndo, bool isVote);
		public delegate void GameListChangedHandler(bool isUpdate);
		public delegate void SyncRequestHandler(string key, int playerID);
		public delegate void SyncResponseHandler(string key, int playerID, byte[] bytes, IEnumerable<RemoteDecisionAnswer> answers);
		public delegate void PlayerLeftHandler(int playerID, bool isComingBack, bool isInactive);
		public delegate void PlayerJoinedHandler(int playerID);
		public delegate void TextChatMessageHandler(TextChatMessage message);
		public delegate void HeroRequestHandler(int playerID, string heroIdentifier, string promoIdentifier);
		public delegate void OperationErrorHandler(short returnCode, string debugMessage);
	
		/// <summary>
		/// Keys for room custom properties. CreateRoom fills several of them with defaults when the
		/// caller omits them, and it exposes a subset to lobby listings.
		/// </summary>
		public const string RoomRandomSeedKey = "s";						
		public const string RoomVillainIdentifierKey = "C3";				
		public const string RoomHeroIdentifiersKey = "C1";					
		public const string RoomPromoIdentifiersKey = "C5";					
		public const string RoomEnvironmentIdentifierKey = "C4";			
		public const string RoomIsAdvancedKey = "a";						
		public const string RoomRequiredExpansionsKey = "C0";				
		public const string RoomHasGameStartedKey = "C2";					
		public const string RoomHasGameEndedKey = "go";						
		public const string RoomAutoDrawKey = "ad";							
		public const string RoomAutoGainHPOrderKey = "ag";					
		public const string RoomAutoDiscardHandKey = "adh";					
		public const string RoomOpenHandsKey = "oh";						
		public const string RoomVotingStyleKey = "vs";
		public const string RoomKickedPlayersKey = "C6";
		public const string RoomNumberOfPublicPlayersKey = "C7";
		public const string RoomPeriodicalIDKey = "C8";

		public const string PlayerIsReadyKey = "r";
		public const string PlayerHeroIdentifiersKey = "h";
		public const string PlayerUndoHashesKey = "u";
		public const string PlayerProfileColorKey = "c";
		public const string PlayerProfileImageKey = "i";
		public const string PlayerOwnedExpansionsKey = "e";
		public const string PlayerEndGameActionKey = "x";
		public const string PlayerAfkModeKey = "a";
		
		public const byte PlayerEndGameActionNewGame = 1;
		public const byte PlayerEndGameActionTryAgain = 2;

		/// <summary>
		/// Custom event codes dispatched in OnEvent. They share one switch with the built-in Photon
		/// codes handled there, so each must stay distinct from those or the switch will not
		/// compile.
		/// </summary>
		public const byte DecisionAnswerEventCode = 0;
		public const byte DecisionVoteEventCode = 1;
		public const byte UndoVoteEventCode = 2;
		public const byte UndoCommandEventCode = 3;
		public const byte SyncRequestEventCode = 4;
		public const byte SyncResponseEventCode = 5;
		public const byte TextChatMessageEventCode = 6;
		public const byte PlayerKickedEventCode = 7;
		public const byte RequestStartControllingHeroEventCode = 8;
		public const byte RequestStopControllingHeroEventCode = 9;
		public const byte RequestChangeHeroVariantEventCode = 10;
		public const byte RequestRegainControlOfHeroEventCode = 11;
		public const byte DecisionFinalAnswerEventCode = 12;
		public const byte TextChatNotificationEventCode = 13;

		public const byte TextChatSequenceChannel = 1;

		/// <summary>
		/// Keys inside the Hashtable payload of a sync response event, read in OnEvent.
		/// </summary>
		public const string SyncResponseUndoFileKey = "k";
		public const string SyncResponseBytesKey = "b";
		public const string SyncResponseDecisionAnswersKey = "d";
		
		/// <summary>
		/// Keys inside the Hashtable payload of the hero request events. The promo key is optional
		/// and is read only for start and change-variant requests.
		/// </summary>
		public const string RequestHeroIdentifierKey = "h";
		public const string RequestPromoIdentifierKey = "p";
		
		/// <summary>
		/// Used by CreateRoom when no player limit is given.
		/// </summary>
		public const byte DefaultMaxPlayers = 5;
		
		public SentinelsClient() : base(ConnectionProtocol.Udp)
		{
		}

		/// <summary>
		/// One static SQL-type lobby shared by every instance. CreateRoom registers rooms in it,
		/// and its lobby type is what lets JoinRandomRoom apply a SQL filter string.
		/// </summary>
		private static TypedLobby _defaultLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);
		
		public static TypedLobby DefaultLobby { get { return _defaultLobby; } }
		
		#region Events
		public event PropertiesChangedHandler OnPropertiesChanged;
		public event RemoteDecisionAnsweredHandler OnRemoteDecisionAnswered;
		public event RemoteUndoHandler OnRemoteUndo;
		public event GameListChangedHandler OnGameListChanged;
		public event SyncRequestHandler OnSyncRequest;
		public event SyncResponseHandler OnSyncResponse;
		public event PlayerLeftHandler OnPlayerLeft;
		public event PlayerJoinedHandler OnPlayerJoined;
		public event TextChatMessageHandler OnTextChatMessage;
		public event HeroRequestHandler OnRequestStartControllingHero;
		public event HeroRequestHandler OnRequestStopControllingHero;
		public event HeroRequestHandler OnRequestChangeHeroVariant;
		public event HeroRequestHandler OnRequestRegainControlOfHero;
		
		public event OperationErrorHandler OnJoinGameFailed;
		public event OperationErrorHandler OnCreateGameFailed;
		public event OperationErrorHandler OnJoinRandomGameFailed;
		public event OperationErrorHandler OnRaiseEventFailed;
		public event OperationErrorHandler OnSetPropertiesFailed;
		public event OperationErrorHandler OnKickedFromRoom;
		#endregion Events
		
		#region Operation response callbacks
		/// <summary>
		/// The base handler runs first. After it, failed joins, creates, raised events and property
		/// sets are logged to analytics and forwarded with their return code and debug message.
		/// </summary>
		public override void OnOperationResponse(OperationResponse operationResponse)
		{
			base.OnOperationResponse(operationResponse);
			
      		Debug.Log("OnOperationResponse: " + operationResponse);
			
			switch (operationResponse.OperationCode)
			{
			case (byte)ExitGames.Client.Photon.LoadBalancing.OperationCode.JoinGame:
				if (operationResponse.ReturnCode != (short)ExitGames.Client.Photon.LoadBalancing.ErrorCode.OK)
				{
					Analytics.LogError(string.Format("Join failed for: '{2}' Code: {0} Msg: {1}", operationResponse.ReturnCode, operationResponse.DebugMessage, CurrentRoom));
					if (OnJoinGameFailed != null)
					{
						OnJoinGameFailed(operationResponse.ReturnCode, operationResponse.DebugMessage);
					}
				}
				else
				{
					Debug.Log("Joined a game!");
				}
				break;
			case (byte)ExitGames.Client.Photon.LoadBalancing.OperationCode.CreateGame:
				if (operationResponse.ReturnCode != (short)ExitGames.Client.Photon.LoadBalancing.ErrorCode.OK)
				{
					Analytics.LogError(string.Format("Create failed for: '{2}' Code: {0} Msg: {1}", operationResponse.ReturnCode, operationResponse.DebugMessage, CurrentRoom));
					if (OnCreateGameFailed != null)
					{
						OnCreateGameFailed(operationResponse.ReturnCode, operationResponse.DebugMessage);
					}
				}
				// Only a successful response received while on the game server is logged as a
				// created game.
				if (Server == ExitGames.Client.Photon.LoadBalancing.LoadBalancingClient.ServerConnection.GameServer && operationResponse.ReturnCode == (short) ExitGames.Client.Photon.LoadBalancing.ErrorCode.OK)
				{
					Debug.Log("Created a game! " + CurrentRoom);
				}
				break;
			case (byte)ExitGames.Client.Photon.LoadBalancing.OperationCode.JoinRandomGame:
				// No room matched the random join, so a new one is created. For quick play it
				// takes the periodical's room properties and caps players at the scenario's hero
				// count; otherwise it takes CreateRoom's defaults.
				if (operationResponse.ReturnCode == (short)ExitGames.Client.Photon.LoadBalancing.ErrorCode.NoRandomMatchFound)
				{
					Hashtable customProperties = null;
					byte? maxPlayers = null;
					if (_quickPlayPeriodical != null)
					{
						customProperties = _quickPlayPeriodical.GetMultiplayerRoomProperties();
						maxPlayers = (byte)_quickPlayPeriodical.Scenario.Heroes.Count();
					}
					CreateRoom(null, customProperties, maxPlayers);
				}
				else if (operationResponse.ReturnCode != (short)ExitGames.Client.Photon.LoadBalancing.ErrorCode.OK)
				{
					Analytics.LogError(string.Format("Join random failed for: '{2}' Code: {0} Msg: {1}", operationResponse.ReturnCode, operationResponse.DebugMessage, CurrentRoom));
					if (OnJoinRandomGameFailed != null)
					{
						OnJoinRandomGameFailed(operationResponse.ReturnCode, operationResponse.DebugMessage);
					}
				}
				else
				{
					Debug.Log("Joined a random game!");
				}
				
				// Cleared after every random-join response, whatever the outcome, so a saved
				// periodical applies to one attempt only.
				_quickPlayPeriodical = null;
				break;
			case (byte) ExitGames.Client.Photon.LoadBalancing.OperationCode.RaiseEvent:
				if (operationResponse.ReturnCode != (short)ExitGames.Client.Photon.LoadBalancing.ErrorCode.OK)
				{
					Analytics.LogError("Raise event error: " + operationResponse.ReturnCode + " " + operationResponse.DebugMessage);
					if (OnRaiseEventFailed != null)
					{
						OnRaiseEventFailed(operationResponse.ReturnCode, operationResponse.DebugMessage);
					}
				}
				break;
			case (byte) ExitGames.Client.Photon.LoadBalancing.OperationCode.SetProperties:
				if (operationResponse.ReturnCode != (short)ExitGames.Client.Photon.LoadBalancing.ErrorCode.OK)
				{
					Analytics.LogError("Set properties error: " + operationResponse.ReturnCode + " " + operationResponse.DebugMessage);
					if (OnSetPropertiesFailed != null)
					{
						OnSetPropertiesFailed(operationResponse.ReturnCode, operationResponse.DebugMessage);
					}
				}
				break;
			default:
				break;
			}
		}
		#endregion Operation response callbacks
		
		#region OnEvent
		/// <summary>
		/// The payload (Data) and the sender's actor number are pulled out before the switch. Each
		/// is null when the event lacks that parameter.
		/// </summary>
		public override void OnEvent(EventData photonEvent)
		{
			base.OnEvent(photonEvent);

			object eventKey = null;
			if (photonEvent.Parameters.ContainsKey((byte)ParameterCode.Data))
			{
				eventKey = photonEvent.Parameters[(byte)ParameterCode.Data];
			}
		    
			int? playerID = null;
			if (photonEvent.Parameters.ContainsKey((byte)ParameterCode.ActorNr))
			{
				// Unboxing requires the parameter to hold a boxed int.
				playerID = (int)photonEvent.Parameters[(byte)ParameterCode.ActorNr];
			}
			
			switch (photonEvent.Code)
			{
				case (byte)ExitGames.Client.Photon.LoadBalancing.EventCode.PropertiesChanged:
					if (OnPropertiesChanged != null)
					{
						OnPropertiesChanged();
					}
				break;
				case (byte)ExitGames.Client.Photon.LoadBalancing.EventCode.GameList:
				case (byte)ExitGames.Client.Photon.LoadBalancing.EventCode.GameListUpdate:
					if (OnGameListChanged != null)
					{
						// isUpdate is true for GameListUpdate and false for a full GameList.
						OnGameListChanged(photonEvent.Code == (byte)ExitGames.Client.Photon.LoadBalancing.EventCode.GameListUpdate);
					}
				break;
				// The Join, Leave and sync cases read playerID.Value, so they rely on ActorNr
				// being present. The hero request cases check HasValue first.
				case (byte)ExitGames.Client.Photon.LoadBalancing.EventCode.Join:
					Debug.Log("A player joined: " + playerID);
					if (OnPlayerJoined != null)
					{
						OnPlayerJoined(playerID.Value);
					}
				break;
				case (byte)ExitGames.Client.Photon.LoadBalancing.EventCode.Leave:
					Debug.Log("A player left: " + playerID);
					bool isComingBack = false;
					if (photonEvent.Parameters.ContainsKey((byte)ParameterCode.IsInactive))
					{
						isComingBack = (bool)photonEvent.Parameters[(byte)ParameterCode.IsInactive];
					}
					bool isInactive = false;
					if (photonEvent.Parameters.ContainsKey((byte)ParameterCode.IsInactive))
					{
						isInactive = (bool)photonEvent.Parameters[(byte)ParameterCode.IsInactive];
					}

					Debug.Log("IsComingBack: " + isComingBack);
					Debug.Log("IsInactive: " + isInactive);
					
					// The leaving player's name is logged only if they still appear in the room's
					// player list.
					if (this.CurrentRoom.Players.ContainsKey(playerID.Value))
					{
						Debug.Log("Their name was: " + this.CurrentRoom.Players[playerID.Value].NickName);
					}
					
					// Send the event to listeners.
					if (OnPlayerLeft != null)
					{
						OnPlayerLeft(playerID.Value, isComingBack, isInactive);
					}
				break;
				// All three decision codes share one payload shape. Listeners get isVote for
				// DecisionVoteEventCode and isFinalAnswer for DecisionFinalAnswerEventCode, with
				// both false for a plain answer.
				case DecisionAnswerEventCode:
				case DecisionVoteEventCode:
				case DecisionFinalAnswerEventCode:
					Debug.Log("Decision answered event! " + photonEvent.Code);
					// Payloads that are not a Hashtable are dropped after the log line.
					if (eventKey is Hashtable)
					{
						RemoteDecisionAnswer remoteDecisionAnswer = new RemoteDecisionAnswer(eventKey as Hashtable);
						Debug.Log("Received remote decision answer: " + remoteDecisionAnswer.ToString());
						if (OnRemoteDecisionAnswered != null)
						{
							OnRemoteDecisionAnswered(remoteDecisionAnswer, photonEvent.Code == DecisionVoteEventCode, photonEvent.Code == DecisionFinalAnswerEventCode);
						}
					}
				break;
				// isVote is true for an undo vote and false for an undo command.
				case UndoVoteEventCode:
				case UndoCommandEventCode:
					if (eventKey is Hashtable)
					{
						RemoteUndo remoteUndo = new RemoteUndo(eventKey as Hashtable);
						if (OnRemoteUndo != null)
						{
							OnRemoteUndo(remoteUndo, photonEvent.Code == UndoVoteEventCode);
						}
					}
				break;
				case SyncRequestEventCode:
					Debug.Log("Sync request event!");
					// The request payload is the undo file key as a string, and listeners also
					// receive the sender's actor number.
					if (eventKey is string)
					{
						string key = eventKey as string;
						Debug.Log("Undo file key is " + key);
						if (OnSyncRequest != null)
						{
							OnSyncRequest(key, playerID.Value);
						}
					}
				break;
				case SyncResponseEventCode:
					Debug.Log("Sync response event!");
					if (eventKey is Hashtable)
					{
						Hashtable evt = eventKey as Hashtable;
						// The response carries the undo file key, raw bytes and an array of
						// decision-answer tables, stored under the SyncResponse* keys.
						string key = evt[SyncResponseUndoFileKey] as string;
						byte[] bytes = evt[SyncResponseBytesKey] as byte[];
						Hashtable[] toread = evt[SyncResponseDecisionAnswersKey] as Hashtable[];
						// Select is deferred. Count() in the log line builds the answers once, and
						// each enumeration by a listener builds new RemoteDecisionAnswer objects
						// again.
						IEnumerable<RemoteDecisionAnswer> answers = toread.Select(a => new RemoteDecisionAnswer(a));
						Debug.Log("Key is " + key + " and bytes has " + bytes.Length + " and there are " + answers.Count() + " answers");
						if (OnSyncResponse != null)
						{
							OnSyncResponse(key, playerID.Value, bytes, answers);
						}
					}
				break;
				case TextChatMessageEventCode:
					Debug.Log("Text chat message event from " + playerID);
					if (eventKey is Hashtable)
					{
						Hashtable chatParams = eventKey as Hashtable;
						TextChatMessage message = new TextChatMessage(chatParams);
						if (OnTextChatMessage != null)
						{
							OnTextChatMessage(message);
						}
					}
				break;
				case TextChatNotificationEventCode:
					Debug.Log("Text chat notification event from " + playerID);
					if (eventKey is Hashtable)
					{
						Hashtable chatParams = eventKey as Hashtable;
						// Notifications are delivered through OnTextChatMessage too, so
						// TextChatNotification must be assignable to TextChatMessage.
						TextChatNotification message = new TextChatNotification(chatParams);
						if (OnTextChatMessage != null)
						{
							OnTextChatMessage(message);
						}
					}
				break;
				case PlayerKickedEventCode:
					Debug.Log("You've been kicked!");
					// Leaves the room and clears the remembered room before listeners hear of the
					// kick. The event then carries ErrorCode.OK with a fixed message rather than a
					// server error code.
					MultiplayerManager.LeaveRoom(false);
					MultiplayerManager.ClearLastRoom();
					
					if (OnKickedFromRoom != null)
					{
						OnKickedFromRoom((short)ExitGames.Client.Photon.LoadBalancing.ErrorCode.OK, "You've been kicked from this game by the team leader.");
					}
				break;
				case RequestStartControllingHeroEventCode:
					Debug.Log("RequestStartControllingHero from " + playerID);
					// Hero requests are handled only when the payload is a Hashtable and the
					// sender is known. Start and change-variant pass an optional promo identifier,
					// while stop and regain always pass null.
					if (eventKey is Hashtable && playerID.HasValue)
					{
						Hashtable chatParams = eventKey as Hashtable;
						string heroIdentifier = chatParams[RequestHeroIdentifierKey] as string;
						string promoIdentifier = null;
						if (chatParams.ContainsKey(RequestPromoIdentifierKey))
						{
							promoIdentifier = chatParams[RequestPromoIdentifierKey] as string;
						}
						if (OnRequestStartControllingHero != null)
						{
							OnRequestStartControllingHero(playerID.Value, heroIdentifier, promoIdentifier);
						}
					}
				break;
				case RequestStopControllingHeroEventCode:
					Debug.Log("RequestStopControllingHero from " + playerID);
					if (eventKey is Hashtable && playerID.HasValue)
					{
						Hashtable chatParams = eventKey as Hashtable;
						string heroIdentifier = chatParams[RequestHeroIdentifierKey] as string;
						if (OnRequestStopControllingHero != null)
						{
							OnRequestStopControllingHero(playerID.Value, heroIdentifier, null);
						}
					}
				break;
				case RequestChangeHeroVariantEventCode:
					Debug.Log("RequestChangeHeroVariant from " + playerID);
					if (eventKey is Hashtable && playerID.HasValue)
					{
						Hashtable chatParams = eventKey as Hashtable;
						string heroIdentifier = chatParams[RequestHeroIdentifierKey] as string;
						string promoIdentifier = null;
						if (chatParams.ContainsKey(RequestPromoIdentifierKey))
						{
							promoIdentifier = chatParams[RequestPromoIdentifierKey] as string;
						}
						if (OnRequestChangeHeroVariant != null)
						{
							OnRequestChangeHeroVariant(playerID.Value, heroIdentifier, promoIdentifier);
						}
					}
				break;
				case RequestRegainControlOfHeroEventCode:
					Debug.Log("RequestRegainControlOfHero from " + playerID);
					if (eventKey is Hashtable && playerID.HasValue)
					{
						Hashtable chatParams = eventKey as Hashtable;
						string heroIdentifier = chatParams[RequestHeroIdentifierKey] as string;
						if (OnRequestRegainControlOfHero != null)
						{
							OnRequestRegainControlOfHero(playerID.Value, heroIdentifier, null);
						}
					}
				break;
			}
		}
		#endregion OnEvent
		
		#region Custom Quick Play Synchronization Methods
		/// <summary>
		/// Static, so it is shared by all client instances. JoinRandomRoom sets it, and the
		/// random-join response reads and clears it.
		/// </summary>
		private static Periodical _quickPlayPeriodical;
		
		/// <summary>
		/// Saves the periodical before sending the join, so that a NoRandomMatchFound response can
		/// create a matching room. With null, a failed match creates a room with default settings.
		/// </summary>
		public bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchmakingMode, TypedLobby lobby, string sqlLobbyFilter, Periodical periodical)
		{
			_quickPlayPeriodical = periodical;

			return OpJoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers, matchmakingMode, lobby, sqlLobbyFilter);
		}

		/// <summary>
		/// Any argument left null is filled in: a generated name, an empty property table and
		/// DefaultMaxPlayers.
		/// </summary>
		public bool CreateRoom(string name = null, Hashtable customProperties = null, byte? maxPlayers = null)
		{
			if (name == null)
			{
				// Draws names until one is absent from RoomInfoList, the room list received from
				// the lobby. The loop only ends when a free name turns up.
				do
				{
					name = RoomNameGenerator.GetRandomName();
				} while (RoomInfoList.ContainsKey(name));
			}
			
			Debug.Log(string.Format("CreateTurnbasedRoom(): {0}", name));
			
			if (customProperties == null)
			{
				customProperties = new Hashtable();
			}
			
			// Each default below is written only when its key is missing, so caller-supplied
			// values, such as a periodical's properties, always win.
			if (!customProperties.ContainsKey(RoomAutoDrawKey))
			{
				customProperties[RoomAutoDrawKey] = PlayerPrefsX.GetBool(GameConstants.AutoDrawKey, GameConstants.AutoDrawDefaultValue);
			}
			if (!customProperties.ContainsKey(RoomAutoGainHPOrderKey))
			{
				customProperties[RoomAutoGainHPOrderKey] = PlayerPrefsX.GetBool(GameConstants.AutoGainHPOrderKey, GameConstants.AutoGainHPOrderDefaultValue);
			}
			if (!customProperties.ContainsKey(RoomAutoDiscardHandKey))
			{
				customProperties[RoomAutoDiscardHandKey] = PlayerPrefsX.GetBool(GameConstants.AutoDiscardHandKey, GameConstants.AutoDiscardHandDefaultValue);
			}
			if (!customProperties.ContainsKey(RoomOpenHandsKey))
			{
				customProperties[RoomOpenHandsKey] = PlayerPrefsX.GetBool(GameConstants.OpenHandsKey, GameConstants.OpenHandsDefaultValue);
			}

			if (!customProperties.ContainsKey(RoomNumberOfPublicPlayersKey))
			{
				customProperties[RoomNumberOfPublicPlayersKey] = PlayerPrefsX.GetInt(GameConstants.NumberOfPublicPlayersKey, GameConstants.NumberOfPublicPlayersDefaultValue);
			}

			if (!customProperties.ContainsKey(RoomVotingStyleKey))
			{
				int votingStyle = PlayerPrefsX.GetInt(GameConstants.VotingStyleKey, (int)GameConstants.VotingStyleDefaultValue);
				customProperties[RoomVotingStyleKey] = votingStyle;
				
				Debug.Log("Room voting style set to: " + votingStyle);
			}
			
			if (!customProperties.ContainsKey(RoomRequiredExpansionsKey))
			{
				// Records every expansion the host has purchased and downloaded as one
				// comma-joined string.
				var identifiers = DLCHelper.AllPurchasedAndDownloadedExpansionIdentifiers;
				customProperties[RoomRequiredExpansionsKey] = identifiers.ToRecursiveString(",");
			}
			
			if (!customProperties.ContainsKey(RoomRandomSeedKey))
			{
				// ToFileTimeUtc returns a long. In the default unchecked context the int cast
				// keeps only its low 32 bits, so the seed may be negative.
				customProperties[RoomRandomSeedKey] = (int)DateTime.Now.ToFileTimeUtc();
			}
			
			if (!maxPlayers.HasValue)
			{
				maxPlayers = SentinelsClient.DefaultMaxPlayers;
			}
			
			// CustomRoomPropertiesForLobby lists the keys visible in lobby room listings and
			// usable in SQL lobby filters. PlayerTtl and EmptyRoomTtl keep an absent player's slot
			// and an empty room for 5000 ms.
			RoomOptions roomOptions = new RoomOptions()
			{
				MaxPlayers = maxPlayers.Value,
				CustomRoomPropertiesForLobby = new []{ RoomRequiredExpansionsKey, RoomHeroIdentifiersKey, RoomHasGameStartedKey, RoomVillainIdentifierKey, RoomEnvironmentIdentifierKey, RoomPromoIdentifiersKey, RoomKickedPlayersKey, RoomNumberOfPublicPlayersKey, RoomPeriodicalIDKey },
				CustomRoomProperties = customProperties,
				PlayerTtl = 5000,
				EmptyRoomTtl = 5000
			};
			// Returns whether the create operation was queued to send. Success or failure arrives
			// later in OnOperationResponse.
			return OpCreateRoom(name, roomOptions, DefaultLobby);
		}
		#endregion
	}
}
