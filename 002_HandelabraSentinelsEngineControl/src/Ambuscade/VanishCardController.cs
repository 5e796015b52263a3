/*
 * On play, looks up the card with identifier "PersonalCloakingDevice" and puts it into play if it
 * sits in the villain trash or deck, shuffling the deck afterward when it came from there.
 * Otherwise it only posts a message. Playing the device flips the villain character, so this card
 * is a way to reach the flipped side.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class VanishCardController : CardController
    {
        /// <summary>
        /// Must match the device card's identifier, because FindCardController looks the device up
        /// by this string.
        /// </summary>
        public const string PERSONAL_CLOAKING_DEVICE_IDENTIFIER = "PersonalCloakingDevice";

        public VanishCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            Card cloak = this.GameController.FindCardController(PERSONAL_CLOAKING_DEVICE_IDENTIFIER).Card;
            // The location is captured before playing, so the later deck check still sees where
            // the device was, not where PlayCard moved it.
            Location location = cloak.Location;
            if (location.Name == LocationName.Trash || location.Name == LocationName.Deck)
            {
                // Put the cloaking device into play
                IEnumerator coroutine = PlayCard(cloak, true);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }

                // If the card was in the deck, shuffle the deck.
                if (location.Name == LocationName.Deck)
                {
                    coroutine = ShuffleDeck(TurnTaker);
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
            else
            {
                // The default text covers any place other than trash or deck; when the device is
                // already in play and not under a card, that message replaces it.
                string message = "The " + cloak.Title + " was not found in " + TurnTaker.Name + "'s deck nor trash.";
                if (cloak.IsInPlayAndNotUnderCard)
                {
                    message = "The " + cloak.Title + " is already in play.";
                }

                // The message is the only effect in this branch: nothing moves and the deck is not
                // shuffled.
                IEnumerator coroutine = SendMessage(message, Priority.Medium);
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
