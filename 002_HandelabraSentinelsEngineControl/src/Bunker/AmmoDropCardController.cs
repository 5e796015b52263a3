/*
 * Card controller that draws a card, after a message, each time a destroy action on a villain card
 * actually destroys it. Play does nothing, so all behavior comes from the triggers registered in
 * AddTriggers.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class AmmoDropCardController : CardController
    {
        public AmmoDropCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Runs after the destroy action resolves. Villain destroy actions with
            // WasCardDestroyed false are skipped.
            AddTrigger((DestroyCardAction destroyCard) => destroyCard.CardToDestroy.Card.IsVillain && destroyCard.WasCardDestroyed, DrawCardResponse, TriggerType.DrawCard, TriggerTiming.After);
            // Runs before a cancel whose source is a mode card and which targets a decision or
            // draw started by this card, and hands it to CancelResponse.
            AddTrigger((CancelAction c) => c.CardSource.Card.IsMode && c.ActionToCancel.CardSource.Card == Card && (c.ActionToCancel is MakeDecisionAction || c.ActionToCancel is DrawCardAction), CancelResponse, TriggerType.CancelAction, TriggerTiming.Before);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DrawCardResponse(DestroyCardAction destroyCard)
        {
            IEnumerator drawCard = DrawCard((HeroTurnTaker)null, true);
            IEnumerator message = GameController.SendMessageAction("Ammo Drop allows Bunker to draw a card.", Priority.Medium, GetCardSource());
            // Both coroutines exist before either runs. The message runs first, then the draw.
            // With UseUnityCoroutines each step is yielded to the engine; otherwise each runs to
            // completion synchronously and one null is yielded.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(message);
                yield return GameController.StartCoroutine(drawCard);
            }
            else
            {
                GameController.ExhaustCoroutine(message);
                GameController.ExhaustCoroutine(drawCard);
                yield return null;
            }
        }
    }
}
