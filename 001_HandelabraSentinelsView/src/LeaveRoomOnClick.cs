/*
 * Leaves the current multiplayer room when the attached object is clicked.
 */
using UnityEngine;
using Handelabra.Sentinels.View;

namespace Handelabra.Sentinels.View
{
    public class LeaveRoomOnClick : MonoBehaviour
    {
        public bool WillReturnLater;
        
        /// <summary>
        /// Does nothing when not in a room.
        /// </summary>
        void OnClick()
        {
            if (MultiplayerManager.IsInRoom)
            {
                MultiplayerManager.LeaveRoom(WillReturnLater);
            }
        }
    }
}
