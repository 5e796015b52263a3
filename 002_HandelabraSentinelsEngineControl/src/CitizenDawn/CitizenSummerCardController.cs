/*
 * A villain card that, at the end of its owner's turn, deals 3 fire damage to the hero character
 * card with the most cards in play.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenSummerCardController : CardController
	{
		public CitizenSummerCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card c) => c.IsHero && c.IsCharacter, TargetType.MostCardsInPlay, 3, DamageType.Fire, false, false, 1, 1);
		}
	}
}
