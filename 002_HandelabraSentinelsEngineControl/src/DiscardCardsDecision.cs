using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A hero chooses a card to discard from their hand among those that meet the criteria.
    /// </summary>
    public class DiscardCardsDecision : SelectCardDecision
    {
        public DiscardCardsDecision(GameController gameController, HeroTurnTakerController hero, LinqCardCriteria cardCriteria, bool allowAutoDecide, CardSource cardSource)
            : base(gameController, hero, SelectionType.DiscardCard, hero.HeroTurnTaker.Hand.Cards.Where(cardCriteria.Criteria), false, allowAutoDecide, cardSource: cardSource)
        {
            this.CardCriteria = cardCriteria;
        }

        public LinqCardCriteria CardCriteria { get; private set; }
    }
}
