/*
 * Gives one card two turn-based triggers tied to its owning turn taker. At the start of that turn
 * the trash is shuffled back into the deck. At the end, the top villain card is played.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
	public class LaParadojaMagnificaCardController : CardController
	{
		public LaParadojaMagnificaCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) 
		{
		}

		public override void AddTriggers()
		{
			// Fires only on this card's turn taker's end of turn.
			base.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.PlayTheTopCardOfTheVillainDeckWithMessageResponse(p), TriggerType.PlayCard);
			
			// Refills the deck at the start of the same turn.
			base.AddStartOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.ShuffleTrashIntoDeck(this.TurnTaker), TriggerType.ShuffleTrashIntoDeck);
		}
	}
}
