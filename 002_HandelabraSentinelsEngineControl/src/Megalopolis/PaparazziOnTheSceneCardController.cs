/*
 * Keeps heroes from using powers while this card is in play, and at the start of its owner's turn
 * offers each player a discard that destroys it. Play adds nothing beyond what the triggers
 * already do.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Megalopolis
{
    public class PaparazziOnTheSceneCardController : CardController
    {
        public PaparazziOnTheSceneCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The predicate returns true for every turn taker controller passed to it, so none is
            // exempt.
            base.CannotUsePowers((TurnTakerController hero) => true);
            this.AddStartOfTurnTrigger(TurnTaker, this.EachPlayerMayDiscardOneCardToDestroyThisCardResponse, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}
