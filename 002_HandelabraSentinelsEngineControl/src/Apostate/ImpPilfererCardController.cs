/*
 * At the end of its owner's turn, this card has the decision maker destroy hero equipment or
 * ongoing cards. The number to destroy is the count of copies of this card in play. If no such
 * hero card is in play, it sends a low-priority message and writes a debug log line instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
    public class ImpPilfererCardController : CardController
    {
        public ImpPilfererCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // Matches every card with this card's identifier, so the counter shows how many copies
            // are in play.
            SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.Identifier == Card.Identifier, "Imp Pilferer"));
        }
        public override void AddTriggers()
        {
            // The trigger fires only at the end of this card's owner's turn.
            AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction) => this.DestroyEquipmentCardsResponse(), TriggerType.DestroyCard);
        }
        private IEnumerator DestroyEquipmentCardsResponse()
        {
            // This guard looks at all cards that are in play. The copy count below also requires
            // the copies not to be under another card.
            if (base.GameController.FindCardsWhere((Card card) => card.IsInPlay && card.IsHero && (card.IsEquipment || card.IsOngoing)).Any())
            {
                // Example: with two copies in play and neither under a card, X is 2, and 2 is
                // passed as the count to SelectAndDestroyCards.
                var X = this.GameController.FindCardsWhere((Card c) => c.Identifier == Card.Identifier && c.IsInPlayAndNotUnderCard).Count();

                IEnumerator destroyEO = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria((Card c) => c.IsHero && (c.IsEquipment || c.IsOngoing), "hero ongoing or equipment"), (int?)X, false);
                // Under Unity the coroutine is yielded to the scheduler. Otherwise
                // ExhaustCoroutine runs it through before this method continues.
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(destroyEO);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroyEO);
                }
                yield break;
            }
            else
            {
                IEnumerator message = GameController.SendMessageAction((string)"There are no hero equipment or ongoing cards in play for Imp Pilferer to destroy.", Priority.Low, this.GetCardSource(), (IEnumerable<Card>)null, false);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                }
                // The same text is also written to the debug log after the message action has run.
                Log.Debug("There are no hero equipment or ongoing cards in play for Imp Pilferer to destroy.");
                yield break;
            }
        }
    }
}
