/*
 * Turn-taker controller that sets up the villain at game start. It posts a message naming the
 * count H, puts the first H minion cards found in the deck into play, and then shuffles the deck.
 * Each engine call is either yielded as a Unity coroutine or exhausted in place, depending on
 * UseUnityCoroutines, so each step finishes before the next begins.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GrandWarlordVossTurnTakerController : TurnTakerController
    {
        public GrandWarlordVossTurnTakerController(TurnTaker turnTaker, GameController gameController)
        : base(turnTaker, gameController)
        {
        }

        public override IEnumerator StartGame()
        {
            IEnumerator message = GameController.SendMessageAction($"Grand Warlord Voss plays {GameController.Game.H} minions!", Priority.Medium, cardSource: null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(message);
            }
            else
            {
                base.GameController.ExhaustCoroutine(message);
            }
            Log.Debug($"Grand Warlord Voss plays {GameController.Game.H} minions!");

            // Voss begins by playing <h> minions from his deck.
            List<Card> minions = TurnTaker.Deck.Cards.Where((Card card) => card.IsMinion).Take(GameController.Game.H).ToList();
            // Take(H) picks minions in deck order and stops early when there are fewer. With H = 4
            // and only 3 minions in the deck, just 3 are played. The list is built with ToList
            // before any card leaves the deck.
            foreach (Card minion in minions)
            {
                IEnumerator playE = GameController.PlayCard(this, minion, isPutIntoPlay: true, optional: false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(playE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(playE);
                }
            }

            // Shuffle the deck
            IEnumerator shuffleE = GameController.ShuffleCards(TurnTaker.Deck);
            // Shuffling runs after the minions have left, so the pick above uses the deck's
            // existing order and only the remaining cards are randomized.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(shuffleE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(shuffleE);
            }
        }
    }
}
