namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// The gesture a tutorial hint arrow asks for; named by "interactionHint" in the tutorial data.
    /// </summary>
    public enum TutorialInteractionHint
    {
        None,
        SingleClick,
        DoubleClick,
        DragUp,
        Trash,
        Meanwhile,
    }
}
