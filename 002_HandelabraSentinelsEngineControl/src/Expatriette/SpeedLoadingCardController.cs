/*
 * Adds two start-of-turn triggers for its owner. One searches for an ammo card, and the other lets
 * the hero select an ammo card from hand and play it.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class SpeedLoadingCardController : CardController
    {
        public SpeedLoadingCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // The display text counts the ammo cards in both the trash and the hand.
            SpecialStringMaker.ShowNumberOfCardsAtLocations(() => new[] { TurnTaker.Trash, HeroTurnTaker.Hand }, new LinqCardCriteria(c => c.IsAmmo, "ammo", true));
        }

        public override void AddTriggers()
        {
            // Both triggers are bound to this card's own turn taker, so they fire only at the
            // start of its owner's turn.
            AddStartOfTurnTrigger(TurnTaker, p => SearchForCards(HeroTurnTakerController, false, 
                true, 1, 1, new LinqCardCriteria(c => c.IsAmmo, "ammo", true), false, true, false, true), TriggerType.MoveCard);

            AddStartOfTurnTrigger(TurnTaker, p => SelectAndPlayCardFromHand(HeroTurnTakerController, 
                true, null, c => c.IsAmmo, false, "ammo cards"), TriggerType.PlayCard);
        }
    }
}
