/*
 * A power entry in a card body, adding a header label.
 */
namespace Handelabra.Sentinels.View
{
    public class UIPowerCardBodyItem : UICardBodyItem
    {
        public UILabel HeaderLabel;
    }
}
