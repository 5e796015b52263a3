/*
 * Environment card controller that keeps a countdown pile of cards stored under itself. Play moves
 * two deck cards under it, and any hero may skip their turn to add one more. At the start of each
 * environment turn, the card either destroys itself when the pile holds H + 2 cards or discards
 * one card from the pile. If the pile empties while the card is not destroyed, the game ends in an
 * environment defeat. The private Aborted and Destroyed flags are shared by Play, the
 * start-of-turn response and the before-destroy action, and they decide whether the pile is
 * destroyed or moved to the trash.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.WagnerMarsBase
{
    public class SelfDestructSequenceCardController : CardController
    {
        public SelfDestructSequenceCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // Together with the AddTriggers call at the end of Play, this keeps the empty-pile
            // game-over trigger unregistered while the pile is still being filled.
            AllowAddingTriggersBeforePlay = false;
            // Shows players the current number of cards under this card.
            this.SpecialStringMaker.ShowNumberOfCardsUnderCard(this.Card, null);
        }

        /// <summary>
        /// Registers four hooks. The skip-turn offer fires after any phase change into the start
        /// phase of a hero turn, so each hero player is asked at the start of their own turn.
        /// </summary>
        public override void AddTriggers()
        {
            // This check runs after every game action. Once the pile is empty and the card has not
            // been destroyed, SelfDestructResponse ends the game. The Destroyed flag covers the
            // moment when RemoveCardsUnder empties the pile during destruction.
            this.AddTrigger<GameAction>((GameAction action) => !Destroyed && Card.UnderLocation.Cards.Count() == 0,
               this.SelfDestructResponse, TriggerType.GameOver, TriggerTiming.After);

            // skip a turn to put a card into countdown pile
            this.AddTrigger<PhaseChangeAction>((PhaseChangeAction phaseChange) => phaseChange.ToPhase.IsStart && phaseChange.ToPhase.IsHero,
                (phaseChange) => this.SkipTurnToPutCardOnCountdownPileResponse(phaseChange), new TriggerType[] { TriggerType.SkipTurn, TriggerType.MoveCard }, TriggerTiming.After);

            // at the start of tnt's turn, destroy this card to remove cards from under it  OR  put the top card under this card
            this.AddStartOfTurnTrigger(this.TurnTaker, (phaseChange) => this.AbortSequenceOrDiscardTopCardResponse(phaseChange), new TriggerType[] { TriggerType.DestroyCard, TriggerType.DiscardCard });

            // when destroyed, move the cards under it into tnt trash
            this.AddBeforeDestroyAction(() => this.RemoveCardsUnder());
        }

        /// <summary>
        /// Set only by the abort branch of the start-of-turn response, just before the card
        /// destroys itself. RemoveCardsUnder reads it to choose between destroying the pile and
        /// moving it to the trash.
        /// </summary>
        private bool Aborted = false;
        /// <summary>
        /// Set at the start of RemoveCardsUnder so that emptying the pile during destruction
        /// neither trips the game-over trigger nor fails Play's own empty check.
        /// </summary>
        private bool Destroyed = false;

        public override IEnumerator Play()
        {
            // Both flags are reset on each play, so values left from an earlier destruction of
            // this card do not carry into a new countdown.
            Aborted = false;
            Destroyed = false;

            // Put the top card of this deck under this card twice
            for(int i=0; i<2; i++)
            {
                // A fresh list for each pass receives one bool from PutTopCardOnCountdownPile.
                // False means neither the deck nor the reshuffled trash had a card.
                List<bool> successful = new List<bool>();
                IEnumerator putTopCardE = PutTopCardOnCountdownPile(successful);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(putTopCardE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(putTopCardE);
                }
                // The Count check guards against an empty list. If the deck and trash hold one
                // card in total, the first pass moves it, the second pass reports false and the
                // loop breaks, leaving one card under.
                if (successful.Count() > 0 && !successful.First())
                    break;  // stop counting
            }

            // If both passes failed, the pile is empty here. Because the game-over trigger is not
            // registered yet, Play calls SelfDestructResponse directly with a null action.
            if (Destroyed == false && Card.UnderLocation.Cards.Count() == 0)
            {
                // no cards under, so the environment wins
                IEnumerator loseE = SelfDestructResponse(null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(loseE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(loseE);
                }
            }
            // Triggers are registered only now, after the pile exists, so the empty-pile check
            // watches only later actions.
            AddTriggers();
            yield break;
        }

        // 1) destroy the self-destruct sequence if <h> + 2 cards are under it
        // 2) else, discard the top card from under the self-destruct sequence
        private IEnumerator AbortSequenceOrDiscardTopCardResponse(PhaseChangeAction phaseChange)
        {
            int numberInPile = Card.UnderLocation.Cards.Count();
            int numberToAbort = GameController.Game.H + 2;
            // With H = 4, the pile needs at least 6 cards at the start of the environment's turn
            // to abort. With 5 or fewer, one card is discarded from under this card instead, which
            // moves the count toward zero.
            if (numberInPile >= numberToAbort)
            {
                // destroy self and abort the chain reaction
                IEnumerator message = this.GameController.SendMessageAction("The self-destruct sequence has been aborted!", Priority.Medium, this.GetCardSource(), null, false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(message);
                }
                Log.Debug("The self-destruct sequence has been aborted!");
                // Aborted must be set before DestroyCard runs, because RemoveCardsUnder reads it
                // as the before-destroy action of that same destruction.
                Aborted = true;
                IEnumerator destroyE = DestroyCard(Card);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(destroyE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(destroyE);
                }
            }
            else
            {
                // continue the chain reaction
                IEnumerator message = this.GameController.SendMessageAction("The self-destruct sequence continues to tick down...", Priority.High, this.GetCardSource(), null, false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(message);
                }
                Log.Debug("The self-destruct sequence continues to tick down...");
            
                // Discarding can empty the pile. The game-over trigger then fires after this
                // action, because the card is still undestroyed.
                IEnumerator e = DiscardTopCard(Card.UnderLocation);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(e);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(e);
                }
            }
            yield break;
        }

        // put the top card of tnt's deck on the countdown pile
        private IEnumerator PutTopCardOnCountdownPile(List<bool> isSuccessful = null)
        {
            // Success is reported through the optional isSuccessful list, since a coroutine cannot
            // return a value. Callers that pass null get no report.
            bool successful = true;
            // An empty deck is refilled from the trash first. The deck is checked again afterwards
            // because the trash may have been empty too.
            if (TurnTaker.Deck.Cards.Count() == 0)
            {
                // shuffle trash into deck
                IEnumerator reshuffleE = ShuffleTrashIntoDeck(TurnTaker);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(reshuffleE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(reshuffleE);
                }
            }

            if (TurnTaker.Deck.Cards.Count() != 0)
            {
                // Only the deck's top card moves, into the location under this card that forms the
                // countdown pile.
                IEnumerator moveE = MoveCard(TurnTaker.Deck.TopCard, Card.UnderLocation);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(moveE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(moveE);
                }
            }
            else
            {
                IEnumerator message = this.GameController.SendMessageAction("There are no more cards available for the Self-Destruct Sequence to put on top of the countdown pile.", Priority.Medium, this.GetCardSource(), null, false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(message);
                }
                Log.Debug("There are no more cards available for the Self-Destruct Sequence to put on top of the countdown pile.");
                successful = false;
            }
            if (isSuccessful != null)
                isSuccessful.Add(successful);
            yield break;
        }

        /// <summary>
        /// Runs as the before-destroy action, while the cards are still under this card.
        /// </summary>
        private IEnumerator RemoveCardsUnder()
        {
            // Set first, so the game-over trigger ignores the pile emptying during the steps
            // below.
            Destroyed = true;
            if (Aborted)
            {
                // just destroy them all, one by one: cards under a card are not in play, so
                // DestroyCards would not find them
                foreach (Card card in Card.UnderLocation.Cards.ToList())
                {
                    IEnumerator destroyE = DestroyCard(card);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(destroyE);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(destroyE);
                    }
                }
            }
            else
            {
                // move cards under trash
                IEnumerator moveCardsE = BulkMoveCards(Card.UnderLocation.Cards, TurnTaker.Trash);
                // Without an abort, the pile goes to this turn taker's trash in one bulk move,
                // followed by a notice.
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(moveCardsE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(moveCardsE);
                }
                IEnumerator message = this.GameController.SendMessageAction("All cards under Self-Destruct Sequence moved to Wagner Mars Base's trash.", Priority.Low, this.GetCardSource(), null, false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(message);
                }
                Log.Debug("All cards under Self-Destruct Sequence moved to Wagner Mars Base's trash.");
            }
            yield break;
        }

        /// <summary>
        /// Ends the game as EnvironmentDefeat with a fixed ending text. The GameAction argument is
        /// never read, which is why Play can pass null.
        /// </summary>
        private IEnumerator SelfDestructResponse(GameAction gameAction)
        {
            string ending = "The self-destruct sequence has reached 0, and the explosion of the Wagner Mars Base can be seen from Earth. Our heroes are no more.";
            IEnumerator gameOverE = GameOver(EndingResult.EnvironmentDefeat, ending);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(gameOverE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(gameOverE);
            }
            yield break;
        }

        /// <summary>
        /// The hero whose start phase has just begun is the player asked.
        /// </summary>
        private IEnumerator SkipTurnToPutCardOnCountdownPileResponse(PhaseChangeAction phaseChange)
        {
            List<YesNoDecision> yesNoDecision = new List<YesNoDecision>();
            // The yes/no decision goes to that turn taker's controller, converted with ToHero,
            // under SelectionType.SkipTurn. The answer is collected in yesNoDecision.
            IEnumerator askE = MakeYesNoAmountDecision(GameController.FindTurnTakerController(phaseChange.ToPhase.TurnTaker).ToHero(), SelectionType.SkipTurn, 1, false, false, yesNoDecision);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(askE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(askE);
            }

            // On a yes, one card is added to the pile before the turn is skipped. Its success is
            // not tracked, so when no card is available, only the notice is posted and the turn is
            // still skipped.
            if (DidPlayerAnswerYes(yesNoDecision))
            {
                // put a card on the countdown pile, then skip their turn
                IEnumerator putE = PutTopCardOnCountdownPile();
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(putE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(putE);
                }
                IEnumerator skipE = SkipToNextTurn();
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(skipE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(skipE);
                }
            }
            yield break;
        }
    }
}
