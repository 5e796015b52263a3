/*
 * Keeps the inherited discard-or-destroy upkeep and adds a trigger: after the character card gains
 * HP, it deals that much energy damage to a target it selects.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class MortalFormToEnergyCardController : ElementalCardController
	{
		public MortalFormToEnergyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override void AddTriggers()
        {
            base.AddTriggers();
            // The trigger uses the amount actually gained, and a heal that restores nothing does
            // not trigger, so no zero-damage selection is made.
            AddTrigger((GainHPAction g) => g.AmountActuallyGained > 0 && g.HpGainer == CharacterCard,
                       (GainHPAction g) => SelectTargetAndDealDamage(CharacterCard, g.AmountActuallyGained, DamageType.Energy, false, false), TriggerType.DealDamage, TriggerTiming.After);
        }
    }
}
