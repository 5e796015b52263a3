/*
 * At the end of this card's turn taker's turn, forces the selection and destruction of one hero
 * Ongoing or Equipment card.
 */
namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	using Handelabra.Sentinels.Engine.Model;

	public class ThiefCardController : CardController
    {
        public ThiefCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // The choice is made through the base class's HeroTurnTakerController. Only hero cards
            // that are Ongoing or Equipment satisfy the criteria.
            base.AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => base.SelectAndDestroyCard(
                    base.HeroTurnTakerController,
                    new LinqCardCriteria((Card c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment", true)
                ), TriggerType.DestroyCard);
        }
    }
}
