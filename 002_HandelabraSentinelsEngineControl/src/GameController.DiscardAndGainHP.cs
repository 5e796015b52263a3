using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// This class manages the entire flow of the game.  It controls the turn order, and also executes player actions and triggers responces.
    /// </summary>
    public partial class GameController
    {
        /// <summary>
        /// The owner of the cards in question discards them.
        /// </summary>
        /// <param name="decisionMaker">The hero with the cards.</param>
        /// <param name="cardCriteria">The cards to be discarded must meet this criteria.</param>
        /// <param name="allowAutoDecide">If there are exactly the same amount of cards to discard as the hero should discard, then they will be automatically discarded</param>
        /// <param name="storedResults">Will store the hero's discard decisions.</param>
        /// <returns>An enumerator to be used in a Coroutine.</returns>
        public IEnumerator SelectHeroCardsInHandAndDiscardThem(HeroTurnTakerController decisionMaker, LinqCardCriteria cardCriteria, bool allowAutoDecide, List<SelectCardDecision> storedResults, CardSource cardSource)
        {
            // The number of cards is left to the decision's defaults; cardCriteria must not be
            // null because its Criteria is read directly. Only cards in the hero's hand count.
            SelectCardsDecision selectCardsDecision = new SelectCardsDecision(this, decisionMaker, (Card c) => c.Location == decisionMaker.HeroTurnTaker.Hand && cardCriteria.Criteria(c), SelectionType.DiscardCard, allowAutoDecide: allowAutoDecide, cardSource: cardSource);
            // Here the discard receives d, the single-card decision, and storedResults is passed
            // through so each per-card decision is recorded.
            IEnumerator enumerator = SelectCardsAndDoAction(selectCardsDecision, (SelectCardDecision d) => DiscardCard(decisionMaker, d.SelectedCard, d.ToEnumerable(), cardSource: cardSource), storedResults, cardSource: cardSource);
            if (this.UseUnityCoroutines)
            {
                // Unity coroutines can't have try-finallys with yield statements inside them, so we don't wrap this method in an exhaust call
                yield return this.StartCoroutine(enumerator);
            }
            else
            {
                this.ExhaustCoroutine(enumerator);
                yield return null;
            }
        }

        /// <summary>
        /// Coroutine for when a hero gains hit points for a hero target NOT selected from a decision.
        /// </summary>
        /// <param name="criteria">The cards available to heal must meet this criteria.</param>
        /// <param name="hero">The hero that is getting hp from a card.</param>
        /// <param name="amount">The amount of hp to heal.</param>
        /// <param name="numberOfCardsToHeal">The number of targets the hero should heal.</param>
        /// <param name="optional">If true, the hero doesn't necessarily have to heal any targets.</param>
        /// <param name="requiredHpGainers">The number of heroes required to gain hp (not to be confused with numberOfCardsToHeal).</param>
        /// <param name="storedResults">The results of choosing HP gainers will be stored here.</param>
        /// <param name="cardSource">The cardsource causing the healing.</param>
        /// <returns>An enumerator to be used in a Coroutine.</returns>
        public IEnumerator SelectAndGainHPNotChoice(Func<Card, bool> criteria, HeroTurnTakerController hero, int amount, int? numberOfCardsToHeal, bool optional, int? requiredHpGainers, List<SelectCardDecision> storedResults, CardSource cardSource)
        {
            // Cards must pass IsTargetable as well as the caller's criteria; criteria must not be
            // null because it is called without a check.
            Func<Card, bool> targetCriteria = (Card card) => IsTargetable(card) && criteria(card);
            SelectCardsDecision decision = new SelectCardsDecision(this, hero, targetCriteria, SelectionType.GainHP, numberOfCardsToHeal, optional, requiredHpGainers, true, true, cardSource: cardSource);
            // When ShouldAutoGainHP, given the criteria and the fixed amount, says so, the targets
            // are picked without asking the player while the usual decision flow still runs.
            if (ShouldAutoGainHP(targetCriteria, amount))
            {
                decision.AutoDecide();
            }

            // Each selected card gains the same amount; results go to storedResults when one is
            // given.
            IEnumerator enumerator = SelectCardsAndDoAction(decision, (SelectCardDecision d) => GainHP(d.SelectedCard, amount, cardSource: cardSource), storedResults, cardSource: cardSource);
			if (this.UseUnityCoroutines)
			{
				// Unity coroutines can't have try-finallys with yield statements inside them, so we don't wrap this method in an exhaust call
				yield return this.StartCoroutine(enumerator);
			}
			else
			{
                this.ExhaustCoroutine(enumerator);
                yield return null;
            }
        }

        /// <summary>
        /// Coroutine for when a hero gains hit points for a hero target NOT selected from a decision.
        /// </summary>
        /// <param name="criteria">The cards available to heal must meet this criteria.</param>
        /// <param name="hero">The hero that is getting hp from a card.</param>
        /// <param name="amountBasedOnTarget">The amount of hp to heal.</param>
        /// <param name="numberOfCardsToHeal">The number of targets the hero should heal.</param>
        /// <param name="optional">If true, the hero doesn't necessarily have to heal any targets.</param>
        /// <param name="requiredHpGainers">The number of heroes required to gain hp (not to be confused with numberOfCardsToHeal).</param>
        /// <param name="storedResults">The results of choosing HP gainers will be stored here.</param>
        /// <param name="cardSource">The cardsource causing the healing.</param>
        /// <returns>An enumerator to be used in a Coroutine.</returns>
        public IEnumerator SelectAndGainHPNotChoice(Func<Card, bool> criteria, HeroTurnTakerController hero, Func<Card, int> amountBasedOnTarget, Func<int> numberOfCardsToHeal, bool optional, int? requiredHpGainers, List<SelectCardDecision> storedResults, CardSource cardSource)
        {
            // This is the same filter as the fixed-amount overload, so both overloads offer
            // identical candidate cards.
            Func<Card, bool> targetCriteria = (Card card) => IsTargetable(card) && criteria(card);
            // The fixed count is null because the number of targets comes from
            // numberOfCardsToHeal, which the decision evaluates through dynamicNumberOfTargets.
            SelectCardsDecision decision = new SelectCardsDecision(this, hero, targetCriteria, SelectionType.GainHP, null, optional, requiredHpGainers, true, true, dynamicNumberOfCards: numberOfCardsToHeal, cardSource: cardSource);
            // Unlike the fixed-amount overload, no amount is passed here, because the heal depends
            // on the target and is not known ahead of time.
            if (ShouldAutoGainHP(targetCriteria))
            {
                decision.AutoDecide();
            }

            // amountBasedOnTarget is evaluated per selected card when it heals, so two targets can
            // gain different amounts, for example 1 for one card and 3 for another.
            IEnumerator enumerator = SelectCardsAndDoAction(decision, (SelectCardDecision d) => GainHP(d.SelectedCard, amountBasedOnTarget(d.SelectedCard), cardSource: cardSource), storedResults, cardSource: cardSource);
			if (this.UseUnityCoroutines)
			{
				// Unity coroutines can't have try-finallys with yield statements inside them, so we don't wrap this method in an exhaust call
				yield return this.StartCoroutine(enumerator);
			}
			else
			{
				this.ExhaustCoroutine(enumerator);
				yield return null;
			}
		}
    }
}
