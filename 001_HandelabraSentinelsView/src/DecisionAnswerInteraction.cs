namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// How the player gave an answer.
    /// </summary>
    public enum DecisionAnswerInteraction
    {
        Clicked,
        SingleClick,
        DoubleClick,
        DragDropped,
    }
}
