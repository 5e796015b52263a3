/*
 * Sets up the villain at game start: it plays the card "Condemnation", plays "TomeOfTheUnknowable"
 * in advanced games as well, and then shuffles the villain deck. All three coroutines are built
 * first and then run strictly in that order, each with the character card controller as the card
 * source.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
	public class ApostateTurnTakerController : TurnTakerController
	{
        public ApostateTurnTakerController(TurnTaker turnTaker, GameController gameController) : base(turnTaker, gameController)
		{
        }

        public override IEnumerator StartGame()
        {
            Card condemnation = TurnTaker.GetCardByIdentifier("Condemnation");
            // Creating the coroutine does not play the card; the play happens only when the
            // coroutine is started or exhausted below.
            IEnumerator playCondemnation = this.GameController.PlayCard(this, condemnation, true, null, false, new CardSource(this.CharacterCardController, null, false, false), null);
            // A null value marks a non-advanced game, and both branches check for it and skip the
            // play.
            IEnumerator playTome = null;
            if (this.GameController.Game.IsAdvanced)
            {
                Card tome = TurnTaker.GetCardByIdentifier("TomeOfTheUnknowable");
                playTome = this.GameController.PlayCard(this, tome, true, null, false, new CardSource(this.CharacterCardController, null, false, false), null);
            }
            // The shuffle is run last, after both set-up plays have finished.
            IEnumerator shuffle = GameController.ShuffleCards(TurnTaker.Deck, new CardSource(this.CharacterCardController, null, false, false));
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(playCondemnation);
                if (playTome != null)
                {
                    yield return this.GameController.StartCoroutine(playTome);
                }
                yield return this.GameController.StartCoroutine(shuffle);
            }
            else
            {
                this.GameController.ExhaustCoroutine(playCondemnation);
                if (playTome != null)
                {
                    this.GameController.ExhaustCoroutine(playTome);
                }
                this.GameController.ExhaustCoroutine(shuffle);
                yield return null;
            }
        }
    }
}
