/*
 * Supplies GameController helpers: running nested routines, finding controllers, cards and
 * targets, moving to the next turn phase, wrapping single actions in DoAction, removing triggers
 * and inhibitors, notifying listeners, applying player auto-decision policies and building damage
 * text. Most action helpers build one action, using its CardSource constructor when a card source
 * is given and its GameController constructor otherwise, and return DoAction's routine for it.
 * Helpers that chain steps yield each step through Run, so the same code works whether or not
 * Unity coroutines are in use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Running nested routines, finding controllers and cards, the turn's phases, and the small
    /// actions the other pieces of GameController call.
    /// </summary>
    public partial class GameController
    {
        #region Coroutines

        /// <summary>
        /// Runs a routine to its end at once, stepping into every routine it yields (each to its
        /// end before the one that yielded it goes on). With forceFastCoroutines set, nested
        /// routines run with ForceFastCoroutines set that way and it is put back afterwards.
        /// </summary>
        public void ExhaustCoroutine(IEnumerator coroutine, bool? forceFastCoroutines = null)
        {
            // A null routine returns at once and leaves ForceFastCoroutines untouched.
            if (coroutine == null)
            {
                return;
            }
            // Saved before any change so the finally block can restore it even when a nested
            // routine throws.
            bool previous = ForceFastCoroutines;
            if (forceFastCoroutines.HasValue)
            {
                ForceFastCoroutines = forceFastCoroutines.Value;
            }
            try
            {
                // An explicit stack replaces recursion: the top entry is always the innermost
                // routine still running, so deep nesting does not grow the call stack.
                Stack<IEnumerator> running = new Stack<IEnumerator>();
                running.Push(coroutine);
                while (running.Count > 0)
                {
                    IEnumerator current = running.Peek();
                    // Each pass steps only the innermost routine. A yielded value that is not an
                    // IEnumerator, such as null, is dropped, and the same routine is stepped on
                    // the next pass.
                    if (current.MoveNext())
                    {
                        IEnumerator nested = current.Current as IEnumerator;
                        if (nested != null)
                        {
                            // The child is stepped before its parent resumes. If A yields B and B
                            // yields null twice, B runs to its end, then A continues after its
                            // yield.
                            running.Push(nested);
                        }
                    }
                    else
                    {
                        // A finished routine is popped, so its parent resumes from the point where
                        // it yielded.
                        running.Pop();
                    }
                }
            }
            finally
            {
                // Restored only when this call overrode it. A call without the argument keeps any
                // value set inside the routines.
                if (forceFastCoroutines.HasValue)
                {
                    ForceFastCoroutines = previous;
                }
            }
        }

        /// <summary>
        /// Gives chained routines one way to run a step. Under Unity, the step goes to
        /// StartCoroutine and its result is yielded. Otherwise, the step is run to its end here and
        /// one null is yielded, so the caller still gets a step.
        /// </summary>
        private IEnumerator Run(IEnumerator coroutine)
        {
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(coroutine);
            }
            else
            {
                ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

        #endregion Coroutines

        #region Finders

        public IEnumerable<CardController> GetAllCardControllers()
        {
            // Flattens every turn taker's card controllers in turn taker order; recomputed on each
            // call.
            return TurnTakerControllers.SelectMany(ttc => ttc.CardControllers);
        }

        public IEnumerable<Card> GetAllCards()
        {
            return Game.GetAllCards();
        }

        public CardController FindCardController(Card card)
        {
            if (card == null)
            {
                return null;
            }
            // Searches only the owning turn taker's controllers. The result is null when the card
            // is null or its owner has no controller.
            TurnTakerController owner = FindTurnTakerController(card.Owner);
            return owner != null ? owner.FindCardController(card) : null;
        }

        public CardController FindCardController(string identifier)
        {
            // Compares identifiers only, so among copies of a card the first controller found is
            // returned.
            return GetAllCardControllers().FirstOrDefault(cc => cc.Card.Identifier == identifier);
        }

        public IEnumerable<CardController> FindCardControllersWhere(Func<Card, bool> criteria, bool realCardsOnly = true)
        {
            // ToList makes a snapshot: criteria runs once per controller here, and later card
            // moves do not change the result.
            return GetAllCardControllers().Where(cc => (!realCardsOnly || cc.Card.IsRealCard) && criteria(cc.Card)).ToList();
        }

        public IEnumerable<Card> FindCardsWhere(Func<Card, bool> criteria, bool realCardsOnly = true)
        {
            return GetAllCards().Where(c => (!realCardsOnly || c.IsRealCard) && criteria(c)).ToList();
        }

        public IEnumerable<Card> FindCardsWhere(LinqCardCriteria criteria, bool realCardsOnly = true)
        {
            return FindCardsWhere(criteria.Criteria, realCardsOnly);
        }

        public IEnumerable<Card> FindTargetsInPlay(Func<Card, bool> criteria = null)
        {
            // Keeps only targets in play that are not under another card; a null criteria accepts
            // all of them.
            return FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.IsTarget && (criteria == null || criteria(c)));
        }

        public TurnTakerController FindTurnTakerController(TurnTaker turnTaker)
        {
            return TurnTakerControllers.FirstOrDefault(ttc => ttc.TurnTaker == turnTaker);
        }

        public TurnTakerController FindTurnTakerController(string identifier)
        {
            return TurnTakerControllers.FirstOrDefault(ttc => ttc.TurnTaker.Identifier == identifier);
        }

        public HeroTurnTakerController FindHeroTurnTakerController(HeroTurnTaker hero)
        {
            // Null when no controller matches or the match is not a hero controller.
            return FindTurnTakerController(hero) as HeroTurnTakerController;
        }

        public IEnumerable<HeroTurnTakerController> FindHeroTurnTakerControllers()
        {
            return TurnTakerControllers.OfType<HeroTurnTakerController>();
        }

        public TurnTakerController FindVillainTurnTakerController()
        {
            return TurnTakerControllers.FirstOrDefault(ttc => ttc.TurnTaker.IsVillain);
        }

        public TurnTakerController FindEnvironmentTurnTakerController()
        {
            return TurnTakerControllers.FirstOrDefault(ttc => ttc.TurnTaker.IsEnvironment);
        }

        public IEnumerable<TurnTaker> FindTurnTakersWhere(Func<TurnTaker, bool> criteria)
        {
            return AllTurnTakers.Where(criteria).ToList();
        }

        public IEnumerable<Card> GetAllCardsInHand(HeroTurnTakerController hero)
        {
            return hero.HeroTurnTaker.Hand.Cards.ToList();
        }

        /// <summary>
        /// The targets with the highest HP that meet the criteria, from the given ranking on (1 is
        /// the highest), numberOfTargets of them; ties are taken in play order.
        /// </summary>
        public IEnumerator FindTargetsWithHighestHitPoints(int ranking, int numberOfTargets, Func<Card, bool> criteria, List<Card> storedResults, GameAction gameAction = null, LinqCardCriteria evenIfCannotDealDamage = null, CardSource cardSource = null)
        {
            // Sorts by HP from highest, breaks ties by lower PlayIndex, skips ranking - 1 and
            // takes numberOfTargets. Example: HP 10, 7 (index 4) and 7 (index 2) with ranking 2
            // and one target gives the 7 at index 2. Results are appended to storedResults, not
            // replacing it.
            storedResults.AddRange(FindTargetsInPlay(criteria).OrderByDescending(c => c.HitPoints.Value).ThenBy(c => c.PlayIndex).Skip(ranking - 1).Take(numberOfTargets));
            // Being an iterator, the body above runs only when the routine is stepped, so
            // storedResults is filled only after the caller runs it.
            yield break;
        }

        public IEnumerator FindTargetsWithLowestHitPoints(int ranking, int numberOfTargets, Func<Card, bool> criteria, List<Card> storedResults, GameAction gameAction = null, LinqCardCriteria evenIfCannotDealDamage = null, CardSource cardSource = null)
        {
            // Mirror of the highest search, with HP ascending; ties still go to the lower
            // PlayIndex first.
            storedResults.AddRange(FindTargetsInPlay(criteria).OrderBy(c => c.HitPoints.Value).ThenBy(c => c.PlayIndex).Skip(ranking - 1).Take(numberOfTargets));
            yield break;
        }

        public bool DoAnyTriggersRespondToAction(GameAction action)
        {
            // True when at least one registered trigger matches the action's type and criteria.
            return _triggerManager.GetTriggers(t => t.DoesMatchTypeAndCriteria(action)).Any();
        }

        #endregion Finders

        #region Turn phases

        /// <summary>
        /// Moves the game on to the next phase: the one a card set as the next, or else the next in
        /// turn order.
        /// </summary>
        public IEnumerator EnterNextTurnPhase()
        {
            // The ?? falls back to the normal phase order only when no override is set.
            TurnPhase next = Game.OverrideNextTurnPhase ?? Game.FindNextTurnPhase();
            return SetTurnPhase(next);
        }

        public IEnumerator PreventPhaseAction(TurnPhase phase, CardSource cardSource = null)
        {
            return DoAction(cardSource != null ? new PreventPhaseAction(cardSource, phase) : new PreventPhaseAction(this, phase));
        }

        #endregion Turn phases

        #region Actions

        public IEnumerator PlayCard(TurnTakerController turnTakerController, Card cardToPlay, bool isPutIntoPlay = false, bool? optional = null, bool showMessage = false, CardSource cardSource = null, TurnTaker responsibleTurnTaker = null)
        {
            // With no card, nothing is shown and no action is made.
            if (cardToPlay == null)
            {
                yield break;
            }
            if (turnTakerController == null)
            {
                // Defaults to the controller of the card's owner, which also becomes the
                // responsible turn taker unless one was given.
                turnTakerController = FindTurnTakerController(cardToPlay.Owner);
            }
            if (responsibleTurnTaker == null)
            {
                responsibleTurnTaker = turnTakerController.TurnTaker;
            }
            if (showMessage)
            {
                // The message is sent before the play action runs.
                string text = string.Format(isPutIntoPlay ? "{0} puts {1} into play." : "{0} plays {1}.", turnTakerController.Name, cardToPlay.Title);
                yield return Run(SendMessageAction(text, Priority.Medium, cardSource));
            }
            PlayCardAction action = cardSource != null
                ? new PlayCardAction(cardSource, turnTakerController, cardToPlay, isPutIntoPlay, responsibleTurnTaker)
                : new PlayCardAction(this, turnTakerController, cardToPlay, isPutIntoPlay, responsibleTurnTaker);
            yield return Run(DoAction(action));
            // Called after the play action's routine has finished, with the card source and
            // Phase.PlayCard.
            IncreasePhaseActionUsedCountIfApplicable(cardSource, Phase.PlayCard);
        }

        /// <summary>
        /// Plays the card only when the rules allow it now; wasPlayed[0], when given, says whether
        /// it was.
        /// </summary>
        public IEnumerator PlayCardIfAble(TurnTakerController turnTakerController, Card cardToPlay, bool[] wasPlayed = null, bool isPutIntoPlay = false, CardSource cardSource = null)
        {
            // Asked once before playing; wasPlayed reports this check, so true means the play was
            // attempted.
            bool able = CanPlayCard(FindCardController(cardToPlay), isPutIntoPlay) == CanPlayCardResult.CanPlay;
            if (wasPlayed != null)
            {
                // A single-element array lets the iterator hand a result back, since iterator
                // methods cannot have out parameters.
                wasPlayed[0] = able;
            }
            if (able)
            {
                yield return Run(PlayCard(turnTakerController, cardToPlay, isPutIntoPlay, cardSource: cardSource));
            }
        }

        /// <summary>
        /// Plays the top card of a turn taker's deck, first shuffling the trash into an empty deck.
        /// </summary>
        public IEnumerator PlayTopCard(TurnTakerController turnTakerController, bool isPutIntoPlay = false, CardSource cardSource = null)
        {
            Location deck = turnTakerController.TurnTaker.Deck;
            // Reshuffles only into an empty deck, and only when the trash has cards; if both are
            // empty, nothing is played.
            if (deck.IsEmpty && turnTakerController.TurnTaker.Trash.HasCards)
            {
                yield return Run(ShuffleTrashIntoDeck(turnTakerController, true, cardSource));
            }
            // Checked again after the shuffle, so a deck refilled from the trash is played from.
            if (deck.HasCards)
            {
                yield return Run(PlayCard(turnTakerController, deck.TopCard, isPutIntoPlay, cardSource: cardSource));
            }
        }

        public IEnumerator GameOver(EndingResult endingResult, string endingText, CardSource cardSource = null)
        {
            GameOverAction action = cardSource != null
                ? new GameOverAction(cardSource, endingResult, endingText)
                : new GameOverAction(this, endingResult, endingText);
            return DoAction(action);
        }

        public IEnumerator GainHP(Card hpGainer, int? amount, bool? optional = null, List<GainHPAction> storedResults = null, CardSource cardSource = null)
        {
            GainHPAction action = cardSource != null
                ? new GainHPAction(cardSource, hpGainer, amount)
                : new GainHPAction(this, hpGainer, amount);
            // Added before the action runs, so the caller holds it and can read
            // AmountActuallyGained once the returned routine has finished.
            if (storedResults != null)
            {
                storedResults.Add(action);
            }
            return DoAction(action);
        }

        public IEnumerator RedirectDamage(DealDamageAction dealDamage, Card newTarget, CardSource cardSource = null)
        {
            RedirectDamageAction action = cardSource != null
                ? new RedirectDamageAction(cardSource, dealDamage, newTarget)
                : new RedirectDamageAction(this, dealDamage, newTarget);
            return DoAction(action);
        }

        public IEnumerator ReduceDamage(DealDamageAction dealDamage, int amountToReduce, CardSource cardSource = null)
        {
            ReduceDamageAction action = cardSource != null
                ? new ReduceDamageAction(cardSource, dealDamage, amountToReduce)
                : new ReduceDamageAction(this, dealDamage, amountToReduce);
            return DoAction(action);
        }

        public IEnumerator FlipCard(CardController cardToFlip, GameAction actionSource = null, CardSource cardSource = null)
        {
            FlipCardAction action = cardSource != null
                ? new FlipCardAction(cardSource, cardToFlip, actionSource)
                : new FlipCardAction(this, cardToFlip, actionSource);
            return DoAction(action);
        }

        public IEnumerator TargetEntersPlay(Card target, CardSource cardSource = null)
        {
            TargetEntersPlayAction action = cardSource != null
                ? new TargetEntersPlayAction(cardSource, target)
                : new TargetEntersPlayAction(this, target);
            return DoAction(action);
        }

        public IEnumerator DealDamageAfterUsePower(CardSource cardSource, DealDamageAfterUsePowerStatusEffect effect)
        {
            // The hero controller is needed only for the path that selects targets.
            HeroTurnTakerController hero = FindHeroTurnTakerController(effect.Hero);
            if (effect.Target != null)
            {
                // A status effect with a fixed target deals its damage directly, without a choice.
                return DealDamage(effect.DamageSource, effect.Target, effect.Amount, effect.DamageType, effect.IsIrreducible, cardSource: cardSource);
            }
            // Otherwise, the hero selects targets. The target count function gives
            // NumberOfTargets, or 1 when that is null.
            return SelectTargetsAndDealDamage(hero, effect.DamageSource, c => effect.Amount, effect.DamageType, () => effect.NumberOfTargets ?? 1, false, effect.NumberOfTargets, effect.IsIrreducible, cardSource: cardSource);
        }

        /// <summary>
        /// The hero discards every card in their hand, one decision at a time unless the hand's
        /// order does not matter to the player.
        /// </summary>
        public IEnumerator DiscardHand(HeroTurnTakerController hero, bool optional, List<Card> storedResults, CardSource cardSource)
        {
            List<SelectCardDecision> decisions = new List<SelectCardDecision>();
            // The hand's size is read once at the start. When optional, as few as zero cards may
            // be discarded; otherwise every card in hand must be.
            yield return Run(SelectAndDiscardCards(hero, hero.NumberOfCardsInHand, optional, optional ? 0 : hero.NumberOfCardsInHand, decisions, true, cardSource: cardSource));
            if (storedResults != null)
            {
                // Only decisions that picked a card are reported; skipped choices leave
                // SelectedCard null.
                storedResults.AddRange(decisions.Where(d => d.SelectedCard != null).Select(d => d.SelectedCard));
            }
        }

        /// <summary>
        /// The hero chooses a card to discard among those the decision offers.
        /// </summary>
        public IEnumerator DiscardCards(DiscardCardsDecision decision)
        {
            // The decision is made first. If nothing is chosen, SelectedCard stays null and no
            // discard follows.
            yield return Run(MakeDecisionAction(decision));
            if (decision.SelectedCard != null)
            {
                // The decision itself is passed to the discard as its decision source.
                yield return Run(DiscardCard(decision.HeroTurnTakerController, decision.SelectedCard, new IDecision[] { decision }, cardSource: decision.CardSource));
            }
        }

        public IEnumerator SelectAndDestroyCard(HeroTurnTakerController hero, LinqCardCriteria cardCriteria, bool optional, List<DestroyCardAction> storedResults = null, CardSource cardSource = null)
        {
            // One card. The required count is 0 when optional and 1 otherwise.
            return SelectAndDestroyCards(hero, cardCriteria, 1, optional, optional ? 0 : 1, null, storedResults, cardSource);
        }

        #endregion Actions

        #region Triggers and inhibitors

        public void RemoveTrigger(ITrigger trigger)
        {
            // Only marks the trigger; when it is actually removed is up to the trigger manager.
            _triggerManager.MarkForRemoval(trigger);
        }

        public void RemoveTriggers(Func<ITrigger, bool> criteria)
        {
            _triggerManager.MarkForRemoval(criteria);
        }

        public void RemoveInhibitor(CardController cardController)
        {
            // Removing an inhibitor also drops its exceptions; RemoveInhibitorException removes
            // only the exception.
            _inhibitors.Remove(cardController);
            _inhibitorExceptions.Remove(cardController);
        }

        public void RemoveInhibitorException(CardController cardController)
        {
            _inhibitorExceptions.Remove(cardController);
        }

        #endregion Triggers and inhibitors

        #region Notifications

        public IEnumerator NotifyWillPerformAction(GameAction action)
        {
            return NotifyListeners(OnWillPerformActionInvoker, action);
        }

        public IEnumerator NotifyWillApplyActionChanges(GameAction action)
        {
            return NotifyListeners(OnWillApplyActionChangesInvoker, action);
        }

        private IEnumerator NotifyListeners(GameControllerActionEvent listeners, GameAction action)
        {
            // With no subscribers, the routine ends without yielding.
            if (listeners != null)
            {
                // Each subscriber is called separately so that every routine it returns is run in
                // turn. Invoking the multicast delegate directly would return only the last
                // subscriber's routine.
                foreach (GameControllerActionEvent actionEvent in listeners.GetInvocationList())
                {
                    yield return Run(actionEvent(action));
                }
            }
        }

        #endregion Notifications

        #region Player policies

        public bool ShouldAutoGainHP(Func<Card, bool> targetCriteria = null, int? amount = null)
        {
            // Under Smart, decides automatically when every matching target in play can take the
            // full amount without passing its maximum, so order cannot matter, or when criteria or
            // amount is missing. Example: 8 of 10 HP with amount 2 qualifies; 9 of 10 does not.
            return ShouldAuto(PlayerPolicies.AutoDecideGainHPOrder, () => targetCriteria == null || amount == null || FindTargetsInPlay(targetCriteria).All(c => c.HitPoints + amount <= c.MaximumHitPoints));
        }

        public bool ShouldAutoMakeTargets()
        {
            // Under Smart, target creation is always automatic.
            return ShouldAuto(PlayerPolicies.AutoMakeTargets, () => true);
        }

        public bool ShouldAutoDiscardHand()
        {
            return ShouldAuto(PlayerPolicies.AutoDecideHandDiscardOrder, () => true);
        }

        /// <summary>
        /// Always and Never decide alone; Smart decides automatically only when the order or the
        /// choice cannot change the outcome.
        /// </summary>
        private bool ShouldAuto(AlwaysSmartNever policy, Func<bool> smartCondition)
        {
            if (policy == AlwaysSmartNever.Always)
            {
                return true;
            }
            if (policy == AlwaysSmartNever.Never)
            {
                return false;
            }
            // The Smart condition is evaluated only here, and only for a Smart policy.
            return smartCondition();
        }

        /// <summary>
        /// Whether drawing that many cards would run through the deck and shuffle in the trash.
        /// </summary>
        public bool WillDrawCauseReshuffle(HeroTurnTaker hero, int numberOfCards)
        {
            // Example: with 2 cards in the deck, drawing 3 reshuffles only if the trash has cards;
            // drawing exactly 2 never does.
            return hero.Deck.NumberOfCards < numberOfCards && hero.Trash.HasCards;
        }

        #endregion Player policies

        #region Damage text

        public void LogPreDamageMessageForDynamicAmounts(CardSource cardSource, Card source, DamageType damageType, bool isIrreducible, int? requiredTargets, bool optional, Func<Card, bool> additionalCriteria, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation)
        {
            // A null source reads as Nobody, and a null required count reads as "any number of";
            // the other parameters are not part of the text.
            Log.Debug(LogName.ActionInfo, string.Format("{0} is about to deal {1}{2} damage to {3} target(s){4}.", source != null ? source.Title : "Nobody", isIrreducible ? "irreducible " : "", damageType, requiredTargets.HasValue ? requiredTargets.Value.ToString() : "any number of", optional ? ", optionally" : ""));
        }

        /// <summary>
        /// The extra text a damage target decision shows: who deals what damage.
        /// </summary>
        public string GetDamageTargetCriteria(Card source, Func<Card, int?> amount, DamageType damageType, bool isIrreducible, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation, CardSource cardSource, TargetInfo damageSourceInfo)
        {
            string who = source != null ? source.Title : "Nobody";
            // The text names the source, irreducibility and damage type, but not the amount.
            return string.Format("{0} deals {1}{2} damage.", who, isIrreducible ? "irreducible " : "", damageType);
        }

        #endregion Damage text
    }
}
