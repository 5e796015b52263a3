/*
 * An environment card with two turn triggers. At the end of its owner's turn, it deals 2 fire
 * damage using a predicate that accepts every card. At the start of the turn, each player may
 * discard up to three cards, and if enough cards are discarded in total, this card destroys
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
	public class TheChallengeOfFireCardController : CardController
	{
        public TheChallengeOfFireCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override void AddTriggers()
        {
            // The predicate returns true for any card, so no target is excluded by it, including
            // this card.
            base.AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => this.DealDamage(this.Card, (Card c) => true, 2, DamageType.Fire, false, false, null, null, null, false, null, null), TriggerType.DealDamage, null);
            base.AddStartOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DiscardToDestoryResponse), new TriggerType[]
            {
                TriggerType.DiscardCard,
                TriggerType.DestroyCard
            }, null);
        }

        private IEnumerator DiscardToDestoryResponse(PhaseChangeAction p)
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            // Each player may choose anywhere from 0 to 3 cards, and every selection is collected
            // into storedResults for the count below.
            IEnumerator discard = base.EachPlayerDiscardsCards(0, 3, storedResults, true, null, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(discard);
            }
            else
            {
                base.GameController.ExhaustCoroutine(discard);
                yield return null;
            }
            // The total is summed over all players' selections, so the destruction threshold is a
            // team total rather than a per-player one.
            int discardedCardCount = base.GetNumberOfCardsSelected(storedResults);
            // With H of 4, at least 6 discards are needed in total. Since each player can discard
            // at most 3, a single player can never meet this threshold alone.
            if (discardedCardCount >= this.H + 2)
            {
                IEnumerator destroy = base.DestroyCard(this.Card, false, null, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(destroy);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(destroy);
                    yield return null;
                }
            }
        }
    }
}
