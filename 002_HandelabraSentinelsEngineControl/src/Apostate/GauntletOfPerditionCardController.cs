/*
 * When the character card's melee damage actually lands, this card deals that same target 1
 * infernal damage.
 */
using Handelabra.Sentinels.Engine.Controller.Apostate;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
    public class GauntletOfPerditionCardController : CardController
    {

        public GauntletOfPerditionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The follow-up has this card as its source and infernal as its type, so it never
            // meets its own condition and cannot chain.
            AddTrigger<DealDamageAction>((dd) => dd.DidDealDamage && dd.DamageSource == this.CharacterCard && dd.DamageType == DamageType.Melee, (dd) => DealDamage(this.Card, dd.Target, 1, DamageType.Infernal), TriggerType.DealDamage, TriggerTiming.After);
        }
    }
}
