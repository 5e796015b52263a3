/*
 * Entering play flips the villain character card to its flipped side unless it is already flipped.
 * The character's flipped side flips back at the start of a turn in which this card is no longer
 * in play.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class PersonalCloakingDeviceCardController : CardController
    {
        public PersonalCloakingDeviceCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Skipping when already flipped keeps this play from turning the character card face
            // up again.
            if (!CharacterCard.IsFlipped)
            {
                IEnumerator coroutine = FlipCard(CharacterCardController);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
        }
    }
}
