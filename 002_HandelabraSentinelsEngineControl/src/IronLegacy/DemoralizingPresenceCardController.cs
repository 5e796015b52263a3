/*
 * Adds two ongoing effects: damage from this deck's character card is raised by 1, and at the end
 * of this turn taker's turn hero targets deal 1 psychic damage to themselves.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class DemoralizingPresenceCardController : CardController
	{
		public DemoralizingPresenceCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}

        public override void AddTriggers()
        {
            AddIncreaseDamageTrigger(dd => dd.DamageSource == CharacterCard, 1);
            base.AddEndOfTurnTrigger(TurnTaker, 
                p => DealDamageToSelf(c => c.IsHero, 1, DamageType.Psychic), 
                TriggerType.DealDamage);
        }
	}
}
