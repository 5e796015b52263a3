namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Input buttons; each name is the name of a button in Unity's input settings.
    /// </summary>
    public enum InputCode
    {
        None,
        Confirm,
        NextTab,
        PreviousTab,
        Up,
        Down,
        Left,
        Right,
        Item1,
        Item2,
        Item3,
        Item4,
        Item5,
        Item6,
        Item7,
        Item8,
        Item9,
        Item10,
        Item11,
        Item12,
        ItemDefault,
        ToggleKeyboardHintPolicyOverride,
    }
}
