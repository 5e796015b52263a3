using System;
using System.Linq;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// A link the game was started with (the system passes it as a command-line argument) is acted
    /// on once, the first time the main menu is ready for it.
    /// </summary>
    public static class PluginListener
    {
        private static bool _hasActedOnLaunchURL;

        public static void ActOnURLIfNecessary()
        {
            if (_hasActedOnLaunchURL)
            {
                return;
            }
            _hasActedOnLaunchURL = true;

            string url = Environment.GetCommandLineArgs().FirstOrDefault(CustomURLHelper.IsCustomURL);
            if (url != null)
            {
                CustomURLHelper.ActOnURL(url);
            }
        }
    }
}
