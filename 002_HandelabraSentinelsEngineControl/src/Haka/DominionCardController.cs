/*
 * Lets Haka draw a card each time an environment card is destroyed. AddTriggers registers a
 * trigger that fires after a destroy action. The trigger's response posts a message and then
 * draws, using one of two coroutine modes.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class DominionCardController : CardController
    {
        public DominionCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The trigger uses TriggerTiming.After and also requires WasCardDestroyed. An attempt
            // that leaves the environment card in place draws nothing.
            AddTrigger((DestroyCardAction destroyCard) => destroyCard.CardToDestroy.Card.IsEnvironment && destroyCard.WasCardDestroyed, DrawCardResponse, TriggerType.DrawCard, TriggerTiming.After);
        }

        private IEnumerator DrawCardResponse(DestroyCardAction destroyCard)
        {
            IEnumerator messageE = GameController.SendMessageAction("Dominion allows Haka to draw a card.", Priority.Medium, GetCardSource(), null, false);
            IEnumerator drawCardE = DrawCard(null, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(messageE);
                yield return GameController.StartCoroutine(drawCardE);
            }
            else
            {
                // Both coroutines are created first but still run in sequence, so the message
                // always appears before the draw resolves.
                GameController.ExhaustCoroutine(messageE);
                GameController.ExhaustCoroutine(drawCardE);
                yield return null;
            }
        }
    }
}
