namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// None shows nothing to the revealing TurnTaker.
    /// </summary>
    public enum RevealedCardDisplay
    {
        None,
        /// <summary>
        /// The name of the card revealed will be shown in a message that the revealing TurnTaker will see
        /// </summary>
        Message,
        /// <summary>
        /// All of the cards in the list that matched the criteria will be displayed to the revealing TurnTaker
        /// </summary>
        ShowMatchingCards,
        /// <summary>
        /// All of the cards revealed will be displayed to the revealing TurnTaker
        /// </summary>
        ShowRevealedCards,
    }
}
