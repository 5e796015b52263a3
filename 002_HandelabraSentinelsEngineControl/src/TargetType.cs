/*
 * Ways of picking targets: all, highest or lowest HP, most cards in play, or selection.
 */
namespace Handelabra.Sentinels.Engine.Controller
{
    public enum TargetType
    {
        All,
        HighestHP,
        LowestHP,
        MostCardsInPlay,
        SelectTarget
    }
}
