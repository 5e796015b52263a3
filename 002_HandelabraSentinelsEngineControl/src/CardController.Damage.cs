/*
 * Card controllers use these damage and HP helpers to reach the GameController. Most of them hand
 * the request on with this card's DecisionMaker and GetCardSource() attached, and return that
 * enumerator without running it, so nothing happens until the caller iterates it. The methods with
 * their own logic are iterators that wrap each engine step in Run and yield it, so the steps
 * finish in order. They cover damage to several targets or with several instances, damage to the
 * highest, lowest or most-cards targets, the lowest or highest checks, and optional redirect or
 * immunity. In each of them the targets are found and stored in a list first, and only then is
 * damage dealt, so a target's changed HP or state never changes which targets were picked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// The damage and HP helpers card controllers call: dealing damage to chosen, highest, lowest
    /// or most-cards targets, changing damage on its way, gaining and setting HP, and the
    /// questions about who has the highest or lowest HP.
    /// </summary>
    public partial class CardController
    {
        #region Dealing damage

        /// <summary>
        /// The call shape with a third flag after isIrreducible and optional. The engine keeps no
        /// counter-damage flag on DealDamageAction, so isCounterDamage changes nothing.
        /// </summary>
        public IEnumerator DealDamage(Card source, Card target, int amount, DamageType type, bool isIrreducible, bool optional, bool isCounterDamage, Func<DealDamageAction, IEnumerator> addStatusEffect = null, List<DealDamageAction> storedResults = null, CardSource cardSource = null)
        {
            // The overload called takes storedResults before addStatusEffect, the reverse of this
            // method's order, so the two are swapped on the way through and isCounterDamage is
            // dropped.
            return DealDamage(source, target, amount, type, isIrreducible, optional, storedResults, addStatusEffect, null, cardSource);
        }

        /// <summary>
        /// The hero picks one target (that meets additionalCriteria, if given) and the source deals
        /// it the damage. When isOptional, the hero may pick no target.
        /// </summary>
        public IEnumerator SelectTargetAndDealDamage(Card source, int amount, DamageType type, bool isOptional = false, bool isIrreducible = false, Func<Card, bool> additionalCriteria = null, List<SelectCardDecision> storedResults = null, List<DealDamageAction> storedResultsDamage = null, bool allowAutoDecide = false, bool autoDecide = false, IEnumerable<DealDamageAction> followUpDamageInformation = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, bool selectTargetsEvenIfCannotDealDamage = false, CardSource cardSource = null)
        {
            // The target count is fixed at one and the optional flag is false. Optional choice is
            // expressed through the required count instead: isOptional gives 0 required targets,
            // so the hero may pick none, and otherwise null leaves the required count to the
            // engine. A caller-given cardSource wins over this card's own.
            return GameController.SelectTargetsAndDealDamage(DecisionMaker, source, amount, type, 1, false, isOptional ? 0 : (int?)null, isIrreducible, allowAutoDecide, autoDecide, additionalCriteria, storedResults, storedResultsDamage, followUpDamageInformation, addStatusEffect, selectTargetsEvenIfCannotDealDamage, null, cardSource ?? GetCardSource());
        }

        /// <summary>
        /// As above with an amount worked out for each target. The engine's dynamic selection has
        /// no auto-decide, so autoDecide changes nothing here.
        /// </summary>
        public IEnumerator SelectTargetAndDealDamage(Card source, Func<Card, int?> amount, DamageType type, bool isOptional = false, bool isIrreducible = false, Func<Card, bool> additionalCriteria = null, List<SelectCardDecision> storedResults = null, List<DealDamageAction> storedResultsDamage = null, bool allowAutoDecide = false, bool autoDecide = false, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, bool selectTargetsEvenIfCannotDealDamage = false, CardSource cardSource = null)
        {
            // The number of targets is supplied as the constant function () => 1. The autoDecide
            // argument is not forwarded at all, only allowAutoDecide is, and the call passes a
            // second null before the card source.
            return GameController.SelectTargetsAndDealDamage(DecisionMaker, source, amount, type, () => 1, false, isOptional ? 0 : (int?)null, isIrreducible, allowAutoDecide, additionalCriteria, storedResults, storedResultsDamage, dynamicFollowUpDamageInformation, addStatusEffect, selectTargetsEvenIfCannotDealDamage, null, null, cardSource ?? GetCardSource());
        }

        /// <summary>
        /// Unlike the single-target versions, this one passes optional and requiredTargets through
        /// as given and always uses this card's GetCardSource(), with no override parameter.
        /// </summary>
        public IEnumerator SelectTargetsAndDealDamage(Card source, int amount, DamageType damageType, int? numberOfTargets, bool optional = false, int? requiredTargets = null, bool isIrreducible = false, bool allowAutoDecide = false, bool autoDecide = false, Func<Card, bool> additionalCriteria = null, List<SelectCardDecision> storedResultsDecisions = null, List<DealDamageAction> storedResultsDamage = null, IEnumerable<DealDamageAction> followUpDamageInformation = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, bool selectTargetsEvenIfCannotDealDamage = false, int? overrideSequenceIndex = null)
        {
            return GameController.SelectTargetsAndDealDamage(DecisionMaker, source, amount, damageType, numberOfTargets, optional, requiredTargets, isIrreducible, allowAutoDecide, autoDecide, additionalCriteria, storedResultsDecisions, storedResultsDamage, followUpDamageInformation, addStatusEffect, selectTargetsEvenIfCannotDealDamage, overrideSequenceIndex, GetCardSource());
        }

        /// <summary>
        /// The engine's dynamic selection has no auto-decide, so autoDecide changes nothing here.
        /// </summary>
        public IEnumerator SelectTargetsAndDealDamage(Card source, Func<Card, int?> amount, DamageType damageType, Func<int> dynamicNumberOfTargets, bool optional = false, int? requiredTargets = null, bool isIrreducible = false, bool allowAutoDecide = false, bool autoDecide = false, Func<Card, bool> additionalCriteria = null, List<SelectCardDecision> storedResultsDecisions = null, List<DealDamageAction> storedResultsDamage = null, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, bool selectTargetsEvenIfCannotDealDamage = false, int? overrideSequenceIndex = null)
        {
            // This is the dynamic counterpart of the overload above. The number of targets comes
            // from dynamicNumberOfTargets, the amount can differ per target, and autoDecide is
            // again not forwarded.
            return GameController.SelectTargetsAndDealDamage(DecisionMaker, source, amount, damageType, dynamicNumberOfTargets, optional, requiredTargets, isIrreducible, allowAutoDecide, additionalCriteria, storedResultsDecisions, storedResultsDamage, dynamicFollowUpDamageInformation, addStatusEffect, selectTargetsEvenIfCannotDealDamage, overrideSequenceIndex, null, GetCardSource());
        }

        /// <summary>
        /// Only this card's source is added. Note the defaults: choosing the hero is mandatory
        /// unless optionalSelectHero is set, while dealing the damage is optional by default.
        /// </summary>
        public IEnumerator SelectHeroToSelectTargetAndDealDamage(HeroTurnTakerController hero, int amount, DamageType type, bool isIrreducible = false, bool optionalSelectHero = false, bool optionalDealDamage = true, bool allowAutoDecide = false, List<SelectTurnTakerDecision> storedResults = null)
        {
            return GameController.SelectHeroToSelectTargetAndDealDamage(hero, amount, type, isIrreducible, optionalSelectHero, optionalDealDamage, allowAutoDecide, storedResults, GetCardSource());
        }

        /// <summary>
        /// The targets that meet the criteria deal themselves the damage.
        /// </summary>
        public IEnumerator DealDamageToSelf(Func<Card, bool> targetCriteria, int amount, DamageType type)
        {
            // Each matching target is both the source and the target of a fixed amount, and the
            // DecisionMaker is passed on for any choices the engine needs.
            return GameController.DealDamageToSelf(DecisionMaker, targetCriteria, amount, type, GetCardSource());
        }

        public IEnumerator DealDamageToSelf(Func<Card, bool> targetCriteria, Func<Card, int?> dynamicAmount, DamageType type)
        {
            // This is the same as above, but the amount is worked out per target by dynamicAmount,
            // which may return null.
            return GameController.DealDamageToSelf(DecisionMaker, targetCriteria, dynamicAmount, type, GetCardSource());
        }

        /// <summary>
        /// Each active hero that meets the criteria has their character card deal itself the
        /// damage, in turn order. The heroes are those that meet the criteria when this starts.
        /// </summary>
        public IEnumerator EachHeroDealsThemselvesDamage(LinqTurnTakerCriteria heroCriteria, Func<Card, int?> amount, DamageType type)
        {
            // The ToList fixes the hero list before any damage is dealt. A hero incapacitated by
            // an earlier hero's damage is still reached by the loop, and what DealDamage then does
            // is left to it.
            List<HeroTurnTakerController> heroes = GameController.FindHeroTurnTakerControllers().Where(h => !h.IsIncapacitatedOrOutOfGame && heroCriteria.Criteria(h.TurnTaker)).ToList();
            foreach (HeroTurnTakerController hero in heroes)
            {
                // The character card is both source and target. The amount function receives that
                // card, so each hero can take a different amount.
                yield return Run(DealDamage(hero.CharacterCard, hero.CharacterCard, amount, type));
            }
        }

        /// <summary>
        /// Each instance in damageInfo (its source, amount, type and irreducibility; its target is
        /// ignored) is dealt, in order, to each target in play that meets the criteria and, when
        /// targetInfo is given, that targetInfo picks.
        /// </summary>
        public IEnumerator DealMultipleInstancesOfDamage(List<DealDamageAction> damageInfo, Func<Card, bool> targetCriteria, TargetInfo targetInfo = null)
        {
            // Targets are collected in full before the first instance is dealt.
            List<Card> targets = new List<Card>();
            if (targetInfo != null)
            {
                // The TargetInfo is given the first damage instance, or null when damageInfo is
                // empty, as the damage it is choosing for. It fills the targets list when run.
                yield return Run(targetInfo.GetTargets(GameController, targets, damageInfo.FirstOrDefault(), GetCardSource()));
                // targetCriteria is applied after TargetInfo has chosen, so a chosen target that
                // fails the criteria is dropped and is not replaced by another.
                targets = targets.Where(c => targetCriteria(c)).ToList();
            }
            else
            {
                // Without a TargetInfo, every target in play that meets the criteria is hit.
                targets = GameController.FindTargetsInPlay(targetCriteria).ToList();
            }
            // Targets are handled one at a time, and each gets every instance before the next
            // target starts. For example, with instances X and Y and targets A and B, the order is
            // A-X, A-Y, B-X, B-Y.
            foreach (Card target in targets)
            {
                yield return Run(DealMultipleInstancesOfDamageToTarget(damageInfo, target));
            }
        }

        /// <summary>
        /// The hero picks one target, and each instance in damageInfo is dealt to it in order.
        /// </summary>
        public IEnumerator SelectTargetAndDealMultipleInstancesOfDamage(List<DealDamageAction> damageInfo)
        {
            // damageInfo must hold at least one instance, because First() throws
            // InvalidOperationException on an empty list.
            DealDamageAction first = damageInfo.First();
            List<SelectTargetDecision> decisions = new List<SelectTargetDecision>();
            // The selection is shown with the first instance's source, amount, type and
            // irreducibility, and the remaining instances are passed along as a separate list. The
            // selection is not optional, and the choices are all targets in play.
            yield return Run(GameController.SelectTargetAndStoreResults(DecisionMaker, GameController.FindTargetsInPlay(), decisions, false, false, null, first.DamageSource, first.DynamicAmount, first.DamageType, first.IsIrreducible, null, first, damageInfo.Skip(1).ToList(), null, null, GetCardSource()));
            // This takes the first decision that actually selected a card. It is null when no card
            // was chosen, for example when there were no targets.
            Card target = decisions.Where(d => d.SelectedCard != null).Select(d => d.SelectedCard).FirstOrDefault();
            if (target != null)
            {
                // The same single target receives every instance, and with no target chosen no
                // damage is dealt.
                yield return Run(DealMultipleInstancesOfDamageToTarget(damageInfo, target));
            }
        }

        /// <summary>
        /// This ignores each instance's own Target and uses its DynamicAmount. Every instance is
        /// dealt as non-optional, and its own CardSource is preferred over this card's.
        /// </summary>
        private IEnumerator DealMultipleInstancesOfDamageToTarget(List<DealDamageAction> damageInfo, Card target)
        {
            foreach (DealDamageAction info in damageInfo)
            {
                // Each instance runs to completion before the next starts, so a later instance
                // sees the effects of the earlier ones on the target.
                yield return Run(GameController.DealDamage(info.DamageSource, target, info.DynamicAmount, info.DamageType, info.IsIrreducible, false, null, null, null, info.CardSource ?? GetCardSource()));
            }
        }

        #endregion Dealing damage

        #region Dealing damage to the highest, lowest or most

        public IEnumerator DealDamageToHighestHP(Card source, int ranking, Func<Card, bool> targetCriteria, int amount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, int? numberOfTargets = 1, Func<DealDamageAction, IEnumerator> addStatusEffect = null, TargetInfo damageSourceInfo = null)
        {
            // A null numberOfTargets becomes 1, not "all targets". For example, passing null hits
            // a single target.
            return DealDamageToHighestOrLowestHP(true, source, ranking, targetCriteria, amount, null, type, isIrreducible, optional, storedResults, () => numberOfTargets ?? 1, addStatusEffect, damageSourceInfo);
        }

        public IEnumerator DealDamageToHighestHP(Card source, int ranking, Func<Card, bool> targetCriteria, int amount, DamageType type, bool isIrreducible, bool optional, List<DealDamageAction> storedResults, Func<int> numberOfTargets, Func<DealDamageAction, IEnumerator> addStatusEffect = null, TargetInfo damageSourceInfo = null)
        {
            // The caller's function is passed through, so the number of targets is read when the
            // search is built.
            return DealDamageToHighestOrLowestHP(true, source, ranking, targetCriteria, amount, null, type, isIrreducible, optional, storedResults, numberOfTargets, addStatusEffect, damageSourceInfo);
        }

        public IEnumerator DealDamageToHighestHP(Card source, int ranking, Func<Card, bool> targetCriteria, Func<Card, int?> amount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, int? numberOfTargets = 1, Func<DealDamageAction, IEnumerator> addStatusEffect = null, TargetInfo damageSourceInfo = null)
        {
            // This takes a per-target amount function, so the fixed amount is null and the dynamic
            // one is used throughout.
            return DealDamageToHighestOrLowestHP(true, source, ranking, targetCriteria, null, amount, type, isIrreducible, optional, storedResults, () => numberOfTargets ?? 1, addStatusEffect, damageSourceInfo);
        }

        public IEnumerator DealDamageToHighestHP(Card source, int ranking, Func<Card, bool> targetCriteria, Func<Card, int?> amount, DamageType type, bool isIrreducible, bool optional, List<DealDamageAction> storedResults, Func<int> numberOfTargets, Func<DealDamageAction, IEnumerator> addStatusEffect = null, TargetInfo damageSourceInfo = null)
        {
            // This overload takes both a per-target amount and a caller-computed number of
            // targets.
            return DealDamageToHighestOrLowestHP(true, source, ranking, targetCriteria, null, amount, type, isIrreducible, optional, storedResults, numberOfTargets, addStatusEffect, damageSourceInfo);
        }

        /// <summary>
        /// The extra effect goes into the same slot the highest-HP overloads use for
        /// addStatusEffect. Note that here damageSourceInfo comes before that effect in the
        /// parameter list.
        /// </summary>
        public IEnumerator DealDamageToLowestHP(Card source, int ranking, Func<Card, bool> targetCriteria, int amount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, int? numberOfTargets = 1, TargetInfo damageSourceInfo = null, Func<DealDamageAction, IEnumerator> additionalEffectFromOne = null)
        {
            // The false argument selects the lowest-HP search. Only a fixed amount is offered for
            // lowest HP.
            return DealDamageToHighestOrLowestHP(false, source, ranking, targetCriteria, amount, null, type, isIrreducible, optional, storedResults, () => numberOfTargets ?? 1, additionalEffectFromOne, damageSourceInfo);
        }

        /// <summary>
        /// The source deals the damage to the numberOfTargets targets that meet the criteria with
        /// the highest (or lowest) HP, from the given ranking on (1 is the highest or lowest).
        /// </summary>
        private IEnumerator DealDamageToHighestOrLowestHP(bool highest, Card source, int ranking, Func<Card, bool> targetCriteria, int? amount, Func<Card, int?> dynamicAmount, DamageType type, bool isIrreducible, bool optional, List<DealDamageAction> storedResults, Func<int> numberOfTargets, Func<DealDamageAction, IEnumerator> addStatusEffect, TargetInfo damageSourceInfo)
        {
            // This action has no target. It only tells the find step what damage the targets are
            // being found for, and the damage actually dealt is built again per target below.
            DealDamageAction damageInfo = amount.HasValue
                ? new DealDamageAction(GetCardSource(), source, null, amount.Value, type, isIrreducible)
                : new DealDamageAction(GetCardSource(), source, null, dynamicAmount, type, isIrreducible);
            List<Card> targets = new List<Card>();
            // numberOfTargets() is called once, while this call is built and before the search
            // runs, so later changes to what it returns do not change the count.
            IEnumerator find = highest
                ? GameController.FindTargetsWithHighestHitPoints(ranking, numberOfTargets(), targetCriteria, targets, damageInfo, null, GetCardSource())
                : GameController.FindTargetsWithLowestHitPoints(ranking, numberOfTargets(), targetCriteria, targets, damageInfo, null, GetCardSource());
            // This must finish before the loop, because it is the step that fills targets.
            yield return Run(find);
            // The chosen list is fixed, so damage to one target never causes a different target to
            // be picked for the rest.
            foreach (Card target in targets)
            {
                // This uses the same fixed-or-dynamic split as damageInfo. storedResults gathers
                // the action for every target, in loop order.
                IEnumerator deal = amount.HasValue
                    ? GameController.DealDamage(source, target, amount.Value, type, isIrreducible, optional, storedResults, addStatusEffect, damageSourceInfo, GetCardSource())
                    : GameController.DealDamage(source, target, dynamicAmount, type, isIrreducible, optional, storedResults, addStatusEffect, damageSourceInfo, GetCardSource());
                yield return Run(deal);
            }
        }

        /// <summary>
        /// The source deals the damage to the character cards of the numberOfTargets active heroes
        /// with the most cards in play (those that meet cardsInPlayCriteria, if given), from the
        /// given ranking on, that meet targetCriteria.
        /// </summary>
        public IEnumerator DealDamageToMostCardsInPlay(Card source, int ranking, Func<Card, bool> targetCriteria, int amount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, int numberOfTargets = 1, Func<Card, bool> cardsInPlayCriteria = null)
        {
            List<Card> targets = new List<Card>();
            // ranking and numberOfTargets are wrapped as constant functions, and both criteria go
            // to TargetInfo. targetCriteria is used again in the filter below.
            TargetInfo targetInfo = new TargetInfo(MostFewestCards.MostCardsInPlay, () => ranking, () => numberOfTargets, targetCriteria, cardsInPlayCriteria);
            // The damage action carries a null target and only describes the damage being chosen
            // for.
            yield return Run(targetInfo.GetTargets(GameController, targets, new DealDamageAction(GetCardSource(), source, null, amount, type, isIrreducible), GetCardSource()));
            // Filtering again after TargetInfo has chosen means a target failing targetCriteria is
            // skipped and not replaced, so fewer than numberOfTargets may be hit.
            foreach (Card target in targets.Where(c => targetCriteria(c)).ToList())
            {
                // No status effect or damage-source info is passed, and each target takes the same
                // fixed amount.
                yield return Run(GameController.DealDamage(source, target, amount, type, isIrreducible, optional, storedResults, null, null, GetCardSource()));
            }
        }

        /// <summary>
        /// Stores the character card of the active hero with the most cards in play.
        /// </summary>
        public IEnumerator FindHeroTargetWithMostCardsInPlay(List<Card> storedResults)
        {
            // Both the ranking and the count are 1, with no criteria and no damage action, so at
            // most one card is added. Results are added to the caller's list, which is not cleared
            // first.
            TargetInfo targetInfo = new TargetInfo(MostFewestCards.MostCardsInPlay, () => 1, () => 1, null, null);
            return targetInfo.GetTargets(GameController, storedResults, null, GetCardSource());
        }

        #endregion Dealing damage to the highest, lowest or most

        #region Finding the highest and lowest

        /// <summary>
        /// dealDamageInfo, when given, is the damage the target is found for.
        /// </summary>
        public IEnumerator FindTargetWithHighestHitPoints(int ranking, Func<Card, bool> criteria, List<Card> storedResults, IEnumerable<DealDamageAction> dealDamageInfo = null)
        {
            // The count is fixed at one. The gameAction is null, so the first of dealDamageInfo,
            // if any, is what the search is for.
            return FindTargetsWithHighestHitPoints(ranking, 1, criteria, storedResults, null, dealDamageInfo);
        }

        public IEnumerator FindTargetWithLowestHitPoints(int ranking, Func<Card, bool> criteria, List<Card> storedResults, IEnumerable<DealDamageAction> dealDamageInfo = null)
        {
            // This is the lowest-HP twin of the method above, with one target and the first of
            // dealDamageInfo as context.
            return FindTargetsWithLowestHitPoints(ranking, 1, criteria, storedResults, null, dealDamageInfo);
        }

        /// <summary>
        /// The game action, or else the first of dealDamageInfo, is the action the targets are
        /// found for.
        /// </summary>
        public IEnumerator FindTargetsWithHighestHitPoints(int ranking, int numberOfTargets, Func<Card, bool> criteria, List<Card> storedResults, GameAction gameAction = null, IEnumerable<DealDamageAction> dealDamageInfo = null)
        {
            // An explicit gameAction takes precedence over dealDamageInfo. When both are null, the
            // search gets no action.
            return GameController.FindTargetsWithHighestHitPoints(ranking, numberOfTargets, criteria, storedResults, gameAction ?? FirstOrNull(dealDamageInfo), null, GetCardSource());
        }

        public IEnumerator FindTargetsWithLowestHitPoints(int ranking, int numberOfTargets, Func<Card, bool> criteria, List<Card> storedResults, GameAction gameAction = null, IEnumerable<DealDamageAction> dealDamageInfo = null)
        {
            // This uses the same precedence as the highest-HP version.
            return GameController.FindTargetsWithLowestHitPoints(ranking, numberOfTargets, criteria, storedResults, gameAction ?? FirstOrNull(dealDamageInfo), null, GetCardSource());
        }

        private static GameAction FirstOrNull(IEnumerable<DealDamageAction> dealDamageInfo)
        {
            // This returns null for both a null and an empty sequence, so callers need not check
            // either case.
            return dealDamageInfo != null ? dealDamageInfo.FirstOrDefault() : null;
        }

        public bool IsHighestHitPointsUnique(Func<Card, bool> criteria)
        {
            // This goes straight to the engine, which decides how ties are treated.
            return GameController.IsHighestHitPointsUnique(criteria);
        }

        public bool IsLowestHitPointsUnique(Func<Card, bool> criteria)
        {
            // This goes straight to the engine, which decides how ties are treated.
            return GameController.IsLowestHitPointsUnique(criteria);
        }

        /// <summary>
        /// Whether the card is a target in play that meets the criteria and has the HP of the
        /// target at that ranking from the lowest (1 is the lowest), ties included.
        /// </summary>
        public bool CanCardBeConsideredLowestHitPoints(Card card, Func<Card, bool> criteria, int ranking)
        {
            // This sorts ascending by current HP, so index 0 is the lowest.
            List<Card> ordered = GameController.FindTargetsInPlay(criteria).OrderBy(c => c.HitPoints.Value).ToList();
            // The result is false when the card is not a matching target in play, or when there
            // are fewer matching targets than the ranking asks for.
            if (!ordered.Contains(card) || ordered.Count < ranking)
            {
                return false;
            }
            // Comparing HP values rather than positions lets ties count. For example, with HPs 3,
            // 3 and 7, both 3s pass for ranking 1 and for ranking 2, and the 7 passes only for
            // ranking 3. ranking must be at least 1, because ranking 0 would index -1 and throw.
            return card.HitPoints.Value == ordered[ranking - 1].HitPoints.Value;
        }

        /// <summary>
        /// Stores whether the card is the target with the highest (or lowest) HP among the targets
        /// in play that meet the criteria. When it ties with others, the decision maker says
        /// whether it counts as that target. As in GameController.IsLowestHitPointsUnique,
        /// targets that will be destroyed do not count for the lowest.
        /// </summary>
        public IEnumerator DetermineIfGivenCardIsTargetWithLowestOrHighestHitPoints(Card card, bool highest, Func<Card, bool> criteria, GameAction gameAction, List<bool> storedResults)
        {
            // Targets about to be destroyed are removed only for the lowest check. For the
            // highest, every matching target in play counts.
            List<Card> targets = GameController.FindTargetsInPlay(criteria).Where(c => highest || !GameController.WillBeDestroyed(c)).ToList();
            bool result = false;
            // A card that is not in the list gives false at once. This includes a card that will
            // be destroyed when checking the lowest.
            if (targets.Contains(card))
            {
                // Max and Min are safe here, because the list is known to contain at least this
                // card.
                int best = highest ? targets.Max(c => c.HitPoints.Value) : targets.Min(c => c.HitPoints.Value);
                if (card.HitPoints.Value == best)
                {
                    // When the card is alone at that HP it counts with no question asked.
                    if (targets.Count(c => c.HitPoints.Value == best) == 1)
                    {
                        result = true;
                    }
                    else
                    {
                        // On a tie the decision maker is asked about this card, with the game
                        // action as context. For example, two targets at 5 HP for the highest
                        // means a yes/no question.
                        YesNoCardDecision decision = new YesNoCardDecision(GameController, DecisionMaker, highest ? SelectionType.HighestHP : SelectionType.LowestHP, card, gameAction, GetCardSource());
                        yield return Run(GameController.MakeDecisionAction(decision));
                        result = GameController.DidAnswerYes(decision);
                    }
                }
            }
            // Exactly one bool is added per call, false in every case that is not a yes or a
            // unique match.
            storedResults.Add(result);
        }

        #endregion Finding the highest and lowest

        #region Changing damage

        public IEnumerator IncreaseDamage(DealDamageAction dealDamage, int amountToIncrease, bool isNemesisEffect = false)
        {
            // The nemesis flag defaults to false and is passed through with this card's source.
            return GameController.IncreaseDamage(dealDamage, amountToIncrease, isNemesisEffect, GetCardSource());
        }

        public IEnumerator ReduceDamage(DealDamageAction dealDamage, int amountToReduce)
        {
            // This forwards the reduction with this card's source.
            return GameController.ReduceDamage(dealDamage, amountToReduce, GetCardSource());
        }

        /// <summary>
        /// The damage goes to the new target instead. When optional, the decision maker is asked
        /// first.
        /// </summary>
        public IEnumerator RedirectDamage(DealDamageAction dealDamage, Card newTarget, bool optional = false)
        {
            // A non-optional redirect happens with no question asked.
            if (optional)
            {
                // The question concerns the new target, with the damage shown as context. A "no"
                // ends the method with the damage unchanged.
                YesNoCardDecision decision = new YesNoCardDecision(GameController, DecisionMaker, SelectionType.RedirectDamage, newTarget, dealDamage, GetCardSource());
                yield return Run(GameController.MakeDecisionAction(decision));
                if (!GameController.DidAnswerYes(decision))
                {
                    yield break;
                }
            }
            yield return Run(GameController.RedirectDamage(dealDamage, newTarget, GetCardSource()));
        }

        /// <summary>
        /// The target is immune to this damage. When optional, the decision maker is asked first.
        /// </summary>
        public IEnumerator ImmuneToDamage(DealDamageAction dealDamage, bool optional = false, CardSource cardSource = null)
        {
            // A non-optional call makes the target immune with no question asked.
            if (optional)
            {
                // The question uses SelectionType.ReduceDamage and shows the damage's current
                // target. The caller-given cardSource, when present, is used both here and for the
                // immunity itself.
                YesNoCardDecision decision = new YesNoCardDecision(GameController, DecisionMaker, SelectionType.ReduceDamage, dealDamage.Target, dealDamage, cardSource ?? GetCardSource());
                yield return Run(GameController.MakeDecisionAction(decision));
                if (!GameController.DidAnswerYes(decision))
                {
                    yield break;
                }
            }
            yield return Run(GameController.ImmuneToDamage(dealDamage, cardSource ?? GetCardSource()));
        }

        public IEnumerator SelectDamageType(HeroTurnTakerController hero, List<SelectDamageTypeDecision> storedResults = null, IEnumerable<DamageType> choices = null, GameAction gameAction = null)
        {
            // The engine's parameter order differs: the card source comes before choices and
            // gameAction. A null choices list is passed on as is.
            return GameController.SelectDamageType(hero, storedResults, GetCardSource(), choices, gameAction);
        }

        /// <summary>
        /// The damage type the first completed decision chose, or null.
        /// </summary>
        public DamageType? GetSelectedDamageType(IEnumerable<SelectDamageTypeDecision> storedResults)
        {
            // This skips decisions that were not completed or chose no type. With no such
            // decision, FirstOrDefault on DamageType? yields null.
            return storedResults.Where(d => d.Completed && d.SelectedDamageType.HasValue).Select(d => d.SelectedDamageType).FirstOrDefault();
        }

        /// <summary>
        /// The decision maker chooses a damage type and the damage becomes that type.
        /// </summary>
        public IEnumerator SelectDamageTypeForDealDamageAction(DealDamageAction dealDamage)
        {
            List<SelectDamageTypeDecision> decisions = new List<SelectDamageTypeDecision>();
            // No choices are given, so every type is offered, and the damage action is passed as
            // the context of the choice.
            yield return Run(GameController.SelectDamageType(DecisionMaker, decisions, GetCardSource(), null, dealDamage));
            DamageType? type = GetSelectedDamageType(decisions);
            // When nothing was chosen, the damage keeps its type.
            if (type.HasValue)
            {
                yield return Run(GameController.ChangeDamageType(dealDamage, type.Value, GetCardSource()));
            }
        }

        public IEnumerator SelectHeroAndIncreaseNextDamageDealt(HeroTurnTakerController hero, int amountToIncrease, int numberOfUses = 1)
        {
            // The null argument is passed in the engine slot between numberOfUses and the card
            // source.
            return GameController.SelectHeroAndIncreaseNextDamageDealt(hero, amountToIncrease, numberOfUses, null, GetCardSource());
        }

        public IEnumerator SelectHeroAndReduceNextDamageTaken(HeroTurnTakerController hero, int amountToReduce, int numberOfUses = 1)
        {
            // This matches the method above for damage taken, with the same null argument.
            return GameController.SelectHeroAndReduceNextDamageTaken(hero, amountToReduce, numberOfUses, null, GetCardSource());
        }

        #endregion Changing damage

        #region Damage results

        public bool HasBeenDealtDamageThisTurn(Card card)
        {
            // Only entries with an amount above 0 count, so a hit reduced to 0 this turn gives
            // false.
            return Journal.DealDamageEntriesThisTurn().Any(e => e.TargetCard == card && e.Amount > 0);
        }

        public bool HasBeenDealtDamageThisTurn(Func<DealDamageJournalEntry, bool> criteria)
        {
            // The criteria sees every damage entry this turn, including those with an amount of 0.
            return Journal.DealDamageEntriesThisTurn().Any(criteria);
        }

        /// <summary>
        /// Whether any of the damage landed on the intended target (and was not redirected away).
        /// </summary>
        public bool DidIntendedTargetTakeDamage(IEnumerable<DealDamageAction> dealDamageActions, Card intendedTarget)
        {
            // One matching action is enough. It must have the intended card as its Target and must
            // also have DidDealDamage set.
            return dealDamageActions.Any(dd => dd.Target == intendedTarget && dd.DidDealDamage);
        }

        #endregion Damage results

        #region HP

        public IEnumerator GainHP(Card hpGainer, int amount, bool? optional = null, List<GainHPAction> storedResults = null, CardSource cardSource = null)
        {
            // optional is nullable and passed through as given. A caller-given cardSource wins
            // over this card's.
            return GameController.GainHP(hpGainer, amount, optional, storedResults, cardSource ?? GetCardSource());
        }

        /// <summary>
        /// The amount is worked out when the HP is gained.
        /// </summary>
        public IEnumerator GainHP(Card hpGainer, Func<int> dynamicAmount)
        {
            // dynamicAmount is called once, when the iterator reaches this step, not when GainHP
            // is called. That lets the amount reflect state changed by earlier steps.
            yield return Run(GameController.GainHP(hpGainer, dynamicAmount(), null, null, GetCardSource()));
        }

        /// <summary>
        /// The targets that meet the criteria gain HP, in the order the hero picks.
        /// </summary>
        public IEnumerator GainHP(HeroTurnTakerController hero, Func<Card, bool> criteria, int amount, int? numberOfCardsToHeal = null, bool optional = false, int? requiredHpGainers = null, List<SelectCardDecision> storedResults = null)
        {
            // This passes the criteria first, ahead of the hero, to match the engine's parameter
            // order.
            return GameController.SelectAndGainHPNotChoice(criteria, hero, amount, numberOfCardsToHeal, optional, requiredHpGainers, storedResults, GetCardSource());
        }

        public IEnumerator GainHP(HeroTurnTakerController hero, Func<Card, bool> criteria, Func<Card, int> amountBasedOnTarget, Func<int> numberOfCardsToHeal = null, bool optional = false, int? requiredHpGainers = null, List<SelectCardDecision> storedResults = null)
        {
            // The amount is worked out per target, and the number of cards to heal is a function
            // that may be null.
            return GameController.SelectAndGainHPNotChoice(criteria, hero, amountBasedOnTarget, numberOfCardsToHeal, optional, requiredHpGainers, storedResults, GetCardSource());
        }

        public IEnumerator SelectAndGainHP(HeroTurnTakerController hero, int amount, bool optional = false, Func<Card, bool> additionalCriteria = null, int numberOfTargets = 1, int? requiredDecisions = null, bool allowAutoDecide = false)
        {
            // additionalCriteria narrows the cards offered. The choice is optional only when
            // optional is set, and it selects one target by default.
            return GameController.SelectAndGainHP(hero, amount, optional, additionalCriteria, numberOfTargets, requiredDecisions, allowAutoDecide, GetCardSource());
        }

        public IEnumerator IncreaseHPGain(GainHPAction gainHP, int amountToIncrease)
        {
            // This forwards the increase with this card's source.
            return GameController.IncreaseHPGain(gainHP, amountToIncrease, GetCardSource());
        }

        public IEnumerator ReduceHPGain(GainHPAction gainHP, int amountToReduce)
        {
            // This forwards the reduction with this card's source.
            return GameController.ReduceHPGain(gainHP, amountToReduce, GetCardSource());
        }

        public IEnumerator SetHP(Card hpGainer, int amount)
        {
            // This sets the card's HP to the amount given, with this card's source.
            return GameController.SetHP(hpGainer, amount, GetCardSource());
        }

        public IEnumerator SetHP(HeroTurnTakerController hero, Func<Card, bool> criteria, Func<Card, int> amountBasedOnTarget, int? numberOfCardsToHeal = null, bool optional = false, int? requiredHpGainers = null, List<SelectCardDecision> storedResults = null)
        {
            // The hero chooses among cards meeting the criteria, and each chosen card's new HP
            // comes from amountBasedOnTarget.
            return GameController.SetHP(hero, criteria, amountBasedOnTarget, numberOfCardsToHeal, optional, requiredHpGainers, storedResults, GetCardSource());
        }

        public IEnumerator ChangeMaximumHP(Card card, int amount, bool alsoSetHP)
        {
            // alsoSetHP is passed through, and the engine decides how current HP follows the new
            // maximum.
            return GameController.ChangeMaximumHP(card, amount, alsoSetHP, GetCardSource());
        }

        #endregion HP

        #region Targets

        public IEnumerator MakeTargettable(HeroTurnTakerController decider, Func<Card, bool> cardCriteria, Func<Card, int> maxHP)
        {
            // maxHP is worked out per card, and decider makes any choice the engine needs.
            return GameController.MakeTargettable(decider, cardCriteria, maxHP, GetCardSource());
        }

        public IEnumerator RemoveTarget(Card card)
        {
            // This forwards the removal with this card's source.
            return GameController.RemoveTarget(card, GetCardSource());
        }

        #endregion Targets
    }
}
