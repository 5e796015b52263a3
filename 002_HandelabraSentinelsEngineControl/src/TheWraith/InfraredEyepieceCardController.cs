/*
 * An equipment power that calls RevealTwoCardsFromTopOfDeck_PutOnTopAndOnBottom for the hero
 * against the villain deck, then draws a card, then cleans up the villain's Revealed location into
 * that deck. Play does nothing, and UsePower ignores its index.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class InfraredEyepieceCardController : CardController
    {

        public InfraredEyepieceCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            yield break;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            TurnTakerController villain = GameController.FindVillainTurnTakerController();

            IEnumerator revealE = this.RevealTwoCardsFromTopOfDeck_PutOnTopAndOnBottom(this.HeroTurnTakerController, villain.TurnTaker);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(revealE);
            }
            else
            {
                GameController.ExhaustCoroutine(revealE);
            }

            // The draw runs after the reveal step finishes and before cleanup, so any card still
            // in the villain's Revealed location is only returned after the draw.
            IEnumerator drawE = DrawCard();
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(drawE);
            }
            else
            {
                GameController.ExhaustCoroutine(drawE);
            }

            // Cleanup is aimed at the same villain found above, sending its Revealed cards back to
            // its deck.
            IEnumerator cleanupE = CleanupRevealedCards(villain.TurnTaker.Revealed, villain.TurnTaker.Deck, false, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(cleanupE);
            }
            else
            {
                GameController.ExhaustCoroutine(cleanupE);
            }
        }
    }
}
