/*
 * At the end of its turn taker's turn, this card deals H infernal damage to the highest-HP
 * non-villain target. When it is destroyed, DecisionMaker destroys one hero ongoing card.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
	public class IllusoryDemonCardController : CardController
	{
		public IllusoryDemonCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}

        public override void AddTriggers()
        {
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, c => !c.IsVillain, TargetType.HighestHP, H, DamageType.Infernal);
            // The action runs after this card has been destroyed, so it still happens even though
            // the card has left play.
            AddAfterDestroyedAction(() => SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria(c => c.IsHero && c.IsOngoing, "hero ongoing", true, false)));
        }
    }
}
