/*
 * Puts a delayed sweep in play. At the start of the environment's turn it destroys every in-play
 * card that is neither a character nor a relic, then destroys itself. Playing the card does
 * nothing by itself; all the work happens in the start-of-turn response.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class EndOfDaysCardController : CardController
	{
		public EndOfDaysCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

        public override void AddTriggers()
        {
            /* At the start of the environment turn, destroy all non-character cards except relics, then destroy this card. */
            TurnTakerController envTTC = GameController.FindEnvironmentTurnTakerController();
            AddStartOfTurnTrigger(envTTC.TurnTaker, DestroyAllTheThingsResponse, TriggerType.DestroyCard);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DestroyAllTheThingsResponse(PhaseChangeAction phaseChange)
        {
            // The card != Card test keeps this card out of the sweep so that it is destroyed as a
            // separate later step. Relics and character cards also survive.
            IEnumerator destroyE = DestroyCards(DecisionMaker, card => card.IsInPlay && card != Card && !card.IsCharacter && !card.IsRelic);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroyE);
            }
            else
            {
                GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }

            // Destroying itself after the sweep means the card acts on a single environment turn.
            destroyE = DestroyCard(Card);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroyE);
            }
            else
            {
                GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
        }
	}
}
