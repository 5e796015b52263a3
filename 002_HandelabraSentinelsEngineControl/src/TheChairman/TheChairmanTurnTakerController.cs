/*
 * Controls the Chairman's turn taker. At game start it moves every thug card to the trash. It
 * decides whether the heroes can still win based on the Chairman's flip state, how many
 * underbosses remain outside the out-of-game zone, and the Advanced setting. It also registers a
 * hidden trigger that ends the game with an alternate victory once the Operative leaves the game
 * while the Chairman is gone. Its helpers wrap engine moves and plays under the character card's
 * CardSource and handle both coroutine modes.
 */
namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Handelabra.Sentinels.Engine.Model;

    public class TheChairmanTurnTakerController : TurnTakerController
    {
        public TheChairmanTurnTakerController(TurnTaker turnTaker, GameController gameController)
            : base(turnTaker, gameController)
        {

        }

        public override void AddTriggers()
        {
            // Matches any move of the card with identifier "TheOperative" into an out-of-game
            // location and calls OperativeRemovedFromGame after the move resolves.
            Trigger<MoveCardAction> operativeRemovedTrigger = new Trigger<MoveCardAction>(GameController,
                (MoveCardAction m) => m.CardToMove.Identifier == "TheOperative" && m.Destination.IsOutOfGame,
                OperativeRemovedFromGame,
                new TriggerType[] { TriggerType.GameOver, TriggerType.Hidden },
                TriggerTiming.After,
                new CardSource(CharacterCardController));
            // This trigger is added directly to the GameController rather than through a card
            // controller.
            GameController.AddTrigger(operativeRemovedTrigger);
        }

        public override IEnumerator StartGame()
        {
            // Bulk-moves every card whose IsThug flag is set to the trash before play begins.
            IEnumerator e = this.PutInTrash((Card c) => c.IsThug);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(e);
            }
            else
            {
                this.GameController.ExhaustCoroutine(e);
            }
        }

        protected IEnumerator PutIntoPlay(string identifier)
        {
            Card card = this.TurnTaker.GetCardByIdentifier(identifier);
            // Passes isPutIntoPlay false, so the card counts as played, and triggers that exclude
            // put-into-play cards will still see it.
            IEnumerator e = GameController.PlayCard(this, card, cardSource: new CardSource(CharacterCardController), isPutIntoPlay: false);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(e);
            }
            else
            {
                this.GameController.ExhaustCoroutine(e);
            }
        }

        protected IEnumerator PutInTrash(Func<Card, bool> cardCriteria)
        {
            // Filters all of the turn taker's cards with the given predicate and moves the matches
            // to the trash in a single bulk move.
            IEnumerator e = GameController.BulkMoveCards(this,
                TurnTaker.GetAllCards(true).Where(cardCriteria),
                TurnTaker.Trash,
                cardSource: new CardSource(CharacterCardController));
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(e);
            }
            else
            {
                this.GameController.ExhaustCoroutine(e);
            }
        }

        /// <summary>
        /// While the Chairman is unflipped, the result depends on underbosses that are not out of
        /// the game. Once the Chairman is flipped, the game always counts as winnable.
        /// </summary>
        public override bool IsGameWinnable()
        {
            if (!this.CharacterCard.IsFlipped)
            {
                IEnumerable<Card> underbosses = GameController.FindCardsWhere((Card c) => c.IsUnderboss && !c.Location.IsOutOfGame, true);
                if (GameController.Game.IsAdvanced)
                {
                    // In Advanced mode a single remaining underboss is enough.
                    return underbosses.Count() > 0;
                }
                // In normal mode at least three are needed; for example, two remaining underbosses
                // return false.
                return underbosses.Count() >= 3;
            }
            return true;
        }

        private IEnumerator OperativeRemovedFromGame(MoveCardAction moveCard)
        {
            // Victory needs both villains gone: if the Chairman's card is still in play and not
            // under a card, removing the Operative ends nothing.
            if (!this.CharacterCard.IsInPlayAndNotUnderCard)
            {
                IEnumerator e3 = GameController.GameOver(EndingResult.AlternateVictory, "The Chairman and The Operative have both been defeated!");
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(
                        e3
                    );
                }
                else
                {
                    this.GameController.ExhaustCoroutine(e3);
                    yield return null;
                }
            }
        }
    }
}
