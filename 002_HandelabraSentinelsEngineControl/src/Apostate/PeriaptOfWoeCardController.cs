/*
 * Boosts damage dealt by the character card by 1 and cuts damage taken by this card by 2.
 */
using Handelabra.Sentinels.Engine.Controller.Apostate;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
    public class PeriaptOfWoeCardController : CardController
    {

        public PeriaptOfWoeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource == this.CharacterCard, 1);
            // Example: a 3-point hit on this card arrives as 1.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == this.Card, 2);
        }
    }
}
