namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// What a tutorial popup shows beside its text.
    /// </summary>
    public static class TutorialImage
    {
        public enum Image
        {
            Text,
        }
    }
}
