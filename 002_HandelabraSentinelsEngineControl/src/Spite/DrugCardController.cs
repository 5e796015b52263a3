/*
 * Base for Spite's drug cards: each one reports only itself as indestructible, so it protects its
 * own card and no other.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public abstract class DrugCardController : CardController
    {
        public DrugCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override bool IsCardIndestructible(Card card)
        {
            return card == Card;
        }
    }
}
