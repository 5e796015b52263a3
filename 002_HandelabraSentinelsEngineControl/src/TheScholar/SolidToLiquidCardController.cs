/*
 * Keeps the ElementalCardController triggers through base.AddTriggers. It then adds a trigger that
 * runs before any GainHPAction whose gainer is this hero's character card and raises that gain by
 * 1, so regaining 2 HP becomes 3.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class SolidToLiquidCardController : ElementalCardController
	{
		public SolidToLiquidCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override void AddTriggers()
        {
            base.AddTriggers();
            AddTrigger<GainHPAction>(
                action => action.HpGainer == CharacterCard, 
                g => IncreaseHPGain(g, 1),
                TriggerType.IncreaseHPGain, 
                TriggerTiming.Before);
        }
    }
}
