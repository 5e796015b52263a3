/*
 * Card controller that shows players how many burst cards are in its turn taker's trash, and has a
 * private helper that counts them.
 */
using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
    public class DamageBasedOnBurstInTrashCardController : CardController
    {
        public DamageBasedOnBurstInTrashCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // The criteria pick cards with IsBurst set. The always-true lambda keeps the special
            // string shown at all times.
            SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Trash, new LinqCardCriteria((Card c) => c.IsBurst, "burst", true), () => true);
        }

        /// <summary>
        /// Counts trash cards whose IsBurst is true, giving 0 for an empty trash.
        /// </summary>
        private int GetNumberOfBurstCardsInTachyonsTrash()
        {
            return TurnTaker.Trash.Cards.Where(delegate (Card card)
            {
                return card.IsBurst;
            }).Count();
        }
    }
}
