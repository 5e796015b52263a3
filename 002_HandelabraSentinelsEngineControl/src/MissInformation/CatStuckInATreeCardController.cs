/*
 * Adds an end-of-turn trigger on its owner's turn in which this card deals 3 melee damage to hero
 * targets picked by highest HP.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class CatStuckInATreeCardController : CardController
	{
		public CatStuckInATreeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override void AddTriggers()
        {
            // The last two arguments are 1 and H - 2; with H of 5 that gives 1 and 3, and with H
            // of 3 both are 1.
            AddDealDamageAtEndOfTurnTrigger(
                TurnTaker,
                this.Card,
                (Card c) => c.IsHero,
                TargetType.HighestHP,
                3,
                DamageType.Melee,
                false,
                false,
                1,
                H - 2);
        }
    }
}
