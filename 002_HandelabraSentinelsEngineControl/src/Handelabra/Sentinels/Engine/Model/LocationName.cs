/*
 * Location names, running from Deck, Hand and PlayArea through to OutOfGame.
 */
namespace Handelabra.Sentinels.Engine.Model
{
    public enum LocationName
    {
        Deck,
        Hand,
        PlayArea,
        Trash,
        NextToCard,
        UnderCard,
        Revealed,
        OutOfGame,
    }
}
