/*
 * Card controller that does nothing when played but, at the end of its owner's turn, tries to put
 * a Citizen card from the owner's trash back into play. The response first sends a message saying
 * what will happen and only then calls ReviveCardFromTrash, skipping that call when the trash
 * holds no Citizen.
 */
using System;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
    public class ReturnWithTheDawnCardController : CardController
    {
        public ReturnWithTheDawnCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // Registered for this card's own TurnTaker, so the response fires at the end of that
            // turn taker's turns and not on other turns.
            base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(BringCitizenBackResponse), TriggerType.PlayCard, null);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator BringCitizenBackResponse(PhaseChangeAction phaseChange)
        {
            var tryPlaying = true;

            var output = this.Card.Title + " plays a Citizen card from the Trash.";

            // Checked up front so the message sent below can say there is nothing to play, and so
            // the revive step is skipped.
            if (!TurnTaker.Trash.Cards.Any(c => c.IsCitizen))
            {
                tryPlaying = false;
                output = "There are no citizen cards in Citizen Dawn's trash for her to play.";
            }

            IEnumerator messageRoutine = GameController.SendMessageAction(output, Priority.Medium, GetCardSource());

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(messageRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(messageRoutine);
                yield return null;
            }

            if (tryPlaying)
            {
                IEnumerator playRoutine = ReviveCardFromTrash(c => c.IsCitizen);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(playRoutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(playRoutine);
                    yield return null;
                }
            }
        }
    }
}
