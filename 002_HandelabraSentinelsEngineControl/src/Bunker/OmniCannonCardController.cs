/*
 * Card controller that stores hand cards under itself and spends them on damage. At the start of
 * its owner's turn, the hero may move up to three hand cards beneath it. Its power destroys the
 * cards under it and deals 2 energy damage per destroyed card to a selected target. Before it is
 * destroyed, everything under it goes to the owner's trash. The constructor adds a special string
 * showing how many cards lie underneath.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class OmniCannonCardController : CardController
    {
        public OmniCannonCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowNumberOfCardsUnderCard(base.Card, null);
        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, MoveCardsResponse, TriggerType.MoveCard);
            AddBeforeDestroyAction(MoveCardsUnderThisCardToTrash);
        }

        public override IEnumerator UsePower(int index = 0)
        {
            List<Card> storedResults = new List<Card>();
            // storedResults receives the cards actually destroyed. That count, not the number of
            // cards under this card, sets the damage.
            IEnumerator destroy = DestroyCards(DecisionMaker, c => c.Location == base.Card.UnderLocation, true, storedResults, false);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroy);
            }
            else
            {
                GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
            // Example: three cards destroyed gives X = 6. If none are destroyed, X = 0 and the
            // damage step still runs with 0.
            int X = 2 * storedResults.Count;
            IEnumerator damage = SelectTargetAndDealDamage(CharacterCard, X, DamageType.Energy);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damage);
            }
            else
            {
                GameController.ExhaustCoroutine(damage);
                yield return null;
            }
        }

        private IEnumerator MoveCardsUnderThisCardToTrash()
        {
            // Registered as the before-destroy step, this empties the under-location into the
            // owner's trash so the stored cards don't remain beneath the card.
            IEnumerator move = MoveCards(base.Card.UnderLocation.Cards, TurnTaker.Trash, false, false, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(move);
            }
            else
            {
                GameController.ExhaustCoroutine(move);
                yield return null;
            }
        }

        private IEnumerator MoveCardsResponse(PhaseChangeAction phaseChange)
        {
            // When the hand is empty the whole selection is skipped.
            if (HeroTurnTakerController.HasCardsInHand)
            {
                // The criteria limit choices to cards in this hero's hand. The number 3 is how
                // many cards may be chosen.
                SelectCardsDecision decision = new SelectCardsDecision(GameController, HeroTurnTakerController, c => c.Location == HeroTurnTakerController.HeroTurnTaker.Hand, SelectionType.MoveCard, 3, true, 0, true, false, false, null, null, null, GetCardSource());
                // Each selected card moves to this card's under-location, and its own decision is
                // passed along with the move.
                IEnumerator e = GameController.SelectCardsAndDoAction(decision, d => MoveCard(d.SelectedCard, base.Card.UnderLocation, false, false, false, true, false, new List<IDecision> { d }), null, null, GetCardSource());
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
        }
    }
}
