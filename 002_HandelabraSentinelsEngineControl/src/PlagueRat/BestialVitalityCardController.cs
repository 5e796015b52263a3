/*
 * Card effect on the villain character card: damage dealt to it is reduced by 1, and at the end of
 * its own turn it regains 3 HP. Both effects are registered as triggers in AddTriggers.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
    public class BestialVitalityCardController : CardController
    {
        public BestialVitalityCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            //Reduce damage
            base.AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == this.CharacterCard, 1);
            //At end of turn gain 3 hp
            base.AddEndOfTurnTrigger(this.TurnTaker, p => this.GainHP(this.CharacterCard, 3), TriggerType.GainHP);
        }
    }
}
