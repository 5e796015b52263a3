namespace Handelabra.Sentinels.Engine.Model
{
    /// <summary>
    /// Builds the turn taker for a deck identifier: a HeroTurnTaker for hero decks, a plain
    /// TurnTaker for villains and environments.
    /// </summary>
    public static class TurnTakerFactory
    {
        public static TurnTaker CreateInstance(Game game, string identifier, string promoIdentifier)
        {
            DeckDefinition deckDefinition = DeckDefinitionCache.GetDeckDefinition(identifier);
            if (deckDefinition.IsHero)
            {
                return new HeroTurnTaker(game, deckDefinition, promoIdentifier);
            }
            return new TurnTaker(game, deckDefinition, promoIdentifier);
        }
    }
}
