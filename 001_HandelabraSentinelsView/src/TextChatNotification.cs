namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// A chat line the game writes about a player (for example that they stepped in for a hero),
    /// rather than one the player typed.
    /// </summary>
    public class TextChatNotification : TextChatMessage
    {
        public TextChatNotification(string text, int playerID) : base(text, playerID)
        {
        }

        public TextChatNotification(ExitGames.Client.Photon.Hashtable hash) : base(hash)
        {
        }
    }
}
