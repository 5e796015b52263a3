using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Trigger helpers: start and end of turn triggers, damage modifying triggers, the ready-made
    /// responses cards hand to triggers, status effects, phase action counts, card properties kept
    /// in the journal, and the actions a card runs when it is destroyed.
    /// </summary>
    public partial class CardController
    {
        private List<ITrigger> _temporaryTriggers = new List<ITrigger>();

        private Dictionary<ITrigger, Func<TurnTakerController, bool>> _cannotDrawCardsCriteria = new Dictionary<ITrigger, Func<TurnTakerController, bool>>();

        #region Adding and removing triggers

        public ITrigger AddTrigger<T>(Func<T, bool> criteria, Func<T, IEnumerator> response, IEnumerable<TriggerType> types, TriggerTiming timing, IEnumerable<ActionDescription> actionDescriptions, bool isConditional = false, bool requireActionSuccess = true, bool? isActionOptional = null) where T : GameAction
        {
            Trigger<T> trigger = new Trigger<T>(GameController, criteria, response, types, timing, GetCardSource(), actionDescriptions, isConditional, requireActionSuccess, isActionOptional);
            return AddTrigger(trigger);
        }

        public ITrigger AddTrigger<T>(Func<T, bool> criteria, Func<T, IEnumerator> response, IEnumerable<TriggerType> types, TriggerTiming timing, bool isConditional, bool requireActionSuccess = true, bool? isActionOptional = null) where T : GameAction
        {
            return AddTrigger<T>(criteria, response, types, timing, ActionDescription.Unspecified, isConditional, requireActionSuccess, isActionOptional);
        }

        /// <summary>
        /// Removes this card's triggers that meet the criteria, or all of them when it is null.
        /// </summary>
        public void RemoveAllTriggers(Func<ITrigger, bool> criteria)
        {
            foreach (ITrigger trigger in GetTriggers().Where(t => criteria == null || criteria(t)).ToList())
            {
                RemoveTrigger(trigger);
            }
        }

        /// <summary>
        /// Marks an added trigger as temporary, so that RemoveTemporaryTriggers removes it.
        /// </summary>
        public ITrigger AddTemporaryTrigger(ITrigger trigger)
        {
            _temporaryTriggers.Add(trigger);
            return trigger;
        }

        public void RemoveTemporaryTriggers()
        {
            foreach (ITrigger trigger in _temporaryTriggers)
            {
                RemoveTrigger(trigger);
            }
            _temporaryTriggers.Clear();
        }

        #endregion Adding and removing triggers

        #region Start and end of turn

        public ITrigger AddStartOfTurnTrigger(TurnTaker turnTaker, Func<PhaseChangeAction, IEnumerator> response, TriggerType type, Func<PhaseChangeAction, bool> additionalCriteria = null)
        {
            return AddStartOfTurnTrigger(turnTaker, response, new TriggerType[] { type }, additionalCriteria);
        }

        public ITrigger AddStartOfTurnTrigger(TurnTaker turnTaker, Func<PhaseChangeAction, IEnumerator> response, IEnumerable<TriggerType> types, Func<PhaseChangeAction, bool> additionalCriteria = null)
        {
            return AddStartOfTurnTrigger(tt => tt == turnTaker, response, types, additionalCriteria);
        }

        public ITrigger AddStartOfTurnTrigger(Func<TurnTaker, bool> turnTakerCriteria, Func<PhaseChangeAction, IEnumerator> response, TriggerType type, Func<PhaseChangeAction, bool> additionalCriteria = null)
        {
            return AddStartOfTurnTrigger(turnTakerCriteria, response, new TriggerType[] { type }, additionalCriteria);
        }

        /// <summary>
        /// Responds once the game has entered the start phase of a turn taker that meets the
        /// criteria.
        /// </summary>
        public ITrigger AddStartOfTurnTrigger(Func<TurnTaker, bool> turnTakerCriteria, Func<PhaseChangeAction, IEnumerator> response, IEnumerable<TriggerType> types, Func<PhaseChangeAction, bool> additionalCriteria = null)
        {
            return AddTrigger<PhaseChangeAction>(p => p.ToPhase.IsStart && turnTakerCriteria(p.ToPhase.TurnTaker) && (additionalCriteria == null || additionalCriteria(p)), response, types, TriggerTiming.After);
        }

        public ITrigger AddEndOfTurnTrigger(TurnTaker turnTaker, Func<PhaseChangeAction, IEnumerator> response, TriggerType type, Func<PhaseChangeAction, bool> additionalCriteria = null)
        {
            return AddEndOfTurnTrigger(turnTaker, response, new TriggerType[] { type }, additionalCriteria);
        }

        public ITrigger AddEndOfTurnTrigger(TurnTaker turnTaker, Func<PhaseChangeAction, IEnumerator> response, IEnumerable<TriggerType> types, Func<PhaseChangeAction, bool> additionalCriteria = null)
        {
            return AddEndOfTurnTrigger(tt => tt == turnTaker, response, types, additionalCriteria);
        }

        public ITrigger AddEndOfTurnTrigger(Func<TurnTaker, bool> turnTakerCriteria, Func<PhaseChangeAction, IEnumerator> response, TriggerType type, Func<PhaseChangeAction, bool> additionalCriteria = null)
        {
            return AddEndOfTurnTrigger(turnTakerCriteria, response, new TriggerType[] { type }, additionalCriteria);
        }

        /// <summary>
        /// Responds once the game has entered the end phase of a turn taker that meets the
        /// criteria.
        /// </summary>
        public ITrigger AddEndOfTurnTrigger(Func<TurnTaker, bool> turnTakerCriteria, Func<PhaseChangeAction, IEnumerator> response, IEnumerable<TriggerType> types, Func<PhaseChangeAction, bool> additionalCriteria = null)
        {
            return AddTrigger<PhaseChangeAction>(p => p.ToPhase.IsEnd && turnTakerCriteria(p.ToPhase.TurnTaker) && (additionalCriteria == null || additionalCriteria(p)), response, types, TriggerTiming.After);
        }

        /// <summary>
        /// At the start of the turn taker's turn, the source deals damage to the targets that meet
        /// the criteria, picked as the target type says: all of them, the numberOfTargets with the
        /// highest or lowest HP from highestLowestRanking on, the character cards of the heroes
        /// with the most cards in play, or numberOfTargets chosen by the decision maker. A
        /// dynamicAmount, when given, takes the place of amount.
        /// </summary>
        public ITrigger AddDealDamageAtStartOfTurnTrigger(TurnTaker turnTaker, Card damageSource, Func<Card, bool> targetCriteria, TargetType targetType, int amount, DamageType damageType, bool isIrreducible = false, bool optional = false, int highestLowestRanking = 1, int numberOfTargets = 1, Func<PhaseChangeAction, bool> additionalCriteria = null, Func<Card, int?> dynamicAmount = null)
        {
            return AddStartOfTurnTrigger(turnTaker, p => DealDamageToTargetType(damageSource, targetCriteria, targetType, amount, damageType, isIrreducible, optional, highestLowestRanking, numberOfTargets, dynamicAmount), TriggerType.DealDamage, additionalCriteria);
        }

        /// <summary>
        /// As AddDealDamageAtStartOfTurnTrigger, at the end of the turn taker's turn.
        /// </summary>
        public ITrigger AddDealDamageAtEndOfTurnTrigger(TurnTaker turnTaker, Card damageSource, Func<Card, bool> targetCriteria, TargetType targetType, int amount, DamageType damageType, bool isIrreducible = false, bool optional = false, int highestLowestRanking = 1, int numberOfTargets = 1, Func<PhaseChangeAction, bool> additionalCriteria = null, Func<Card, int?> dynamicAmount = null)
        {
            return AddEndOfTurnTrigger(turnTaker, p => DealDamageToTargetType(damageSource, targetCriteria, targetType, amount, damageType, isIrreducible, optional, highestLowestRanking, numberOfTargets, dynamicAmount), TriggerType.DealDamage, additionalCriteria);
        }

        /// <summary>
        /// At the end of the turn taker's turn, the source deals that one target damage.
        /// </summary>
        public ITrigger AddDealDamageAtEndOfTurnTrigger(TurnTaker turnTaker, Card damageSource, Card target, int amount, DamageType damageType)
        {
            return AddEndOfTurnTrigger(turnTaker, p => GameController.DealDamage(damageSource, target, amount, damageType, cardSource: GetCardSource()), TriggerType.DealDamage);
        }

        private IEnumerator DealDamageToTargetType(Card damageSource, Func<Card, bool> targetCriteria, TargetType targetType, int amount, DamageType damageType, bool isIrreducible, bool optional, int highestLowestRanking, int numberOfTargets, Func<Card, int?> dynamicAmount)
        {
            Func<Card, int?> amountForTarget = dynamicAmount ?? (c => amount);
            if (targetType == TargetType.All)
            {
                yield return Run(GameController.DealDamage(DecisionMaker, damageSource, targetCriteria, amountForTarget, damageType, isIrreducible, optional, cardSource: GetCardSource()));
            }
            else if (targetType == TargetType.SelectTarget)
            {
                yield return Run(GameController.SelectTargetsAndDealDamage(DecisionMaker, damageSource, amountForTarget, damageType, () => numberOfTargets, optional, optional ? 0 : numberOfTargets, isIrreducible, additionalCriteria: targetCriteria, cardSource: GetCardSource()));
            }
            else
            {
                TargetInfo targetInfo;
                if (targetType == TargetType.MostCardsInPlay)
                {
                    targetInfo = new TargetInfo(MostFewestCards.MostCardsInPlay, () => highestLowestRanking, () => numberOfTargets, targetCriteria, null);
                }
                else
                {
                    targetInfo = new TargetInfo(targetType == TargetType.HighestHP ? HighestLowestHP.HighestHP : HighestLowestHP.LowestHP, highestLowestRanking, numberOfTargets, targetCriteria);
                }
                List<Card> targets = new List<Card>();
                yield return Run(targetInfo.GetTargets(GameController, targets, null, GetCardSource()));
                yield return Run(GameController.DealDamage(DecisionMaker, damageSource, c => targets.Contains(c) && targetCriteria(c), amountForTarget, damageType, isIrreducible, optional, cardSource: GetCardSource()));
            }
        }

        #endregion Start and end of turn

        #region Damage triggers

        public ITrigger AddReduceDamageTrigger(Func<DealDamageAction, bool> criteria, int? amount, Func<DealDamageAction, int> dynamicAmount = null)
        {
            return AddTrigger<DealDamageAction>(criteria, dd => GameController.ReduceDamage(dd, amount ?? dynamicAmount(dd), GetCardSource()), TriggerType.ReduceDamage, TriggerTiming.Before);
        }

        public ITrigger AddReduceDamageTrigger(Func<DealDamageAction, bool> criteria, Func<DealDamageAction, int> amount)
        {
            return AddReduceDamageTrigger(criteria, null, amount);
        }

        public ITrigger AddImmuneToDamageTrigger(Func<DealDamageAction, bool> criteria)
        {
            return AddTrigger<DealDamageAction>(criteria, ImmuneToDamageResponse, TriggerType.ImmuneToDamage, TriggerTiming.Before);
        }

        public ITrigger AddMakeDamageIrreducibleTrigger(Func<DealDamageAction, bool> criteria)
        {
            return AddTrigger<DealDamageAction>(criteria, dd => GameController.MakeDamageIrreducible(dd, GetCardSource()), TriggerType.MakeDamageIrreducible, TriggerTiming.Before);
        }

        public ITrigger AddChangeDamageTypeTrigger(Func<DealDamageAction, bool> criteria, DamageType damageType)
        {
            ChangeDamageTypeTrigger trigger = new ChangeDamageTypeTrigger(GameController, criteria, dd => GameController.ChangeDamageType(dd, damageType, GetCardSource()), new TriggerType[] { TriggerType.ChangeDamageType }, new DamageType[] { damageType }, GetCardSource());
            return AddTrigger(trigger);
        }

        /// <summary>
        /// Damage that meets the criteria is redirected to the new target; when optional, the
        /// decision maker is asked first.
        /// </summary>
        public ITrigger AddRedirectDamageTrigger(Func<DealDamageAction, bool> criteria, Card redirectTarget, bool optional = false)
        {
            return AddTrigger<DealDamageAction>(criteria, dd => RedirectDamageResponse(dd, redirectTarget, optional), TriggerType.RedirectDamage, TriggerTiming.Before);
        }

        private IEnumerator RedirectDamageResponse(DealDamageAction dealDamage, Card redirectTarget, bool optional)
        {
            if (optional)
            {
                YesNoCardDecision decision = new YesNoCardDecision(GameController, DecisionMaker, SelectionType.RedirectDamage, redirectTarget, dealDamage, GetCardSource());
                yield return Run(GameController.MakeDecisionAction(decision));
                if (!GameController.DidAnswerYes(decision))
                {
                    yield break;
                }
            }
            yield return Run(GameController.RedirectDamage(dealDamage, redirectTarget, GetCardSource()));
        }

        /// <summary>
        /// After damage that meets the criteria is dealt (at least minimumDamageDealt of it, when
        /// given), the source deals the card that dealt it damage, numberOfTimes times (once when
        /// null), provided that card meets the target criteria.
        /// </summary>
        public ITrigger AddCounterDamageTrigger(Func<DealDamageAction, bool> criteria, Card damageSource, int? minimumDamageDealt, int amount, DamageType damageType, Func<Card, bool> targetCriteria = null, bool isIrreducible = false, int? numberOfTimes = null)
        {
            // Damage the hitting-back card deals itself is not hit back, or it would answer itself
            // without end.
            Func<DealDamageAction, bool> fullCriteria = dd => criteria(dd) && dd.DidDealDamage && (minimumDamageDealt == null || dd.Amount >= minimumDamageDealt.Value) && dd.DamageSource != null && dd.DamageSource != damageSource && (targetCriteria == null || targetCriteria(dd.DamageSource));
            return AddTrigger<DealDamageAction>(fullCriteria, dd => CounterDamageResponse(dd, damageSource, amount, damageType, isIrreducible, numberOfTimes ?? 1), TriggerType.DealDamage, TriggerTiming.After);
        }

        private IEnumerator CounterDamageResponse(DealDamageAction dealDamage, Card damageSource, int amount, DamageType damageType, bool isIrreducible, int numberOfTimes)
        {
            for (int i = 0; i < numberOfTimes; i++)
            {
                yield return Run(GameController.DealDamage(damageSource, dealDamage.DamageSource, amount, damageType, isIrreducible, cardSource: GetCardSource()));
            }
        }

        /// <summary>
        /// Damage dealt by a card that meets the criteria is cancelled.
        /// </summary>
        public ITrigger AddCannotDealDamageTrigger(Func<Card, bool> criteria)
        {
            return AddTrigger<DealDamageAction>(dd => dd.DamageSource != null && criteria(dd.DamageSource), CancelResponse, TriggerType.CancelAction, TriggerTiming.Before);
        }

        /// <summary>
        /// When the criteria are met, the decision maker chooses: the source deals the target
        /// damage, or this card is destroyed.
        /// </summary>
        public ITrigger AddDealDamageOrDestroyThisCardTrigger(Func<PhaseChangeAction, bool> criteria, Card damageSource, Card target, int amount, DamageType damageType, bool isIrreducible = false)
        {
            return AddTrigger<PhaseChangeAction>(criteria, p => DealDamageOrDestroyThisCardResponse(damageSource, target, amount, damageType, isIrreducible), new TriggerType[] { TriggerType.DealDamage, TriggerType.DestroyCard }, TriggerTiming.After);
        }

        private IEnumerator DealDamageOrDestroyThisCardResponse(Card damageSource, Card target, int amount, DamageType damageType, bool isIrreducible)
        {
            Function[] choices = new Function[]
            {
                new Function(DecisionMaker, string.Format("{0} deals {1} {2} {3} damage.", damageSource.Title, target.Title, amount, damageType), SelectionType.DealDamage, () => GameController.DealDamage(damageSource, target, amount, damageType, isIrreducible, cardSource: GetCardSource())),
                new Function(DecisionMaker, "Destroy " + Card.Title + ".", SelectionType.DestroyCard, () => GameController.DestroyCard(this, cardSource: GetCardSource()))
            };
            SelectFunctionDecision decision = new SelectFunctionDecision(GameController, DecisionMaker, choices, false, cardSource: GetCardSource());
            yield return Run(GameController.SelectAndPerformFunction(decision));
        }

        #endregion Damage triggers

        #region Turn takers that cannot act

        public ITrigger CannotPlayCards(TurnTakerController turnTakerController, Func<Card, bool> cardCriteria = null)
        {
            return CannotPlayCards(ttc => ttc == turnTakerController, cardCriteria);
        }

        /// <summary>
        /// While this card's triggers are in play, plays by turn takers that meet the criteria (of
        /// cards that meet the card criteria, when given) are cancelled. Putting cards into play
        /// is not affected.
        /// </summary>
        public ITrigger CannotPlayCards(Func<TurnTakerController, bool> turnTakerCriteria, Func<Card, bool> cardCriteria = null)
        {
            return AddTrigger<PlayCardAction>(p => !p.IsPutIntoPlay && turnTakerCriteria(p.TurnTakerController) && (cardCriteria == null || cardCriteria(p.CardToPlay)), CancelResponse, TriggerType.CancelAction, TriggerTiming.Before);
        }

        public ITrigger CannotUsePowers(TurnTakerController turnTakerController)
        {
            return CannotUsePowers(ttc => ttc == turnTakerController);
        }

        /// <summary>
        /// While this card's triggers are in play, powers used by turn takers that meet the
        /// criteria are cancelled.
        /// </summary>
        public ITrigger CannotUsePowers(Func<TurnTakerController, bool> turnTakerCriteria)
        {
            return AddTrigger<UsePowerAction>(u => turnTakerCriteria(u.Power.TurnTakerController), CancelResponse, TriggerType.CancelAction, TriggerTiming.Before);
        }

        public ITrigger CannotDrawCards(TurnTakerController turnTakerController)
        {
            return CannotDrawCards(ttc => ttc == turnTakerController);
        }

        /// <summary>
        /// While this card's triggers are in play, draws by heroes whose controllers meet the
        /// criteria are cancelled.
        /// </summary>
        public ITrigger CannotDrawCards(Func<TurnTakerController, bool> turnTakerCriteria)
        {
            ITrigger trigger = AddTrigger<DrawCardAction>(d => turnTakerCriteria(GameController.FindTurnTakerController(d.HeroTurnTaker)), CancelResponse, TriggerType.CancelAction, TriggerTiming.Before);
            // Kept so that CanTurnTakerPerformAction answers for the draws this trigger cancels.
            _cannotDrawCardsCriteria.Add(trigger, turnTakerCriteria);
            return trigger;
        }

        #endregion Turn takers that cannot act

        #region Phase actions

        public ITrigger AddAdditionalPhaseActionTrigger(TurnTaker turnTaker, Phase phase, int amount)
        {
            return AddAdditionalPhaseActionTrigger(tt => tt == turnTaker, phase, amount);
        }

        /// <summary>
        /// Each time a turn taker that meets the criteria enters the phase, it may take amount more
        /// actions in it.
        /// </summary>
        public ITrigger AddAdditionalPhaseActionTrigger(Func<TurnTaker, bool> turnTakerCriteria, Phase phase, int amount)
        {
            return AddTrigger<PhaseChangeAction>(p => p.ToPhase.Phase == phase && turnTakerCriteria(p.ToPhase.TurnTaker), p => GameController.IncreasePhaseActionCount(p.ToPhase, amount, GetCardSource()), TriggerType.IncreasePhaseActionCount, TriggerTiming.After);
        }

        public IEnumerator AddAdditionalPhaseActionPlay(Phase phase, int amount)
        {
            return AddAdditionalPhaseActionPlay(TurnTaker, phase, amount);
        }

        public IEnumerator AddAdditionalPhaseActionPlay(TurnTaker turnTaker, Phase phase, int amount)
        {
            return AddAdditionalPhaseActionPlay(tt => tt == turnTaker, phase, amount);
        }

        /// <summary>
        /// The extra actions for the phase the game is in now, when it is that phase of a turn
        /// taker that meets the criteria: for a card entering play, whose trigger from
        /// AddAdditionalPhaseActionTrigger covers the phases entered later.
        /// </summary>
        public IEnumerator AddAdditionalPhaseActionPlay(Func<TurnTaker, bool> turnTakerCriteria, Phase phase, int amount)
        {
            TurnPhase activePhase = GameController.Game.ActiveTurnPhase;
            if (activePhase != null && activePhase.Phase == phase && turnTakerCriteria(activePhase.TurnTaker))
            {
                yield return Run(GameController.IncreasePhaseActionCount(activePhase, amount, GetCardSource()));
            }
        }

        /// <summary>
        /// The turn taker may take numberToAllow more actions in the phase this turn: at once when
        /// the game is in that phase now, else through a status effect that ends with the turn.
        /// </summary>
        public IEnumerator AdditionalPhaseActionThisTurn(TurnTaker turnTaker, Phase phase, int numberToAllow, bool showMessage = false)
        {
            TurnPhase activePhase = GameController.Game.ActiveTurnPhase;
            if (activePhase.TurnTaker == turnTaker && activePhase.Phase == phase)
            {
                yield return Run(GameController.IncreasePhaseActionCount(activePhase, numberToAllow, GetCardSource()));
            }
            else
            {
                IncreasePhaseActionCountStatusEffect effect = new IncreasePhaseActionCountStatusEffect(numberToAllow);
                effect.ToTurnPhaseCriteria.Phase = phase;
                effect.ToTurnPhaseCriteria.TurnTaker = turnTaker;
                effect.UntilThisTurnIsOver(GameController.Game);
                yield return Run(AddStatusEffect(effect, showMessage));
            }
        }

        /// <summary>
        /// This turn, the number of actions in the turn taker's phase is the number of cards that
        /// meet the criteria: at once when the game is in that phase now, else through a status
        /// effect that ends with the turn.
        /// </summary>
        public IEnumerator SetPhaseActionCountThisTurn(TurnTaker turnTaker, Phase phase, CardCriteria cardCriteria)
        {
            TurnPhase activePhase = GameController.Game.ActiveTurnPhase;
            if (activePhase.TurnTaker == turnTaker && activePhase.Phase == phase)
            {
                yield return Run(GameController.SetPhaseActionCountBasedOnNumberOfMatchingCards(activePhase, cardCriteria, GetCardSource()));
            }
            else
            {
                SetPhaseActionCountBaseStatusEffect effect = new SetPhaseActionCountBaseStatusEffect();
                effect.ToTurnPhaseCriteria.Phase = phase;
                effect.ToTurnPhaseCriteria.TurnTaker = turnTaker;
                effect.AmountBasedOnNumberOfMatchingCardsCriteria = cardCriteria;
                effect.UntilThisTurnIsOver(GameController.Game);
                yield return Run(AddStatusEffect(effect));
            }
        }

        public IEnumerator PreventPhaseAction(TurnPhase phase, bool showMessage = false)
        {
            if (showMessage)
            {
                yield return Run(GameController.SendMessageAction(string.Format("{0} prevents {1}'s {2} phase.", Card.Title, phase.TurnTaker.Name, phase.Phase), Priority.Medium, GetCardSource()));
            }
            yield return Run(GameController.PreventPhaseAction(phase, GetCardSource()));
        }

        #endregion Phase actions

        #region Status effects

        public IEnumerator AddStatusEffect(StatusEffect effect, bool showMessage = true)
        {
            return GameController.AddStatusEffect(effect, showMessage, GetCardSource());
        }

        /// <summary>
        /// Damage dealt to the target is irreducible until the given phase of the turn taker's
        /// next turn, or until the target leaves play.
        /// </summary>
        public IEnumerator AddMakeDamageIrreducibleStatusEffect(Card target, TurnTaker turnTaker, Phase phase = Phase.Start)
        {
            MakeDamageIrreducibleStatusEffect effect = new MakeDamageIrreducibleStatusEffect();
            effect.TargetCriteria.IsSpecificCard = target;
            effect.UntilStartOfNextTurn(turnTaker);
            effect.ToTurnPhaseExpiryCriteria.Phase = phase;
            effect.UntilCardLeavesPlay(target);
            return AddStatusEffect(effect);
        }

        /// <summary>
        /// The target of the damage cannot deal damage until the start of the next turn.
        /// </summary>
        public IEnumerator TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse(DealDamageAction dealDamage)
        {
            CannotDealDamageStatusEffect effect = new CannotDealDamageStatusEffect();
            effect.SourceCriteria.IsSpecificCard = dealDamage.Target;
            effect.ToTurnPhaseExpiryCriteria.Phase = Phase.Start;
            effect.UntilCardLeavesPlay(dealDamage.Target);
            return AddStatusEffect(effect);
        }

        /// <summary>
        /// Damage dealt by the target of the damage is reduced by 1 until the start of this card's
        /// owner's next turn.
        /// </summary>
        public IEnumerator ReduceDamageDealtByThatTargetBy1UntilTheStartOfYourNextTurnResponse(DealDamageAction dealDamage)
        {
            ReduceDamageStatusEffect effect = new ReduceDamageStatusEffect(1);
            effect.SourceCriteria.IsSpecificCard = dealDamage.Target;
            effect.UntilStartOfNextTurn(TurnTaker);
            effect.UntilCardLeavesPlay(dealDamage.Target);
            return AddStatusEffect(effect);
        }

        #endregion Status effects

        #region Responses

        public IEnumerator CancelAction(GameAction action, bool showOutput = true, bool isPreventEffect = false)
        {
            return GameController.CancelAction(action, GetCardSource(), showOutput);
        }

        public IEnumerator CancelResponse(GameAction action)
        {
            return CancelAction(action);
        }

        public IEnumerator ImmuneToDamageResponse(DealDamageAction dealDamage)
        {
            return GameController.ImmuneToDamage(dealDamage, GetCardSource());
        }

        public IEnumerator DestroyThisCardResponse(GameAction action)
        {
            return GameController.DestroyCard(this, actionSource: action, cardSource: GetCardSource());
        }

        /// <summary>
        /// The decision maker may destroy this card.
        /// </summary>
        public IEnumerator YouMayDestroyThisCardResponse(GameAction action)
        {
            return GameController.DestroyCard(DecisionMaker, this, true, cardSource: GetCardSource());
        }

        public IEnumerator FlipThisCharacterCardResponse(GameAction action)
        {
            return GameController.FlipCard(this, action, GetCardSource());
        }

        public IEnumerator PlayTheTopCardOfTheVillainDeckResponse(GameAction action = null)
        {
            return GameController.PlayTopCard(GameController.FindVillainTurnTakerController(), false, GetCardSource());
        }

        public IEnumerator PlayTheTopCardOfTheVillainDeckWithMessageResponse(GameAction action)
        {
            yield return Run(GameController.SendMessageAction(Card.Title + " plays the top card of the villain deck.", Priority.Medium, GetCardSource()));
            yield return Run(PlayTheTopCardOfTheVillainDeckResponse(action));
        }

        public IEnumerator PlayTheTopCardOfTheEnvironmentDeckResponse(GameAction action)
        {
            return GameController.PlayTopCard(GameController.FindEnvironmentTurnTakerController(), false, GetCardSource());
        }

        public IEnumerator PlayTheTopCardOfTheEnvironmentDeckWithMessageResponse(GameAction action)
        {
            yield return Run(GameController.SendMessageAction(Card.Title + " plays the top card of the environment deck.", Priority.Medium, GetCardSource()));
            yield return Run(PlayTheTopCardOfTheEnvironmentDeckResponse(action));
        }

        /// <summary>
        /// Each active hero may discard a card; if at least one card was discarded, this card is
        /// destroyed.
        /// </summary>
        public IEnumerator EachPlayerMayDiscardOneCardToDestroyThisCardResponse(GameAction action)
        {
            List<SelectCardDecision> discards = new List<SelectCardDecision>();
            foreach (HeroTurnTakerController hero in GameController.FindHeroTurnTakerControllers().Where(h => !h.HeroTurnTaker.IsIncapacitatedOrOutOfGame).ToList())
            {
                yield return Run(GameController.SelectAndDiscardCard(hero, true, null, discards, GetCardSource()));
            }
            if (discards.Any(d => d.SelectedCard != null))
            {
                yield return Run(GameController.DestroyCard(this, cardSource: GetCardSource()));
            }
        }

        /// <summary>
        /// One hero may discard a card; if they do, this card is destroyed.
        /// </summary>
        public IEnumerator OnePlayerMayDiscardOneCardToDestroyThisCardResponse(GameAction action)
        {
            List<SelectCardDecision> discards = new List<SelectCardDecision>();
            yield return Run(GameController.SelectHeroToDiscardCard(DecisionMaker, true, true, storedResultsCard: discards, cardSource: GetCardSource()));
            if (discards.Any(d => d.SelectedCard != null))
            {
                yield return Run(GameController.DestroyCard(this, cardSource: GetCardSource()));
            }
        }

        /// <summary>
        /// The hero whose turn is starting may skip the rest of their turn; if they do, this card
        /// is destroyed and the game moves on to the next turn.
        /// </summary>
        public IEnumerator SkipTheirTurnToDestroyThisCardResponse(PhaseChangeAction phaseChange)
        {
            HeroTurnTakerController hero = GameController.FindHeroTurnTakerController(phaseChange.ToPhase.TurnTaker.ToHero());
            YesNoDecision decision = new YesNoDecision(GameController, hero, SelectionType.SkipTurn, gameAction: phaseChange, cardSource: GetCardSource());
            yield return Run(GameController.MakeDecisionAction(decision));
            if (GameController.DidAnswerYes(decision))
            {
                yield return Run(GameController.DestroyCard(this, cardSource: GetCardSource()));
                yield return Run(GameController.SkipToNextTurn(GetCardSource()));
            }
        }

        #endregion Responses

        #region When destroyed or leaving play

        public ITrigger AddWhenDestroyedTrigger(Func<DestroyCardAction, IEnumerator> response, TriggerType type)
        {
            return AddWhenDestroyedTrigger(response, new TriggerType[] { type });
        }

        /// <summary>
        /// Responds after this card is destroyed. The trigger also declares DestroyCard, which is
        /// how DestroyCardAction knows to keep this card's triggers until it has responded.
        /// </summary>
        public ITrigger AddWhenDestroyedTrigger(Func<DestroyCardAction, IEnumerator> response, IEnumerable<TriggerType> types)
        {
            return AddTrigger<DestroyCardAction>(d => d.CardToDestroy == this && d.WasCardDestroyed, response, types.Union(new TriggerType[] { TriggerType.DestroyCard }).ToList(), TriggerTiming.After);
        }

        /// <summary>
        /// Responds when this card leaves play: after it is destroyed, or as it is moved out of
        /// play (its triggers go as the move happens).
        /// </summary>
        public void AddWhenLeavesPlayTrigger(Func<GameAction, IEnumerator> response, TriggerType type)
        {
            AddWhenDestroyedTrigger(d => response(d), type);
            AddTrigger<MoveCardAction>(m => m.CardToMove == Card && Card.IsInPlayAndNotUnderCard && !m.Destination.IsInPlay, m => response(m), type, TriggerTiming.Before);
        }

        public void AddDestroyAction(Func<IEnumerator> action)
        {
            AddBeforeDestroyAction(action);
        }

        #endregion When destroyed or leaving play

        #region Card properties

        /// <summary>
        /// Only actions that really happen count: none during a pretend or preview run.
        /// </summary>
        public bool IsRealAction()
        {
            return GameController.RealMode;
        }

        public void AddCardPropertyJournalEntry(string key, bool? value)
        {
            Journal.RecordCardProperties(Card, key, value);
        }

        public bool? GetCardPropertyJournalEntryBoolean(string key)
        {
            return Journal.GetCardPropertiesBoolean(Card, key);
        }

        public void SetCardPropertyToTrueIfRealAction(string key)
        {
            if (IsRealAction())
            {
                AddCardPropertyJournalEntry(key, true);
            }
        }

        /// <summary>
        /// Whether the key was set to true this turn for this card, or for a card whose entry
        /// meets the criteria when they are given.
        /// </summary>
        public bool HasBeenSetToTrueThisTurn(string key, Func<CardPropertiesJournalEntry, bool> cardCriteria = null)
        {
            return Journal.CardPropertiesEntriesThisTurn(e => (cardCriteria != null ? cardCriteria(e) : e.Card == Card) && e.Key == key && e.BoolValue == true).Any();
        }

        public bool HasBeenSetToTrueThisRound(string key)
        {
            return Journal.CardPropertiesEntriesThisRound(e => e.Card == Card && e.Key == key && e.BoolValue == true).Any();
        }

        #endregion Card properties
    }
}
