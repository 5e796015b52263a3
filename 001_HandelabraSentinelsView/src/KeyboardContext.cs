namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// The part of a screen that keyboard navigation and key bindings currently act in.
    /// </summary>
    public enum KeyboardContext
    {
        MainMenu,
        OptionsPanel,
        GameSetup,
        GameSetupSelectionArea,
        FullCard,
        DeckBrowserMenu,
        DecisionList,
    }
}
