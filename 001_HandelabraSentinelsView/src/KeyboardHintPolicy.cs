namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// How many keyboard hints are shown; a binding shows its hint when the policy is at least the
    /// binding's own level.
    /// </summary>
    public enum KeyboardHintPolicy
    {
        None = 0,
        Some = 1,
        All = 2,
    }
}
