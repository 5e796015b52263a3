/*
 * When the card is played, each hero player who is neither incapacitated nor out of the game
 * chooses between discarding their whole hand and destroying all of their own non-character cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class AnotherRealitysDebtCardController : CardController
    {
        public AnotherRealitysDebtCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            Func<HeroTurnTakerController, IEnumerable<Function>> getOptions;

            // Builds the two options for one hero controller, so each lambda captures that
            // player's httc. The destroy option matches only cards owned by that player's turn
            // taker and skips character cards.
            getOptions = httc => (IEnumerable<Function>)new Function[]
            {
                new Function(httc, "Discard all your cards.", SelectionType.DiscardHand, () => this.DiscardHand(httc, false, null), null, null),
                new Function(httc, "Destroy all your cards.", SelectionType.DestroyCard, () => this.DestroyCards(httc, (Card c) => c.Owner == httc.TurnTaker && !c.IsCharacter, false, null, null), null, null)
            };

            var coroutine = this.EachPlayerSelectsFunction(h => !h.IsIncapacitatedOrOutOfGame, getOptions, false, null, null, null, true);
            // Under Unity the engine runs the coroutine; otherwise it runs to completion here and
            // one null is yielded.
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine, true);
                yield return null;
            }
            yield break;
        }
    }
}
