/*
 * At the end of its own turn, this card deals melee damage chosen by highest HP among targets that
 * are not environment cards, with H - 1 passed in so the effect scales with H.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheFinalWasteland
{
	public class RatBeastCardController : CardController
	{
		public RatBeastCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override void AddTriggers()
        {
            // The filter only keeps environment cards out of the candidate targets, so hero and
            // villain targets can both be hit.
            AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => DealDamageToHighestHP(Card, 2, (Card c) => !c.IsEnvironment, H - 1, DamageType.Melee, false, false, null, 1), TriggerType.DealDamage);
        }
    }
}
