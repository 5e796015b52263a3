/*
 * Registers one trigger that has The Wraith answer damage dealt to her character card with 2 melee
 * damage of her own. The class overrides nothing else, so that trigger is the card's whole effect.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class CombatStanceCardController : CardController
    {
        public CombatStanceCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            //After {TheWraith} is dealt damage, she deals 2 melee damage in return.
            AddCounterDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == base.CharacterCard, base.CharacterCard, 1, 2, DamageType.Melee);
        }
    }
}
