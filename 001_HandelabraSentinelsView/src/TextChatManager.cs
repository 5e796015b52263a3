using ExitGames.Client.Photon.LoadBalancing;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Sends chat lines and notifications to the room on the chat's own sequence channel. The
    /// client raises OnTextChatMessage for the ones that arrive.
    /// </summary>
    public class TextChatManager
    {
        /// <summary>
        /// Goes to the other players; the sender shows the returned message itself.
        /// </summary>
        public TextChatMessage SendTextChatMessage(string text)
        {
            var message = new TextChatMessage(text, MultiplayerManager.LocalPlayerID);
            Send(RemoteGameEvents.OnTextChatMessage, message, ReceiverGroup.Others);
            return message;
        }

        public void SendControlHeroNotification(Player player, string heroIdentifier)
        {
            string text = string.Format("{0} is now playing {1}.", MultiplayerManager.GetPlayerDisplayName(player.NickName), DeckDefinitionCache.GetDeckDefinition(heroIdentifier).Name);
            Send(RemoteGameEvents.OnTextChatNotification, new TextChatNotification(text, player.ID), ReceiverGroup.Others);
        }

        /// <summary>
        /// Tells everyone, the local player included, that the local player is away.
        /// </summary>
        public void SendAFKNotification()
        {
            string text = string.Format("{0} is away from the keyboard.", MultiplayerManager.GetPlayerDisplayName(MultiplayerManager.LocalPlayer.NickName));
            Send(RemoteGameEvents.OnTextChatNotification, new TextChatNotification(text, MultiplayerManager.LocalPlayerID), ReceiverGroup.All);
        }

        private bool Send(RemoteGameEvents eventCode, TextChatMessage message, ReceiverGroup receivers)
        {
            RaiseEventOptions options = new RaiseEventOptions();
            options.Receivers = receivers;
            options.SequenceChannel = SentinelsClient.TextChatSequenceChannel;
            return MultiplayerManager.Instance.Client.OpRaiseEvent((byte)eventCode, message.ToHashtable(), true, options);
        }
    }
}
