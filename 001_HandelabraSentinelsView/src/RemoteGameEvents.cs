/*
 * Gives names to the custom Photon event codes. Each member equals its SentinelsClient constant,
 * so it can be cast to byte for OpRaiseEvent and compared back when an event arrives.
 */
namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// The codes of the game's own Photon events; each is the event code SentinelsClient.OnEvent
    /// handles for it.
    /// </summary>
    public enum RemoteGameEvents : byte
    {
        /// <summary>
        /// The underlying type is byte, so each constant must fit in 0 to 255. Two members set to
        /// the same constant would be aliases that can't be told apart when received.
        /// </summary>
        OnDecisionAnswer = SentinelsClient.DecisionAnswerEventCode,
        OnVoteDecisionAnswer = SentinelsClient.DecisionVoteEventCode,
        OnVoteUndo = SentinelsClient.UndoVoteEventCode,
        OnUndo = SentinelsClient.UndoCommandEventCode,
        OnSyncRequest = SentinelsClient.SyncRequestEventCode,
        OnSyncResponse = SentinelsClient.SyncResponseEventCode,
        OnTextChatMessage = SentinelsClient.TextChatMessageEventCode,
        OnPlayerKicked = SentinelsClient.PlayerKickedEventCode,
        OnRequestStartControllingHero = SentinelsClient.RequestStartControllingHeroEventCode,
        OnRequestStopControllingHero = SentinelsClient.RequestStopControllingHeroEventCode,
        OnRequestChangeHeroVariant = SentinelsClient.RequestChangeHeroVariantEventCode,
        OnRequestRegainControlOfHero = SentinelsClient.RequestRegainControlOfHeroEventCode,
        OnFinalDecisionAnswer = SentinelsClient.DecisionFinalAnswerEventCode,
        /// <summary>
        /// TextChatNotification sends the same hashtable keys as TextChatMessage. This code, as
        /// against OnTextChatMessage, is the only thing on the wire that marks a line as a
        /// notification.
        /// </summary>
        OnTextChatNotification = SentinelsClient.TextChatNotificationEventCode,
    }
}
