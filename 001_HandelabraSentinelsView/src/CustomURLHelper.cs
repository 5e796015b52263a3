using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Links into the game, such as sentinels://open?screen=SetupGame&amp;villain=BaronBlade&amp;heroes=Legacy,Haka.
    /// Acting on one opens the screen it names; that screen then takes the link's parameters.
    /// </summary>
    public static class CustomURLHelper
    {
        public const string Scheme = "sentinels://";

        private static Dictionary<string, string> _pendingParameters;

        public static bool IsCustomURL(string url)
        {
            return url != null && url.StartsWith(Scheme, StringComparison.OrdinalIgnoreCase);
        }

        public static void ActOnURL(string url)
        {
            Debug.Log("Acting on custom URL: " + url);
            _pendingParameters = new Dictionary<string, string>();
            int queryStart = url.IndexOf('?');
            if (queryStart >= 0)
            {
                foreach (string pair in url.Substring(queryStart + 1).Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = pair.Split(new char[] { '=' }, 2);
                    _pendingParameters[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty;
                }
            }

            string screen;
            if (_pendingParameters.TryGetValue("screen", out screen))
            {
                MenuController.PushViewController(screen);
            }
        }

        /// <summary>
        /// The parameters of the link acted on last, if its parameter key has the given value (for
        /// example "screen" and the scene's name); otherwise null. consume forgets the link, so its
        /// parameters are taken once.
        /// </summary>
        public static Dictionary<string, string> GetParametersForAction(string key, string value, bool consume)
        {
            string pendingValue;
            if (_pendingParameters == null || !_pendingParameters.TryGetValue(key, out pendingValue) || pendingValue != value)
            {
                return null;
            }
            Dictionary<string, string> result = _pendingParameters;
            if (consume)
            {
                _pendingParameters = null;
            }
            return result;
        }
    }
}
