/*
 * Boosts damage from environment targets while this card is in play. At the start of its own turn
 * the card destroys itself once enough environment cards are in play.
 */
using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
    public class CastIntoTheUnderworldCardController : CardController
    {
        public CastIntoTheUnderworldCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            this.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsEnvironment, "environment", true, false));
        }

        public override void AddTriggers()
        {
            //Environment targets deal +1 damage
            this.AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource.IsEnvironment && dealDamage.DamageSource.IsTarget, 1);

            //At the start of your turn, if there are at least H environment cards in play, destroy this card
            this.AddTrigger<PhaseChangeAction>(
                (PhaseChangeAction p) => p.ToPhase.IsStart && p.ToPhase.TurnTaker == this.TurnTaker && this.FindCardsWhere(card => card.IsInPlay && card.IsEnvironment).Count() >= H,
                this.DestroyThisCardResponse,
                TriggerType.DestroyCard,
                TriggerTiming.After);
        }
    }
}
