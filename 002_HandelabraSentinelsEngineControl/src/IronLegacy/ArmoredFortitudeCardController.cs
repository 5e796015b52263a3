/*
 * Protects the owning turn taker's character card, not this card: damage dealt to that character
 * card is reduced by 1, and at the start of this turn taker's turn it gains H HP.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
    public class ArmoredFortitudeCardController : CardController
    {
        public ArmoredFortitudeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            this.AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == this.CharacterCard, 1);
            this.AddStartOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => GainHP(this.CharacterCard, this.H), TriggerType.GainHP);
        }
    }
}
