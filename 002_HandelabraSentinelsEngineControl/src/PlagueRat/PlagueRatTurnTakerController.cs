/*
 * Sets up the Plague Rat deck at game start by putting the card with identifier PlagueLocus into
 * play without a message, with the character card's controller as its source. The coroutine is
 * either handed to Unity's scheduler or run to completion in place, depending on
 * UseUnityCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.TheChairman;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
	public class PlagueRatTurnTakerController : TurnTakerController
	{
		public PlagueRatTurnTakerController(TurnTaker turnTaker, GameController gameController)
            : base (turnTaker, gameController)
		{
		}

        public override IEnumerator StartGame()
        {
            Card plagueLocus = base.TurnTaker.GetCardByIdentifier("PlagueLocus");
            IEnumerator coroutine = base.GameController.PlayCard(this, plagueLocus, isPutIntoPlay: true, null, showMessage: false, new CardSource(CharacterCardController));
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                // Outside Unity the coroutine runs to its end here, and the single yield return
                // null keeps this method a valid iterator.
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

	}
}
