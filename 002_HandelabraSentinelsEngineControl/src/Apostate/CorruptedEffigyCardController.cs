/*
 * At the end of its owner's turn, a single trigger runs PutIntoPlayResponse, which plays the card
 * identified by RUNES_OF_MALEDICTION from that owner's deck or trash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
	public class CorruptedEffigyCardController : CardController
	{
        /// <summary>
        /// Card identifier searched for in the owner's deck and trash each time the trigger fires.
        /// </summary>
        private string RUNES_OF_MALEDICTION = "RunesOfMalediction";

		public CorruptedEffigyCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}


		public override void AddTriggers()
		{
            //At the end of this card's owner's turn, play Runes of Malediction from either its deck or its trash.
            base.AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(PutIntoPlayResponse), TriggerType.PlayCard);
		}

        private IEnumerator PutIntoPlayResponse(PhaseChangeAction phaseChange)
        {
            IEnumerator putIntoPlay = PlayCardFromLocations(new Location[]{TurnTaker.Deck, TurnTaker.Trash}, RUNES_OF_MALEDICTION, true);
            // Under Unity the play coroutine is yielded through the game controller; otherwise it
            // is handed to ExhaustCoroutine.
            if (UseUnityCoroutines) yield return this.GameController.StartCoroutine(putIntoPlay);
            else this.GameController.ExhaustCoroutine(putIntoPlay);
            yield break;
        }

	}
}
