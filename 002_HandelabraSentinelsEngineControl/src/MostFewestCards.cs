/*
 * Choice between the most and the fewest cards in play.
 */
namespace Handelabra.Sentinels.Engine.Controller
{
    public enum MostFewestCards
    {
        MostCardsInPlay,
        FewestCardsInPlay,
    }
}
