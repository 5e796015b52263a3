using System;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Builds a turn taker's controller and the controllers of all its cards, by the naming
    /// convention of the deck folders: "&lt;DeckId&gt;TurnTakerController" and
    /// "&lt;CardIdentifier&gt;CardController" in namespace Handelabra.Sentinels.Engine.Controller.&lt;DeckId&gt;.
    /// A deck with no turn taker controller of its own gets HeroTurnTakerController (heroes) or
    /// TurnTakerController; a card with no controller gets HeroCharacterCardController or
    /// VillainCharacterCardController (character cards) or DummyCardController.
    /// </summary>
    public static class TurnTakerControllerFactory
    {
        public static TurnTakerController CreateInstance(TurnTaker turnTaker, GameController gameController)
        {
            Type type = FindType(turnTaker.Identifier, turnTaker.Identifier + "TurnTakerController");
            if (type == null)
            {
                type = turnTaker.IsHero ? typeof(HeroTurnTakerController) : typeof(TurnTakerController);
            }
            TurnTakerController turnTakerController = (TurnTakerController)Activator.CreateInstance(type, new object[] { turnTaker, gameController });

            foreach (Card card in turnTaker.GetAllCards(false))
            {
                turnTakerController.AddCardController(CreateCardController(card, turnTakerController));
            }
            return turnTakerController;
        }

        public static CardController CreateCardController(Card card, TurnTakerController turnTakerController)
        {
            Type type = FindType(card.Owner.Identifier, card.Identifier + "CardController");
            if (type == null || type.IsAbstract)
            {
                if (card.IsCharacter && card.IsHero)
                {
                    type = typeof(HeroCharacterCardController);
                }
                else if (card.IsCharacter && card.IsVillain)
                {
                    type = typeof(VillainCharacterCardController);
                }
                else
                {
                    type = typeof(DummyCardController);
                }
            }
            return (CardController)Activator.CreateInstance(type, new object[] { card, turnTakerController });
        }

        private static Type FindType(string deckIdentifier, string className)
        {
            string typeName = string.Format("Handelabra.Sentinels.Engine.Controller.{0}.{1}", deckIdentifier, className);
            return typeof(TurnTakerControllerFactory).Assembly.GetType(typeName);
        }
    }
}
