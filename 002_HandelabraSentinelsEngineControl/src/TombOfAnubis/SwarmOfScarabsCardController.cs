/*
 * Makes the card take 1 less damage per hit and blocks card draws through CannotDrawCards.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
	public class SwarmOfScarabsCardController : CardController
    {
        public SwarmOfScarabsCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == Card, 1);
            // The predicate ignores its argument and returns true, so no turn taker is exempt from
            // the draw block.
            CannotDrawCards((TurnTakerController hero) => true);
        }
    }
}
