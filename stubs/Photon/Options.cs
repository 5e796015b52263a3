// Stand-in for ExitGames.Client.Photon.LoadBalancing's TypedLobby, RoomOptions and RaiseEventOptions.
namespace ExitGames.Client.Photon.LoadBalancing
{
	public class TypedLobby
	{
		public string Name;
		public LobbyType Type;

		public TypedLobby(string name, LobbyType type)
		{
			Name = name;
			Type = type;
		}

		public override string ToString()
		{
			return string.Format("lobby '{0}'[{1}]", Name, Type);
		}
	}

	public class RoomOptions
	{
		public byte MaxPlayers;
		public bool IsVisible = true;
		public bool IsOpen = true;
		public Hashtable CustomRoomProperties;
		public string[] CustomRoomPropertiesForLobby;
		/// <summary>Milliseconds a player who left or dropped stays in the room as inactive (-1: forever).</summary>
		public int PlayerTtl;
		/// <summary>Milliseconds a room with no active player is kept.</summary>
		public int EmptyRoomTtl;
	}

	public class RaiseEventOptions
	{
		public ReceiverGroup Receivers = ReceiverGroup.Others;
		public EventCaching CachingOption = EventCaching.DoNotCache;
		/// <summary>When set, only these actors get the event (Receivers is then ignored).</summary>
		public int[] TargetActors;
		public byte SequenceChannel;
	}
}
