/*
 * Makes the first minion card played in a turn also play the top card of this card's turn taker's
 * deck, once that play succeeds. A Before trigger tags the play by storing the play action's
 * instance identifier under the card. An After trigger matches that same identifier, removes the
 * entry and responds. The dictionary is the only state linking the two triggers, and Play empties
 * it when this card enters play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class QuarkDriveTranslocatorCardController : CardController
    {
        /// <summary>
        /// Maps a minion card to the instance identifier of the play action that was tagged, so a
        /// different play of the same card does not match.
        /// </summary>
        private Dictionary<Card, Guid> CardPlayedToActionInstanceIdentifiers = new Dictionary<Card, Guid>();

        public QuarkDriveTranslocatorCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // This trigger runs before the play resolves, so it only fires while the journal
            // reports zero minion cards played this turn. The ContainsKey check keeps a card that
            // is already tagged from being tagged again.
            this.AddTrigger<PlayCardAction>(p => p.CardToPlay.IsMinion && !CardPlayedToActionInstanceIdentifiers.ContainsKey(p.CardToPlay) && GameController.Game.Journal.NumberOfMinionCardsPlayedThisTurn() == 0, PrepareResponse, TriggerType.Hidden, TriggerTiming.Before);
            // Matching on InstanceIdentifier as well as the card ties this response to the exact
            // play action that PrepareResponse recorded.
            this.AddTrigger<PlayCardAction>(p => p.CardToPlay.IsMinion && CardPlayedToActionInstanceIdentifiers.ContainsKey(p.CardToPlay) && p.InstanceIdentifier == CardPlayedToActionInstanceIdentifiers[p.CardToPlay], PlayMinionCardResponse, TriggerType.PlayCard, TriggerTiming.After);
        }

        public override IEnumerator Play()
        {
            CardPlayedToActionInstanceIdentifiers.Clear();
            yield return null;
        }

        private IEnumerator PlayMinionCardResponse(PlayCardAction playCard)
        {
            // The entry is removed whether or not the play succeeded, so a failed play leaves
            // nothing behind. Only a successful play posts the message and plays the top card.
            CardPlayedToActionInstanceIdentifiers.Remove(playCard.CardToPlay);
            if (playCard.IsSuccessful)
            {
                IEnumerator message = GameController.SendMessageAction("The " + Card.Title + " activates and plays the top card of the Villain deck.", Priority.Medium, GetCardSource(), null, false);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                IEnumerator playTopCard = PlayTopCardOfDeck(TurnTakerController, false);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(playTopCard);
                }
                else
                {
                    GameController.ExhaustCoroutine(playTopCard);
                    yield return null;
                }
            }
        }

        private IEnumerator PrepareResponse(PlayCardAction playCard)
        {
            CardPlayedToActionInstanceIdentifiers[playCard.CardToPlay] = playCard.InstanceIdentifier;
            yield return null;
        }
    }
}
