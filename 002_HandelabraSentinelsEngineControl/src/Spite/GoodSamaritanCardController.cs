/*
 * A Victim card that, at the start of the environment turn, offers Spite's player the top card of
 * the villain deck. If a card is played and this card is not about to be destroyed, it moves under
 * the Safe House. Otherwise it stays where it is. A low-priority message explains the outcome when
 * Spite cannot play cards, or when a yes answer played nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class GoodSamaritanCardController : VictimCardController
    {
        public GoodSamaritanCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController, false)
        {

        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // Keeps whatever triggers VictimCardController registers before adding this card's
            // own.
            base.AddTriggers();
            // ...At the start of the environment turn...
            AddStartOfTurnTrigger(GameController.FindEnvironmentTurnTakerController().TurnTaker, PlayTopVillainCardToSaveVictim, new TriggerType[]
            {
                TriggerType.PlayCard, TriggerType.MoveCard
            });
        }

        private IEnumerator PlayTopVillainCardToSaveVictim(PhaseChangeAction action)
        {
            // Checked up front so a blocked villain deck reports why instead of silently skipping
            // the offer.
            bool villainCanPlay = GameController.CanPerformAction<PlayCardAction>(TurnTakerController);
            if(villainCanPlay == true)
            {
                List<Card> playedCard = new List<Card>();
                List<bool> optionalAnswerWasYes = new List<bool>();
                // The play is optional; playedCard receives any card actually played and
                // optionalAnswerWasYes records the answer, and both are read below to choose the
                // outcome.
                var playTopCard = PlayTopCardOfDeck(TurnTakerController, true, 1, false, playedCard, null, optionalAnswerWasYes, false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(playTopCard);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(playTopCard);
                    yield return null;
                }

                // If this card is already slated for destruction, it is neither moved nor messaged
                // about.
                if(!WillBeDestroyed(base.Card))
                {
                    // Case table: a card was played gives the move; yes answered but nothing
                    // played gives the message; declined or no answer recorded gives nothing at
                    // all.
                    if(playedCard.FirstOrDefault() != null)
                    {
                        playTopCard = PutThisCardUnderSafeHouse();
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(playTopCard);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(playTopCard);
                            yield return null;
                        }
                    }
                    else if(optionalAnswerWasYes.Count > 0 && optionalAnswerWasYes.First())
                    {
                        playTopCard = SendMessage("A villain card was not played, so Good Samaritan does not move under the Safe House.", Priority.Low, new Card[] { base.Card });
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(playTopCard);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(playTopCard);
                            yield return null;
                        }
                    }
                }
            }
            else
            {
                // Reached when the villain turn taker cannot perform play-card actions at all, so
                // no offer is made.
                var sendMessage = SendMessage("Spite cannot play cards, so Good Samaritan cannot move under the Safe House.", Priority.Low, new Card[] { base.Card });
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(sendMessage);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(sendMessage);
                    yield return null;
                }
            }

            yield break;
        }
    }
}
