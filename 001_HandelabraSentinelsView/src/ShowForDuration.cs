/*
 * Show is a coroutine that waits while waitingTime, set to the given seconds, counts down by frame
 * time in Update. A click zeroes it, so the wait ends on the next frame.
 */
using UnityEngine;
using System.Collections;

namespace Handelabra.Sentinels.View
{
    public class ShowForDuration : MonoBehaviour
    {
        [System.NonSerialized]
        private float waitingTime = 0;

        void Update()
        {
            if( waitingTime > 0 )
            {
                waitingTime -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Show(0) or a negative duration finishes without waiting a frame.
        /// </summary>
        public IEnumerator Show( float seconds )
        {
            waitingTime = seconds;
            while( waitingTime > 0 )
            {
                yield return null;
            }
        }

        public void OnClick()
        {
            waitingTime = 0;
        }
    }
}
