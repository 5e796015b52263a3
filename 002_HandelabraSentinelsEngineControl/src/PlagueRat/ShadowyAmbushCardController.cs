using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
    public class ShadowyAmbushCardController : CardController
    {
        public ShadowyAmbushCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Fires after damage resolves, only when this villain's character card dealt it, the
        /// amount is at least 5 and damage actually landed; a 4-damage hit never triggers.
        /// </summary>
        public override void AddTriggers()
        {
            // Whenever Plague Rat deals 5 or more damage, play the top card of the villain deck
            base.AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.DamageSource == this.CharacterCard && dd.Amount >= 5 && dd.DidDealDamage, (DealDamageAction dd) => this.PlayTheTopCardOfTheVillainDeckWithMessageResponse(dd), TriggerType.PlayCard, TriggerTiming.After);
        }
    }
}
