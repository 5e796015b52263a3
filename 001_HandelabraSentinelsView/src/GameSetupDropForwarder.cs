/*
 * Forwards drops on its object to the nearest GameSetupDropHandler in its parents, warning when
 * none exists.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class GameSetupDropForwarder : MonoBehaviour
    {
        public void OnDrop(GameObject gameObject)
        {
            // base.gameObject names this component's object; the parameter is the dropped one.
            GameSetupDropHandler dropHandler = NGUITools.FindInParents<GameSetupDropHandler>(base.gameObject);
            if (dropHandler != null)
            {
                dropHandler.OnDrop(gameObject);
            }
            else
            {
                Debug.LogWarning("Could not find a GameSetupDropHandler!", this);
            }
        }
    }
}
