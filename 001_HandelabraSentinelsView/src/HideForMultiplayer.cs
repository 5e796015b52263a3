/*
 * Deactivates the object on Awake when MultiplayerManager reports being in a room.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class HideForMultiplayer : MonoBehaviour
	{
		void Awake()
		{
			if (MultiplayerManager.IsInRoom)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
