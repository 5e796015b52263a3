/*
 * Adds an end-of-turn trigger on its owner's turn in which this card deals 2 cold damage to hero
 * targets picked by lowest HP.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class OldLadyInTheStreetCardController : CardController
	{
		public OldLadyInTheStreetCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override void AddTriggers()
        {
            // The last two arguments are 1 and H - 2; with H of 4 that gives 1 and 2.
            AddDealDamageAtEndOfTurnTrigger(
                TurnTaker,
                this.Card,
                (Card c) => c.IsHero,
                TargetType.LowestHP,
                2,
                DamageType.Cold,
                false,
                false,
                1,
                H - 2);
        }
    }
}
