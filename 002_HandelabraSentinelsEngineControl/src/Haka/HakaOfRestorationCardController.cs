/*
 * Uses the same base helper to draw two cards and discard one or more. It then restores HP to
 * Haka's character card equal to the first value the helper stored. When nothing is stored, it
 * sends a message and writes a debug log line instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class HakaOfRestorationCardController : HakaOfBaseCardController
    {
        public HakaOfRestorationCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // The base helper fills this list, and only the first element is used.
            List<int> discardedCards = new List<int>();
            {
                IEnumerator drawDiscardE = DrawTwoCardsAndDiscardOneOrMoreCards(discardedCards);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(drawDiscardE);
                }
                else
                {
                    GameController.ExhaustCoroutine(drawDiscardE);
                    yield return null;
                }
            }
            if (discardedCards.Count() > 0)
            {
                // If the first stored value is 3, Haka regains 3 HP. Any other entries do not add
                // to this.
                IEnumerator gainHP = GainHP(CharacterCard, discardedCards.First());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(gainHP);
                }
                else
                {
                    GameController.ExhaustCoroutine(gainHP);
                    yield return null;
                }
            }
            else
            {
                IEnumerator message = GameController.SendMessageAction("Haka does not regain any HP from Haka of Restoration.", Priority.Medium, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                // The debug log copies the message text so the empty case can be traced.
                Log.Debug(LogName.MegaComputer, "Haka does not regain any HP from Haka of Restoration.");
            }
        }
    }
}
