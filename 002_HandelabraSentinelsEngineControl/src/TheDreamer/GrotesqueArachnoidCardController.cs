/*
 * At the end of this turn taker's turn, this card deals 2 toxic damage to non-villain targets
 * picked by highest HP. The last two arguments are 1 and H - 1, so when H is 4 the last is 3.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
	public class GrotesqueArachnoidCardController : CardController
	{
		public GrotesqueArachnoidCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			this.AddDealDamageAtEndOfTurnTrigger(this.TurnTaker, this.Card, (Card c) => !c.IsVillain, TargetType.HighestHP, 2, DamageType.Toxic, false, false, 1, this.H - 1);
		}
	}
}
