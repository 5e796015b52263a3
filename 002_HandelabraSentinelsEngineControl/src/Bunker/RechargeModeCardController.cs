/*
 * A mode card that blocks the hero from playing cards and using powers, reduces damage dealt to
 * the character card by 1, and hands the base class Phase.DrawCard as PhaseToIncrease.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class RechargeModeCardController : ModeCardController
    {
        public RechargeModeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            PhaseToIncrease = Phase.DrawCard;
        }

        public override void AddTriggers()
        {
            // Keeps the base mode card's triggers alongside the restrictions added below.
            base.AddTriggers();
            CannotPlayCards(this.HeroTurnTakerController);
            CannotUsePowers(this.HeroTurnTakerController);
            AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard, 1);
        }

    }
}
