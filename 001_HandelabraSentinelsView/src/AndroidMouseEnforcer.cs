using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// For Android devices used with a mouse: whether the button that turns the mouse cursor on
    /// or off is offered. The splash screen offers it whenever it waits for the player.
    /// </summary>
    public class AndroidMouseEnforcer : MonoBehaviour
    {
        public bool ShowToggleButton;
    }
}
