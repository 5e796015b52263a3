using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheFinalWasteland
{
    public class NewJerseyDevilCardController : CardController
    {
        public NewJerseyDevilCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // At the end of the villain turn, New Jersey Devil deals the non-environment target with the second lowest HP {H-1} fire damage.
            base.AddEndOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => this.DealDamageToLowestHP(base.Card, 2, (Card c) => !c.IsEnvironment, base.H - 1, DamageType.Fire, false, false,null, 1), TriggerType.DealDamage);
        }
    }
}
