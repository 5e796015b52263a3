/*
 * A style card that, after the character card damages a target still in play, adds a status effect
 * making damage irreducible for that target until the start phase of this card owner's turn.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class RivetingCraneCardController : StyleCardController
    {
        public RivetingCraneCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {}

        public override void AddTriggers()
        { 
            // The IsInPlay check skips targets the hit removed from play, so no effect is attached
            // to a card that has left.
            this.AddTrigger((DealDamageAction dd) => dd.DamageSource == this.CharacterCard && dd.DidDealDamage && dd.Target.IsInPlay, (DealDamageAction dd) => this.AddMakeDamageIrreducibleStatusEffect(dd.Target, this.TurnTaker, Phase.Start), TriggerType.MakeDamageIrreducible, TriggerTiming.After);
        }
    }
}
