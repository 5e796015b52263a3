// Stand-in for ExitGames.Client.Photon.LoadBalancing.Player: a client's view of one actor in a room.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
	public class Player
	{
		public int ID { get; internal set; }
		public bool IsLocal { get; private set; }
		public bool IsInactive { get; internal set; }
		public Hashtable CustomProperties { get; private set; }

		internal LoadBalancingClient Client;
		internal Room RoomReference;
		private string nickName;

		internal Player(int id, bool isLocal, LoadBalancingClient client)
		{
			ID = id;
			IsLocal = isLocal;
			Client = client;
			CustomProperties = new Hashtable();
		}

		public string NickName
		{
			get { return nickName; }
			set
			{
				if (nickName == value)
				{
					return;
				}
				nickName = value;
				if (IsLocal)
				{
					Hashtable name = new Hashtable();
					name[WellKnownKey.PlayerName] = value;
					PhotonCloud.SetPlayerProperties(Client, this, name);
				}
			}
		}

		public bool IsMasterClient
		{
			get { return RoomReference != null && RoomReference.MasterClientId == ID; }
		}

		/// <summary>Updates this view at once and, in a room, sends the change to the other players.</summary>
		public void SetCustomProperties(Hashtable propertiesToSet)
		{
			CacheProperties(propertiesToSet);
			PhotonCloud.SetPlayerProperties(Client, this, propertiesToSet);
		}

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
				else if (pair.Key is byte && (byte)pair.Key == WellKnownKey.PlayerName)
				{
					nickName = (string)pair.Value;
				}
				else if (pair.Key is byte && (byte)pair.Key == WellKnownKey.PlayerIsInactive)
				{
					IsInactive = (bool)pair.Value;
				}
			}
		}

		public override string ToString()
		{
			return string.Format("#{0:00} '{1}'{2} {3}", ID, NickName, IsInactive ? " (inactive)" : string.Empty, CustomProperties);
		}
	}
}
