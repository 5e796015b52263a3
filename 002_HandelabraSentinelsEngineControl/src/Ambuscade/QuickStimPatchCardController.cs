/*
 * On play the villain character regains H HP, the villain trash is shuffled into the villain deck,
 * and the top card of that deck is played, in that order.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class QuickStimPatchCardController : CardController
    {
        public QuickStimPatchCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Ambuscade regains H HP.
            IEnumerator gainHP = GainHP(CharacterCard, this.GameController.Game.H);

            // Shuffle all cards in the villain trash back into the villain deck.
            IEnumerator shuffle = ShuffleTrashIntoDeck(TurnTaker);

            // Play the top card of the villain deck.
            IEnumerator playTopCard = PlayTheTopCardOfTheVillainDeckResponse();

            // Order matters: shuffling before the top-card play lets a card from the trash be the
            // one played. Both branches keep the heal, shuffle, play sequence, and the non-Unity
            // branch runs each step to completion before the next.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(gainHP);
                yield return GameController.StartCoroutine(shuffle);
                yield return GameController.StartCoroutine(playTopCard);
            }
            else
            {
                GameController.ExhaustCoroutine(gainHP);
                GameController.ExhaustCoroutine(shuffle);
                GameController.ExhaustCoroutine(playTopCard);
                yield return null;
            }
        }
    }
}
