/*
 * A component that, at the start of its owner's turn, lets the decision maker pick up to 3 hero
 * targets (minimum 0) to each regain 1 HP.
 */
namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class InnervationRayCardController : ComponentCardController
    {
        public InnervationRayCardController(Model.Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => SelectAndGainHP(DecisionMaker, 1, false, (Model.Card c) => c.IsHero, 3, 0, false), TriggerType.GainHP);
            // This keeps the shared ComponentCardController triggers alongside the one above.
            base.AddTriggers();
        }
    }
}
