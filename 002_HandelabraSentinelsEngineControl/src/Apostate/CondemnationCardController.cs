/*
 * At the end of its owner's turn, the villain character deals 3 melee damage to the highest-HP
 * hero, and damage to this card is reduced by 1.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
    public class CondemnationCardController : CardController
    {
        public CondemnationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)

        {
        }

        public override void AddTriggers()
        {
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, CharacterCard, (Card card) => card.IsHero,
                TargetType.HighestHP, 3, DamageType.Melee);
            // Only hits on this card itself are reduced, so 3 damage to it becomes 2.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == Card, 1);
        }
    }
}
