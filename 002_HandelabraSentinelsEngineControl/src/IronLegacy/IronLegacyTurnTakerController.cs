/*
 * Sets up this turn taker at game start by asking PutCardsIntoPlay_ShuffleDeck to put H cards
 * matching the "ongoing" criteria into play.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
    public class IronLegacyTurnTakerController : TurnTakerController
    {
        public IronLegacyTurnTakerController(TurnTaker turnTaker, GameController gameController)
            : base(turnTaker, gameController)
        {
        }

        public override IEnumerator StartGame()
        {
            IEnumerator coroutine = base.PutCardsIntoPlay_ShuffleDeck(new LinqCardCriteria((Card c) => c.IsOngoing, "ongoing"), this.H);
            // Under Unity the setup coroutine is started on the engine and awaited. Otherwise it
            // is passed to ExhaustCoroutine, and a single null is yielded so the caller still gets
            // one step.
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}
