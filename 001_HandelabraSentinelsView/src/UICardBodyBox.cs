namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// A boxed body item with a heading, a tinted background and a nemesis icon, used for hero
    /// powers, incapacitated options and the villain's setup and game play texts.
    /// </summary>
    public class UICardBodyBox : UICardBodyItem
    {
        public UILabel HeaderLabel;
        public UISprite BackgroundSprite;
        public UISprite NemesisIconSprite;
    }
}
