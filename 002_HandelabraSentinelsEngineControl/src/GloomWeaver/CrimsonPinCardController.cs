/*
 * When played, moves this card next to the hero target with the highest hit points. At the end of
 * that hero's turn, this card's CharacterCard then deals that hero's character card H - 2 toxic
 * damage. Play registers the trigger itself after the move, because AddTriggers reads the turn
 * taker that owns the card's current location.
 */
namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Handelabra.Sentinels.Engine.Model;

    public class CrimsonPinCardController : CardController
    {
        public CrimsonPinCardController (Card card, TurnTakerController turnTakerController) : base (card, turnTakerController)
        {
            // Turned off so the end-of-turn trigger is added only once Play has moved the card,
            // not while the card's location still reflects where it came from.
            AllowAddingTriggersBeforePlay = false;
        }
        
        public override IEnumerator Play()
        {
            List<Card> storedResults = new List<Card>();
            // Asks for the hero card ranked first by hit points, and writes the result into
            // storedResults.
            IEnumerator coroutine = FindTargetWithHighestHitPoints(1, (Card c) => c.IsHero, storedResults);

            // Each step either hands the coroutine to the engine's scheduler or runs it to
            // completion at once and yields null, so later steps can read its results either way.
            if (UseUnityCoroutines) {
                yield return GameController.StartCoroutine (coroutine);
            } else {
                GameController.ExhaustCoroutine (coroutine);
                yield return null;
            }

            if (storedResults.Count() > 0)
            {
                coroutine = MoveCard(Card, storedResults.First().NextToLocation);

                if (UseUnityCoroutines) {
                    yield return GameController.StartCoroutine (coroutine);
                } else {
                    GameController.ExhaustCoroutine (coroutine);
                    yield return null;
                }
                // The move is announced only when exactly one card was found.
                if (storedResults.Count() == 1)
                {
                    TurnTaker tt = Card.Location.OwnerTurnTaker;
                    coroutine = SendMessage("Crimson Pin moves next to " + tt.Name + "!", Priority.Low);
                    if (UseUnityCoroutines) {
                        yield return GameController.StartCoroutine (coroutine);
                    } else {
                        GameController.ExhaustCoroutine (coroutine);
                        yield return null;
                    }
                }
            }
            AddTriggers();
        }
        
        public override void AddTriggers()
        {
            TurnTaker tt = Card.Location.OwnerTurnTaker;
            // With H of 5, each end of turn deals 3 toxic damage.
            AddDealDamageAtEndOfTurnTrigger(tt, CharacterCard, tt.CharacterCard, H - 2, DamageType.Toxic);
        }
    }
}
