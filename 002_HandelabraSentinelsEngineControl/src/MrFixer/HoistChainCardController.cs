/*
 * A tool that reduces damage dealt by a target by 1 until the start of its owner's next turn, once
 * the character card has damaged it.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class HoistChainCardController : ToolCardController
    {
        public HoistChainCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            this.AddTrigger(delegate (DealDamageAction dd)
            {
                // DidDealDamage keeps fully prevented hits from adding the reduction; the response
                // is registered for after the damage resolves.
                return dd.DamageSource == base.CharacterCard && dd.DidDealDamage;
            }, (DealDamageAction dd) => base.ReduceDamageDealtByThatTargetBy1UntilTheStartOfYourNextTurnResponse(dd), TriggerType.AddStatusEffect, TriggerTiming.After, ActionDescription.Unspecified, false, true, null);
        }
    }
}
