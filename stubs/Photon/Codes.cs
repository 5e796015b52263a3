// Stand-in for the code tables of ExitGames.Client.Photon.LoadBalancing (ErrorCode, EventCode, OperationCode, ParameterCode).
namespace ExitGames.Client.Photon.LoadBalancing
{
	public static class ErrorCode
	{
		public const int OK = 0;
		public const int GameIdAlreadyExists = 0x7FFF - 1;
		public const int GameFull = 0x7FFF - 2;
		public const int GameClosed = 0x7FFF - 3;
		public const int NoRandomMatchFound = 0x7FFF - 7;
		public const int GameDoesNotExist = 0x7FFF - 9;
	}

	public static class EventCode
	{
		public const byte GameList = 230;
		public const byte GameListUpdate = 229;
		public const byte PropertiesChanged = 253;
		public const byte Join = 255;
		public const byte Leave = 254;
	}

	public static class OperationCode
	{
		public const byte JoinLobby = 229;
		public const byte JoinGame = 226;
		public const byte CreateGame = 227;
		public const byte JoinRandomGame = 225;
		public const byte RaiseEvent = 253;
		public const byte SetProperties = 252;
	}

	public static class ParameterCode
	{
		public const byte ActorNr = 254;
		public const byte TargetActorNr = 253;
		public const byte ActorList = 252;
		public const byte Properties = 251;
		public const byte PlayerProperties = 249;
		public const byte GameProperties = 248;
		public const byte Data = 245;
		public const byte IsInactive = 233;
		public const byte GameList = 222;
		public const byte MasterClientId = 203;
		public const byte RoomName = 255;
	}

	/// <summary>Byte keys for the well-known room and player values carried in property tables.</summary>
	internal static class WellKnownKey
	{
		public const byte MaxPlayers = 255;
		public const byte IsVisible = 254;
		public const byte IsOpen = 253;
		public const byte PlayerCount = 252;
		public const byte Removed = 251;
		/// <summary>
		/// PlayerName and PlayerIsInactive reuse 255 and 254, the room keys MaxPlayers and
		/// IsVisible; Photon keeps player keys apart in ActorProperties.
		/// </summary>
		public const byte PlayerName = 255;
		public const byte PlayerIsInactive = 254;
	}
}
