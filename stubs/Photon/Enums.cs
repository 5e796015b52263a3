// Stand-in for the enums of ExitGames.Client.Photon.LoadBalancing (ClientState, DisconnectCause, LobbyType, MatchmakingMode, ReceiverGroup, EventCaching).
namespace ExitGames.Client.Photon.LoadBalancing
{
	public enum ClientState
	{
		Uninitialized,
		PeerCreated,
		ConnectingToMasterserver,
		ConnectedToMaster,
		JoinedLobby,
		Joining,
		Joined,
		Leaving,
		DisconnectingFromGameserver,
		Disconnecting,
		Disconnected
	}

	public enum DisconnectCause
	{
		None,
		DisconnectByServer,
		DisconnectByServerUserLimit,
		Exception,
		ExceptionOnConnect,
		InvalidAuthentication,
		InvalidRegion,
		MaxCcuReached,
		TimeoutDisconnect
	}

	public enum LobbyType
	{
		/// <summary>
		/// The only member, so it is the default; Photon's LobbyType starts with Default.
		/// </summary>
		SqlLobby
	}

	public enum MatchmakingMode
	{
		FillRoom,
		RandomMatching
	}

	public enum ReceiverGroup
	{
		Others,
		All,
		MasterClient
	}

	public enum EventCaching
	{
		DoNotCache,
		AddToRoomCache,
		RemoveFromRoomCache
	}
}
