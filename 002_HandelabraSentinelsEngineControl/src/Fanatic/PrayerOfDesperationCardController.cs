/*
 * Fills Fanatic's hand up to 6 cards, one draw at a time, and then ends her turn at once. The draw
 * loop rechecks its conditions before every card. It stops early on incapacitation, a blocked
 * draw, an empty deck and trash together, or game over. If drawing is blocked from the start, or
 * the hand already holds 6 or more cards, a message is sent and logged instead. The turn ends in
 * every case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class PrayerOfDesperationCardController : CardController
	{
        public PrayerOfDesperationCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            /* Draw up to 6 cards */
            HeroTurnTaker heroTurnTaker = base.HeroTurnTakerController.HeroTurnTaker;
            Location hand = heroTurnTaker.Hand;
            // A hand of 6 or more skips drawing. With 2 cards in hand, the loop can draw up to 4.
            if (hand.Cards.Count() < 6)
            {
                // This is checked once up front, so a blocked draw produces a message instead of
                // silently drawing nothing.
                if (GameController.CanPerformAction<DrawCardAction>(base.HeroTurnTakerController))
                {
                    // Each pass rechecks the hand size against 6. The deck-plus-trash count stops
                    // the loop once neither place holds a card.
                    while (!heroTurnTaker.IsIncapacitatedOrOutOfGame
                        && GameController.CanPerformAction<DrawCardAction>(base.HeroTurnTakerController)
                        && this.TurnTaker.Deck.Cards.Count() + this.TurnTaker.Trash.Cards.Count() > 0
                        && !GameController.IsGameOver && hand.Cards.Count() < 6)
                    {
                        IEnumerator drawE = base.DrawCard(heroTurnTaker, false, null);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(drawE);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(drawE);
                            yield return null;
                        }
                    }
                }
                else
                {
                    // The message and the debug log carry the same text: one goes to the game, the
                    // other to the log.
                    IEnumerator message = GameController.SendMessageAction("Fanatic cannot draw the cards necessary to fill up her hand to 6 cards.", Priority.High, GetCardSource());
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(message);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(message);
                        yield return null;
                    }

                    Log.Debug("Fanatic cannot draw the cards necessary to fill up her hand to 6 cards.");
                }
            }
            else
            {
                IEnumerator message = GameController.SendMessageAction("Fanatic already has at least 6 cards in her hand.", Priority.High, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }

                Log.Debug("Fanatic already has at least 6 cards in her hand.");
            }

            /* End your turn. */
            IEnumerator endE = base.ImmediatelyEndTurn(base.TurnTakerController);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(endE);
            }
            else
            {
                GameController.ExhaustCoroutine(endE);
                yield return null;
            }
        }
	}
}
