/*
 * A component that, at the start of its owner's turn, lets the character card deal 1 lightning
 * damage to up to 3 selected targets. The minimum of 0 allows no targets to be chosen.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class GaussianCoilBlasterCardController : ComponentCardController
    {
        public GaussianCoilBlasterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            this.AddStartOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => this.SelectTargetsAndDealDamage(base.CharacterCard, 1, DamageType.Lightning, 3, false, new int?(0), false, false, false, null, null, null, null, null, false, null), TriggerType.DealDamage);
            // This is called after the start-of-turn trigger is added, so
            // ComponentCardController's own triggers are registered as well.
            base.AddTriggers();
        }
    }
}
