/*
 * At the end of its turn taker's turn, each hero card gains 1 HP. At the start of that turn
 * taker's turn, the card tries to destroy itself, and only if the destruction does not happen is
 * the top card of its deck played. The two outcomes never both occur in one turn.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheFinalWasteland
{
    public class ConsBunkerCardController : CardController
    {
        public ConsBunkerCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // At the end of the villain turn, each hero character gains 1 HP.
            base.AddEndOfTurnTrigger(base.TurnTaker, (PhaseChangeAction pc) =>
                base.GainHP(DecisionMaker, (Card c) => c.IsHero, 1), TriggerType.GainHP);

            // At the start of the villain turn, destroy Cons Bunker. If it is not destroyed this way, play the top card of the villain deck.
            AddStartOfTurnTrigger(TurnTaker, DestroyOrPlayResponse, new TriggerType[] { TriggerType.DestroyCard, TriggerType.PlayCard });
        }

        private IEnumerator DestroyOrPlayResponse(PhaseChangeAction phase)
        {
            List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
            // The destroy result is captured in storedResults so the next step can tell whether
            // the card actually left play.
            IEnumerator coroutine = DestroyCard(Card, true, storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // Reached only when the self-destruction did not happen. The card then stays in play
            // and plays the top card of its own turn taker's deck instead.
            if (!DidDestroyCard(storedResults))
            {
                coroutine = base.PlayTopCardOfDeck(base.TurnTakerController, false, 1, false, null, null, null, false, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }
    }
}
