using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;


namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    public class NegativeEnergyFieldCardController : DistortionCardController
    {
        public NegativeEnergyFieldCardController(Card card, TurnTakerController turnTakerController) : base (card, turnTakerController) { }

        /// <summary>
        /// The card's own play and cards merely put into play don't trigger this. It fires after
        /// the play resolves, dealing 1 each to the H highest-HP targets.
        /// </summary>
        public override void AddTriggers()
        {
            //Whenever another card is played, this card deals the {H} targets with the highest HP 1 {InfernalDamage}.
            AddTrigger<PlayCardAction>((PlayCardAction p) => p.CardToPlay != base.Card && !p.IsPutIntoPlay, (PlayCardAction p) => DealDamageToHighestHP(this.Card, 1, (Card c) => true, 1, DamageType.Infernal, false, false, null, H), TriggerType.DealDamage, TriggerTiming.After);
        }
    }
}
