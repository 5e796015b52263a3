namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// A chat line from a player, sent over Photon as a hashtable.
    /// </summary>
    public class TextChatMessage : BaseRemoteRequest
    {
        private const string TextKey = "t";

        public TextChatMessage(string text, int playerID) : base(playerID)
        {
            Text = text;
        }

        public TextChatMessage(ExitGames.Client.Photon.Hashtable hash) : base(hash)
        {
            Text = hash[TextKey] as string;
        }

        public string Text { get; private set; }

        public override ExitGames.Client.Photon.Hashtable ToHashtable()
        {
            var hash = base.ToHashtable();
            hash[TextKey] = Text;
            return hash;
        }
    }
}
