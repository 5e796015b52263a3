using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Android's hardware keys as Unity reports them: Back arrives as Escape, and Menu as Menu.
    /// </summary>
    public static class AndroidHelper
    {
        public static bool IsBackButtonPressed()
        {
            return Input.GetKeyDown(KeyCode.Escape);
        }

        public static bool IsMenuButtonPressed()
        {
            return Input.GetKeyDown(KeyCode.Menu);
        }
    }
}
