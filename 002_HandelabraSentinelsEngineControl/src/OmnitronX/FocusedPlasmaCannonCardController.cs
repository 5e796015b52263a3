/*
 * At the start of its owner's turn, this component has the character card deal 2 fire damage to a
 * selected target. It then adds the base class's component triggers.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
	public class FocusedPlasmaCannonCardController : ComponentCardController
	{
        public FocusedPlasmaCannonCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            
        }
        public override void AddTriggers()
        {
            // A new damage coroutine is created from the lambda each time the trigger fires.
            AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => SelectTargetAndDealDamage(CharacterCard, 2, DamageType.Fire, true, true), TriggerType.DealDamage);
            base.AddTriggers();
        }
    }
}
