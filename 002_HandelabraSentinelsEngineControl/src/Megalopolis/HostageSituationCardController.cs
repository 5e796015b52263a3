using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Megalopolis
{
    public class HostageSituationCardController : CardController
    {
        public HostageSituationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Both conditions must hold: the player is a non-null hero and the card is a hero
            // card. A play with no player is never blocked here.
            base.CannotPlayCards((TurnTakerController turnTaker) => turnTaker != null && turnTaker.IsHero, (Card c) => c.IsHero);
            // Each player may discard a card to destroy this card, which lifts the play
            // restriction.
            this.AddStartOfTurnTrigger(this.TurnTaker, this.EachPlayerMayDiscardOneCardToDestroyThisCardResponse, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
        }

        public override IEnumerator Play()
        {
            // "At the start of the environment turn, each player may discard 1 card to destroy Hostage Situation. While Hostage Situation is in play, hero cards cannot be played."

            yield return null;
        }
    }
}
