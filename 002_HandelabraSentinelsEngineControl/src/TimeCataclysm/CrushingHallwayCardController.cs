/*
 * Gives the card two turn triggers for its own turn taker. At the end of the turn a hero may be
 * chosen to discard their hand, which destroys this card. At the start of the turn it deals 4
 * melee damage to targets and then destroys hero Ongoing cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class CrushingHallwayCardController : CardController
    {
        public CrushingHallwayCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Both triggers are keyed to this card's turn taker, and the start trigger is registered
        /// with PhaseChange as its trigger type.
        /// </summary>
        public override void AddTriggers()
        {
            // At the end of your turn, a player may discard their hand. If they do, destroy this card.
            AddEndOfTurnTrigger(tt => tt == TurnTaker, p => DiscardHandToDestroy(p), new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });

            // At the start of your turn, this card deals each target 4 melee damage.
            // Then destroy all hero Ongoing cards.
            AddStartOfTurnTrigger(tt => tt == TurnTaker, p => DealDamageAndDestroyCardsResponse(p), TriggerType.PhaseChange);

        }

        private IEnumerator DiscardHandToDestroy(PhaseChangeAction p)
        {
            List<SelectTurnTakerDecision> storedResults = new List<SelectTurnTakerDecision>();
            // The selection is optional, and declining leaves no selected turn taker in
            // storedResults.
            IEnumerator coroutine = this.SelectHeroToDiscardTheirHand(this.DecisionMaker, optional: true, storedResults: storedResults);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // Destruction depends only on a hero having been selected, not on how many cards were
            // discarded, so choosing a hero with an empty hand still destroys this card.
            if (storedResults.Count() > 0 && storedResults.First().SelectedTurnTaker != null)
            {
                coroutine = this.DestroyCard(base.Card);
                if (UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }

        private IEnumerator DealDamageAndDestroyCardsResponse(PhaseChangeAction p)
        {
            // The target filter accepts every card, this one included.
            IEnumerator damage = this.DealDamage(base.Card, card => true, 4, DamageType.Melee);
            IEnumerator destroy = this.DestroyCards(base.DecisionMaker, card => card.IsHero && card.IsOngoing);
            // In both branches the damage coroutine runs to completion before the destroy
            // coroutine, so the destruction follows the damage.
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damage);
                yield return base.GameController.StartCoroutine(destroy);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damage);
                base.GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
            yield break;
        }
    }
}
