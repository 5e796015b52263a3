namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// One paragraph of a card's body text.
    /// </summary>
    public class UIAbilityCardBodyItem : UICardBodyItem
    {
    }
}
