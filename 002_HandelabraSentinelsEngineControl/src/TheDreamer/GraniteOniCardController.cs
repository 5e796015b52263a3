/*
 * Reduces damage to this card, not the character card, by 1. At the end of this turn taker's turn,
 * this card deals 2 melee damage to the non-villain target with the lowest HP.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
	public class GraniteOniCardController : CardController
	{
		public GraniteOniCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			this.AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == this.Card, 1);
			this.AddDealDamageAtEndOfTurnTrigger(this.TurnTaker, this.Card, (Card c) => !c.IsVillain, TargetType.LowestHP, 2, DamageType.Melee);
		}
	}
}
