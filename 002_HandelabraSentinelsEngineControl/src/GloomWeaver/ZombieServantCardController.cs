using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
    public class ZombieServantCardController : CardController
    {

        public ZombieServantCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// !IsVillain admits hero and environment targets alike. Damage is H - 2, so 4 heroes give
        /// 2 Melee.
        /// </summary>
        public override void AddTriggers()
        {

            //At the end of this card's turn, this card deals the non-villain target with the highest HP {H - 2} Melee damage.
            this.AddDealDamageAtEndOfTurnTrigger(this.TurnTaker, Card, (Card c) => !c.IsVillain, TargetType.HighestHP,
                 H - 2, DamageType.Melee);

        }
    }
}
