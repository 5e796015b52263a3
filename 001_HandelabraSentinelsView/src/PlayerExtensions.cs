/*
 * Reads a networked player's custom properties as typed values, with a hex colour and an image
 * identifier stored under short keys, and splits comma-joined properties. Every accessor goes
 * through GetCustomProperty, so a missing or wrongly typed entry yields the type's default rather
 * than an exception.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon.LoadBalancing;

namespace Handelabra.Sentinels.View
{
    public static class PlayerExtensions
    {
        public static string GetHexColor(this Player player)
        {
            return player.GetCustomProperty<string>("c");
        }

        public static UnityEngine.Color? GetColor(this Player player)
        {
            string hex = player.GetHexColor();
            if (!string.IsNullOrEmpty(hex))
            {
                return HexColor.HexToRGB(hex);
            }

            return null;
        }

        public static string GetImageIdentifier(this Player player)
        {
            return player.GetCustomProperty<string>("i");
        }

        /// <summary>
        /// Returns default(T) both when the key is absent and when the stored object is of another
        /// type; for example, an int stored under "c" and read as string gives null.
        /// </summary>
        public static T GetCustomProperty<T>(this Player player, string key)
        {
            T value = default(T);
            var properties = player.CustomProperties;
            if (properties.ContainsKey(key))
            {
                object val = properties[key];
                if (val is T)
                {
                    value = (T)val;
                }
            }

            return value;
        }

        public static IEnumerable<string> GetCommaSeparatedProperty(this Player player, string key)
        {
            string comma = player.GetCustomProperty<string>(key);
            if (!string.IsNullOrEmpty(comma))
            {
                return comma.Split(',');
            }

            return new string[0];
        }
    }
}
