// Stand-in for ExitGames.Client.Photon.LoadBalancing.RoomInfo and Room: a client's view of a room.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
	/// <summary>A room as listed in the lobby: only the properties listed for the lobby.</summary>
	public class RoomInfo
	{
		public string Name { get; private set; }
		public Hashtable CustomProperties { get; private set; }
		public bool IsOpen { get; private set; }
		public bool IsVisible { get; private set; }
		public byte MaxPlayers { get; private set; }
		public virtual int PlayerCount { get { return playerCount; } }
		public bool removedFromList;

		private int playerCount;

		internal RoomInfo(string name, Hashtable properties)
		{
			Name = name;
			CustomProperties = new Hashtable();
			IsOpen = true;
			IsVisible = true;
			CacheProperties(properties);
		}

		/// <summary>Takes in a property table: string keys are custom properties (null removes), byte keys the well-known values.</summary>
		internal void CacheProperties(Hashtable properties)
		{
			if (properties == null)
			{
				return;
			}
			foreach (KeyValuePair<object, object> pair in properties)
			{
				if (CustomProperties.SetCustomProperty(pair))
				{
					continue;
				}
				else if (pair.Key is byte)
				{
					switch ((byte)pair.Key)
					{
						case WellKnownKey.MaxPlayers: MaxPlayers = (byte)pair.Value; break;
						case WellKnownKey.IsOpen: IsOpen = (bool)pair.Value; break;
						case WellKnownKey.IsVisible: IsVisible = (bool)pair.Value; break;
						case WellKnownKey.PlayerCount: playerCount = (int)pair.Value; break;
						case WellKnownKey.Removed: removedFromList = (bool)pair.Value; break;
					}
				}
			}
		}

		public override string ToString()
		{
			return string.Format("Room: '{0}' {1},{2} {3}/{4} players. Props: {5}", Name, IsVisible ? "visible" : "hidden", IsOpen ? "open" : "closed", PlayerCount, MaxPlayers, CustomProperties);
		}
	}

	/// <summary>The room a client is in, with its players and all its properties.</summary>
	public class Room : RoomInfo
	{
		public Dictionary<int, Player> Players { get; private set; }
		public int MasterClientId { get; internal set; }
		public override int PlayerCount { get { return Players.Count; } }

		internal LoadBalancingClient Client;

		internal Room(string name, Hashtable properties, LoadBalancingClient client) : base(name, properties)
		{
			Players = new Dictionary<int, Player>();
			Client = client;
		}

		public Player GetPlayer(int id)
		{
			Player player;
			Players.TryGetValue(id, out player);
			return player;
		}

		/// <summary>Updates this view at once and sends the change to the room's other players.</summary>
		public void SetCustomProperties(Hashtable propertiesToSet)
		{
			// Sent before it is cached: a caller may pass this room's own table, whose null entries caching removes.
			PhotonCloud.SetRoomProperties(Client, propertiesToSet);
			CacheProperties(propertiesToSet);
		}
	}
}
