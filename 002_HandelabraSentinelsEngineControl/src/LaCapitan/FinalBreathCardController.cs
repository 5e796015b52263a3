/*
 * Makes this card deal 3 toxic damage to the lowest-HP hero target at the end of its owner's turn.
 * Any damage this card deals to a target at 10 HP or less is raised by 1.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class FinalBreathCardController : CardController
    {
        public FinalBreathCardController(Card card, TurnTakerController controller) : base(card, controller) { }

        public override void AddTriggers()
        {
            // The check uses the target's HP when the increase is evaluated. An 8-HP hero takes 4
            // from the end-of-turn hit, while a 12-HP hero takes 3.
            AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == Card && dd.Target.HitPoints <= 10, 1);
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card c) => c.IsHero, TargetType.LowestHP, 3, DamageType.Toxic);
        }
    }
}
