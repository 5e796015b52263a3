/*
 * Looks up per-texture cutout settings by exact name in an inspector-filled array and returns null
 * when nothing matches; the flip-offset getter only unwraps the found entry.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class CutoutConfiguration : MonoBehaviour
    {
        public CutoutConfigEntry[] ConfigEntries;

        public float? FlipXOffsetForTextureName(string textureName)
        {
            CutoutConfigEntry? entry = EntryForTextureName(textureName);
            if (entry != null)
            {
                return entry.Value.FlipXOffset;
            }

            return null;
        }

        public CutoutConfigEntry? EntryForTextureName(string textureName)
        {
            // A linear scan returns the first match, so entries with a duplicate name are never
            // used.
            foreach (var entry in ConfigEntries)
            {
                if (entry.TextureName == textureName)
                {
                    return entry;
                }
            }

            return null;
        }
    }
}
