/*
 * Logs each custom property key and value of the current multiplayer room, doing nothing outside a
 * room.
 */
using UnityEngine;
using ExitGames.Client.Photon;

namespace Handelabra.Sentinels.View
{
	public class UIDebugButton : MonoBehaviour
	{
		public void OutputRoomProperties()
		{
			if (MultiplayerManager.IsInRoom)
			{
				var room = MultiplayerManager.Instance.Client.CurrentRoom;
				var properties = room.CustomProperties;
				foreach (var key in properties.Keys)
				{
					Debug.Log($"{key}: {properties[key]}");
				}
			}
		}
	}
}
