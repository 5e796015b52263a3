/*
 * Turns a hero character card's destruction into a flip, and on that flip takes the hero's player
 * out of play. A destroy attempt performs a flip action, and the flip's immediate response removes
 * the card as a target, removes that player's triggers, clears cards, and last updates turn phases
 * for the flipped hero. The order matters: cards of other owners are returned from under this
 * player's cards before the player's own cards leave the game.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller
{
    public class HeroCharacterCardController : CharacterCardController
    {

        public HeroCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Destruction is never allowed; DestroyAttempted is the path taken instead.
        /// </summary>
        public override bool CanBeDestroyed { get { return false; } }

        public override IEnumerator DestroyAttempted(DestroyCardAction destroyCard)
        {
            // The flip keeps the destroy action's source as its own source.
            FlipCardAction flip = new FlipCardAction(GameController, this, destroyCard.ActionSource);
            IEnumerator e = DoAction(flip);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }

        public override IEnumerator BeforeFlipCardImmediateResponse()
        {
            //Remove this card as a target
            RemoveTargetAction removeTargetAction = new RemoveTargetAction(GameController, Card);
            IEnumerator removeTarget = DoAction(removeTargetAction);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(removeTarget);
            }
            else
            {
                GameController.ExhaustCoroutine(removeTarget);
                yield return null;
            }

            //Remove all triggers
            GameController.RemoveTriggers(t => t.CardSource != null &&
                t.CardSource.TurnTakerController == TurnTakerController &&
                !t.IsStatusEffect);

            //Remove all cards
            {
                IEnumerable<Card> cards = TurnTaker.GetAllCards();
                foreach (Card card in cards)
                {
                    List<Card> relatedCards = new List<Card>();
                    // Only cards owned by someone else are taken from under each of this player's
                    // cards, so they go to their owners' trash instead of staying under cards that
                    // are about to leave the game.
                    relatedCards.AddRange(card.UnderLocation.Cards.Where(c => c.Owner != Card.Owner));
                    foreach (Card relatedCard in relatedCards)
                    {
                        IEnumerator moveRelatedCard = MoveCard(relatedCard, relatedCard.Owner.Trash, false, false, true, true);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(moveRelatedCard);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(moveRelatedCard);
                            yield return null;
                        }
                    }
                }

                // The character card itself is excluded, so it stays where it is while every other
                // card goes out of game.
                cards = cards.Where(c => c != Card);

                IEnumerator moveCards = BulkMoveCards(cards, TurnTaker.OutOfGame);
                Log.Debug("All of " + HeroTurnTakerController.Name + "'s cards are removed from the game.");
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(moveCards);
                }
                else
                {
                    GameController.ExhaustCoroutine(moveCards);
                    yield return null;
                }
            }

            {
                // Run last, once the player's cards and triggers are gone.
                IEnumerator updatePhases = GameController.UpdateTurnPhasesForFlippedHero(HeroTurnTakerController);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(updatePhases);
                }
                else
                {
                    GameController.ExhaustCoroutine(updatePhases);
                    yield return null;
                }
            }
        }
    }
}
