namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// How a decision is shown: on the board itself (Natural) or in one of the dialogs.
    /// </summary>
    public enum DecisionPresentationStyle
    {
        Natural,
        Window,
        List,
        YesNoDialog,
        DamageTypeDialog,
    }
}
