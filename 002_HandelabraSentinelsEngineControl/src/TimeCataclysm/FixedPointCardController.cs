/*
 * Reports every card except itself as indestructible and destroys itself at the start of this turn
 * taker's turn. Once it is destroyed, DestroyAnyCardsThatShouldBeDestroyed runs.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
	public class FixedPointCardController : CardController
	{
		public FixedPointCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override bool IsCardIndestructible(Card card)
		{
			return card != this.Card;
		}

		public override void AddTriggers()
		{
			this.AddStartOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => DestroyCard(this.Card), TriggerType.DestroyCard);
			// Cards that IsCardIndestructible kept from being destroyed are checked again only
			// after this card is gone.
			this.AddAfterDestroyedAction(this.DestroyAnyCardsThatShouldBeDestroyed);
		}
	}
}
