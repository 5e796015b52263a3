/*
 * Prepares this turn taker at game start by shuffling its deck and putting one card that matches
 * the "diversion" criteria into play.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class MissInformationTurnTakerController : TurnTakerController
    {
		public MissInformationTurnTakerController(TurnTaker turnTaker, GameController gameController) 
            : base(turnTaker, gameController)
		{
        }

        public override IEnumerator StartGame()
        {
            //"Shuffle {MissInformation}'s deck and put 1 diversion into play."
            IEnumerator coroutine = PutCardsIntoPlay_ShuffleDeck(new LinqCardCriteria(c => c.IsDiversion, "diversion"), 1);
            // The engine coroutine is either handed to Unity or run here to completion.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                // Without Unity, the setup finishes inside this call, and one null is then yielded
                // so the method still gives a step.
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
