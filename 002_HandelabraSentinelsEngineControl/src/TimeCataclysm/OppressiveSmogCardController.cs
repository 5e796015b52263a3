/*
 * Reduces every HP gain by 2 before it resolves. At the start of this turn taker's turn, one
 * player may discard a card to destroy this card.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class OppressiveSmogCardController : CardController
    {
        public OppressiveSmogCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The criteria accept every GainHPAction, whatever the card, so a gain of 3 becomes 1.
            // Timing Before applies the cut before the HP change resolves.
            base.AddTrigger<GainHPAction>((GainHPAction g) => true, (GainHPAction g) => this.ReduceHPGain(g, 2), TriggerType.ReduceHPGain, TriggerTiming.Before, ActionDescription.Unspecified, false, true, default(bool?));
            this.AddStartOfTurnTrigger(this.TurnTaker, OnePlayerMayDiscardOneCardToDestroyThisCardResponse, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
        }
    }
}
