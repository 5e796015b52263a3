/*
 * Makes environment damage permanent and ends the game once the heroes can no longer win. Before a
 * target is destroyed by damage from an environment source, the destruction is cancelled and the
 * card is moved out of the game instead. After every other action, the game is checked for
 * winnability, and if it is lost the players get a message followed by an environment-defeat game
 * over. Removal needs the card to be movable out of the game. If the card also resists
 * destruction, the player is asked first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheFinalWasteland
{
	public class UnforgivingWastelandCardController : CardController
	{
		public UnforgivingWastelandCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override void AddTriggers()
        {
            // Before timing lets the response cancel the destroy action before it resolves, and
            // FirstTrigger places this response ahead of other reactions to the same destruction.
            AddTrigger((DestroyCardAction d) => d.CardToDestroy.Card.IsTarget && d.ActionSource is DealDamageAction && (d.ActionSource as DealDamageAction).DamageSource.IsEnvironment,
                       RemoveFromGameResponse, new TriggerType[] { TriggerType.FirstTrigger, TriggerType.RemoveFromGame }, TriggerTiming.Before);
            // MessageAction is excluded because the message that UnwinnableGameOver sends would
            // otherwise meet this condition again while the game is still unwinnable.
            AddTrigger((GameAction a) => !(a is MessageAction) && !GameController.IsGameWinnable(), UnwinnableGameOver, TriggerType.Hidden, TriggerTiming.After);
        }

        /// <summary>
        /// Sends the message first and the game-over second, so the players see the reason before
        /// the game ends.
        /// </summary>
        private IEnumerator UnwinnableGameOver(GameAction a)
        {
            IEnumerator message = SendMessage("Victory is now impossible for the heroes, and the Unforgiving Wasteland closes in...", Priority.High, null, false);
            IEnumerator coroutine = GameOver(EndingResult.EnvironmentDefeat, "The heroes are doomed in the Final Wasteland.");
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(message);
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(message);
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

        /// <summary>
        /// If the card cannot be moved out of the game, this returns at once and the normal
        /// destruction goes ahead. If it can be moved but not destroyed, the decision maker chooses
        /// whether to remove it. Otherwise it is removed without asking.
        /// </summary>
        private IEnumerator RemoveFromGameResponse(DestroyCardAction d)
        {
            bool canMove = d.CardToDestroy.CanBeMovedOutOfGame;
            bool canBeDestroyed = d.CardToDestroy.CanBeDestroyed;
            if (!canMove)
            {
                yield break;
            }

            bool shouldMove = true;
            if (!canBeDestroyed)
            {
                List<YesNoCardDecision> storedResults = new List<YesNoCardDecision>();
                IEnumerator yesNo = MakeYesNoCardDecision(DecisionMaker, SelectionType.RemoveCardFromGame, d.CardToDestroy.Card, d, storedResults);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(yesNo);
                }
                else
                {
                    GameController.ExhaustCoroutine(yesNo);
                }

                // When the decision is missing or unanswered, shouldMove stays true, so the
                // default is removal.
                YesNoCardDecision result = storedResults.FirstOrDefault();
                if (result != null && result.Answer.HasValue)
                {
                    shouldMove = result.Answer.Value;
                }
            }

            if (shouldMove)
            {
                // The order is cancel, then move, then message. Cancelling first stops the
                // original destruction from also resolving on a card that is already out of the
                // game.
                IEnumerator cancel = CancelAction(d, false);
                IEnumerator move;
                // A hero character card takes every card of its turn taker out of the game in one
                // bulk move. Any other card goes alone to its owner's out-of-game location.
                if (d.CardToDestroy.Card.IsHero && d.CardToDestroy.Card.IsCharacter)
                {
                    move = GameController.BulkMoveCards(FindTurnTakerController(d.CardToDestroy.TurnTaker), d.CardToDestroy.TurnTaker.GetAllCards(true), d.CardToDestroy.TurnTaker.OutOfGame, false, GetCardSource(), null);
                }
                else
                {
                    move = MoveCard(d.CardToDestroy.Card, d.CardToDestroy.TurnTaker.OutOfGame);
                }
                IEnumerator message = SendMessage(Card.Title + " removes " + d.CardToDestroy.Card.Title + " from the game!", Priority.Medium, new Card[] { d.CardToDestroy.Card }, true);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(cancel);
                    yield return GameController.StartCoroutine(move);
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(cancel);
                    GameController.ExhaustCoroutine(move);
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
            }
        }
    }
}
