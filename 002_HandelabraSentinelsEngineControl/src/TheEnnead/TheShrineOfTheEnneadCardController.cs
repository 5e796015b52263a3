/*
 * Guards the shrine and the cards under it. Before it moves, or before any card under it moves
 * anywhere but the villain play area, the move is cancelled, and neither the shrine nor those
 * cards can be destroyed. The only way out is into play, as the instructions card's advanced
 * trigger does.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class TheShrineOfTheEnneadCardController : CardController
    {
        public TheShrineOfTheEnneadCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // The count of cards under the shrine is always shown.
            this.SpecialStringMaker.ShowNumberOfCardsUnderCard(Card, () => true);
        }

        public override void AddTriggers()
        {
            this.AddTrigger<MoveCardAction>((MoveCardAction m) => m.CardToMove == base.Card || (m.Origin == base.Card.UnderLocation && !(m.Destination == TurnTaker.PlayArea)), (MoveCardAction m) => CancelAction(m, true), TriggerType.CancelAction, TriggerTiming.Before);
        }

        public override bool IsCardIndestructible(Card card)
        {
            if(card == Card || card.Location == Card.UnderLocation)
            {
                return true;
            }
            return false;
        }
	}
}
