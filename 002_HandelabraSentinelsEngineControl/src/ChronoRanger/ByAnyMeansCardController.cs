/*
 * A bounty card that attaches itself to a non-hero target. Once attached, every hit that target
 * takes is increased by 1, whatever its source. The card destroys itself when that target leaves
 * play.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class ByAnyMeansCardController : BountyCardController
    {
        public ByAnyMeansCardController(Card card, TurnTakerController turnTakerController) 
            : base(card, turnTakerController)
        {
            // Narrows the base class's any-target rule so that hero targets cannot be chosen.
            NextToCardCriteria = (Card c) => !c.IsHero && c.IsTarget;
        }

        public override void AddTriggers()
        {
            //Increase damage dealt to the target by 1
            AddIncreaseDamageTrigger((DealDamageAction dd) => IsNextToCard(dd.Target), 1, isOngoing: false);

            AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger();
        }
    }
}
