using System;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Settings for one character cutout texture, found by the texture's name.
    /// </summary>
    [Serializable]
    public struct CutoutConfigEntry
    {
        public string TextureName;
        public float FlipXOffset;
        public bool FadeOutAfterDisplay;
    }
}
