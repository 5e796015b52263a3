namespace Handelabra.Sentinels.Engine
{
    /// <summary>
    /// Preferences that decide what the player may use. In freemium mode an expansion deck is
    /// playable only once it is purchased.
    /// </summary>
    public static class TrackedPreferences
    {
        public static bool PlayFreemiumMode
        {
            get
            {
                return true;
            }
        }
    }
}
