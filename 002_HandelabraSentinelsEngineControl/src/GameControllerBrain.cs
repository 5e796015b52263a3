/*
 * Carries out common gameplay steps for the game controller as coroutines: ranking turn takers by
 * a value with player tie-breaking, checking whether the highest or lowest hit points among
 * targets is unique, previewing damage, discarding, drawing, and running a game action through its
 * notification and trigger stages. Most methods build an action or decision and pass it to
 * DoAction or a selection helper. Results go back through caller-supplied storedResults lists,
 * because a coroutine cannot return a value. Damage preview runs a real DealDamage with
 * PreviewMode on, so DoAction marks each action pretend and records it into a list shared with the
 * trigger manager.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic; 
using System.Linq;
using System;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public partial class GameController
    {
        /// <summary>
        /// Determines the turn takers with a given number of most or fewest (greater or less than) of an integer.
        /// </summary>
        /// <param name="most"></param>
        /// <param name="ranking"></param>
        /// <param name="numberOfTurnTakers"></param>
        /// <param name="turnTakerCriteria"></param>
        /// <param name="integerToEvaluate"></param>
        /// <param name="selectionType"></param>
        /// <param name="storedResults"></param>
        /// <param name="cardSource"></param>
        /// <param name="gameAction"></param>
        /// <returns></returns>
        public IEnumerator DetermineTurnTakersWithMostOrFewest(bool most, int ranking, int numberOfTurnTakers, Func<TurnTaker, bool> turnTakerCriteria, Func<TurnTaker, int> integerToEvaluate, SelectionType selectionType, List<TurnTaker> storedResults, CardSource cardSource = null, GameAction gameAction = null)
        {
            //get all the turn takers that match the criteria
            IEnumerable<TurnTaker> ordered;
            // Sorting descending puts the largest values first for "most", and ascending puts the
            // smallest first for "fewest". LINQ ordering is stable, so tied turn takers keep their
            // AllTurnTakers order. The query is deferred, so every Count, ElementAt and Where
            // below re-runs it and calls integerToEvaluate again.
            if (most)
            {
                ordered = AllTurnTakers.Where(turnTakerCriteria).OrderByDescending(integerToEvaluate);
            }
            else
            {
                ordered = AllTurnTakers.Where(turnTakerCriteria).OrderBy(integerToEvaluate);
            }
            // ranking is only used in this check, as a minimum number of matching turn takers. If
            // the check fails, nothing is added to storedResults and the coroutine just yields
            // null.
            if(ordered.Count() > 0 && ordered.Count() >= ranking)
            {
                //populate a subset of the ordered list with the number (numberofturntakers) of turn takers (chosen)
                IEnumerable<TurnTaker> chosen = ordered.Take(numberOfTurnTakers);

                // The value of the last turn taker inside the first numberOfTurnTakers is the
                // cutoff, and anyone tied with it may fall inside or outside the window. For
                // example, with most = true, values 5, 4, 4, 2 and numberOfTurnTakers = 2, chosen
                // is 5, 4 and the cutoff is 4.
                int ambiguousNumber = integerToEvaluate(chosen.ElementAt(chosen.Count() - 1));
                
                //then for each turn taker in the subset, if it has a distinct integer to evaluate, then it's storred and removed
                //the only left over are ones with the same number as the counter
                for (int i = 0; i < chosen.Count() - 1; i++)
                {
                    // The loop stops before the last element, which holds the cutoff by
                    // construction. Only turn takers strictly beyond the cutoff are stored
                    // outright. In the 5, 4, 4, 2 example only the 5 is stored here.
                    TurnTaker temp = chosen.ElementAt(i);
                    int currentNum = integerToEvaluate.Invoke(temp);
                    if (most && currentNum > ambiguousNumber)
                    {
                        storedResults.Add(temp);
                    } else if (!most && currentNum < ambiguousNumber)
                    {
                        storedResults.Add(temp);
                    }
                }

                // Ties are collected from the whole ordered list, not just the window, so in the
                // example both turn takers with 4 are candidates even though only one fell inside
                // the first two.
                List<TurnTaker> ambiguousTurnTakers = ordered.Where((TurnTaker tt) => integerToEvaluate(tt) == ambiguousNumber).ToList();
                // Open slots are numberOfTurnTakers minus storedResults.Count(), and that count
                // includes any entries the caller put in the list beforehand. In the example 2 - 1
                // = 1 slot against 2 tied, so the player must choose. If the ties fit, all of them
                // are added without a prompt.
                if (ambiguousTurnTakers.Count() <= (numberOfTurnTakers - storedResults.Count()))
                {
                    storedResults.AddRange(ambiguousTurnTakers);
                } else
                {
                    // A single tied turn taker that does not fit, because no slots are left, is
                    // not added at all.
                    if(ambiguousTurnTakers.Count() > 1)
                    {
                        // sequence is passed to each selection decision as the number of the
                        // current pick, counting up from 1.
                        int sequence = 1;
                        //select turn takers until there's not more selections (between ties) to be made
                        while (ambiguousTurnTakers.Count() > 1 && storedResults.Count() < numberOfTurnTakers)
                        {
                            // Have the player select one of the tied turn takers
                            var selectDecision = new SelectTurnTakerDecision(this, null, ambiguousTurnTakers, selectionType, false, false, sequence, gameAction, null, cardSource);

                            // The action is DoNothing because only the choice matters. The chosen
                            // turn taker is read from the decision's SelectedTurnTaker after the
                            // selection finishes.
                            IEnumerator selectE = SelectTurnTakerAndDoAction(selectDecision, tt => DoNothing());
                            if (UseUnityCoroutines)
                            {
                                yield return StartCoroutine(selectE);
                            }
                            else
                            {
                                ExhaustCoroutine(selectE);
                                yield return null;
                            }

                            // Each pick fills one slot and removes that turn taker from the tie
                            // pool. The loop ends once the slots are full or at most one tied turn
                            // taker remains. In the example one pick brings storedResults to 2 and
                            // ends the loop.
                            storedResults.Add(selectDecision.SelectedTurnTaker);
                            ambiguousTurnTakers.Remove(selectDecision.SelectedTurnTaker);
                            sequence++;
                        }

                        // When exactly one tied turn taker is left and a slot is still open, it is
                        // added without asking the player.
                        if(ambiguousTurnTakers.Count() == 1 && storedResults.Count() < numberOfTurnTakers)
                        {
                            storedResults.Add(ambiguousTurnTakers.FirstOrDefault());
                        }
                    }
                }
                
            }
            yield return null;
        }

        /// <summary>
        /// check to see if the target with the highest hp that matches this criteria is unique
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public bool IsHighestHitPointsUnique(Func<Card, bool> criteria)
        {
            //first, check if any targets in play match the criteria
            if (FindTargetsInPlay().Any((Card card) => criteria(card)))
            {
                // find the maximum hit points for any target that matches our criteria
                int highest = (FindTargetsInPlay().Where((Card card) => criteria(card))).Select(card => card.HitPoints.Value).Max();
                //check if the number of cards with the highest hp equals 1, which means its unique
                return (FindTargetsInPlay().Where((Card card) => criteria(card) && card.HitPoints.Value == highest)).Count() == 1;
            }
            //return true if no targets are in play that match criteria
            return true;
        }

        /// <summary>
        /// Unlike IsHighestHitPointsUnique, this method ignores matching targets that
        /// WillBeDestroyed reports as about to be destroyed. It returns true when no target
        /// matches, or when every match is about to be destroyed. HitPoints.Value is read directly,
        /// so every matching target must have hit points.
        /// </summary>
        public bool IsLowestHitPointsUnique(Func<Card, bool> criteria)
        {
            //first, check if any targets in play match the criteria
            if (FindTargetsInPlay().Any((Card card) => criteria(card)))
            {
                // find the minimum hit points for any target that matches our criteria
                IEnumerable<Card> potentialTarget = FindTargetsInPlay().Where((Card card) => criteria(card) && !WillBeDestroyed(card));
                // Every match is about to be destroyed, so no lowest target is left and the answer
                // is true.
                if (!potentialTarget.Any())
                {
                    return true;
                }
                // For example, matching surviving targets with 3, 3 and 5 HP give a lowest of 3
                // held by two cards, so the result is false. Targets with 3 and 5 HP give true.
                int lowestHP = potentialTarget.Select(card => card.HitPoints.Value).Min();
                IEnumerable<Card> tieBreaker = potentialTarget.Where((Card card) => card.HitPoints.Value == lowestHP);
                bool unique = tieBreaker.Count() == 1;
                return unique;
            }
            return true;
        }

        /// <summary>
        /// A self-damage decision with no damage source treats the target as its own source.
        /// Amount.Value and DamageType.Value need both nullables to be set. The dynamic amount is
        /// passed as null, so the fixed amount is used.
        /// </summary>
        public IEnumerable<DamagePreviewResult> GetDamagePreviewResults(SelectTargetDecision decision, Card target)
        {
            Card source = decision.DamageSource;
            if (source == null && decision.SelectionType == SelectionType.DealDamageSelf)
                source = target;
            return GetDamagePreviewResults(source, target, decision.Amount.Value, null, decision.DamageType.Value, decision.IsIrreducible, decision.CardSource);
        }

        /// <summary>
        /// A fixed amount of 0 is passed alongside the function. The full overload uses
        /// dynamicAmount whenever it is non-null, so the 0 is ignored.
        /// </summary>
        public IEnumerable<DamagePreviewResult> GetDamagePreviewResults(Card damageSource, Card target, Func<Card, int?> amount, DamageType type, bool isIrreducible = false, CardSource cardSource = null)
        {
            return GetDamagePreviewResults(damageSource, target, 0, amount, type, isIrreducible, cardSource);
        }

        /// <summary>
        /// The preview uses the action's source, amount, type and card source, but the target is
        /// given separately, so one action can be previewed against any card.
        /// </summary>
        public IEnumerable<DamagePreviewResult> GetDamagePreviewResults(DealDamageAction dealDamage, Card target)
        {
            return GetDamagePreviewResults(dealDamage.DamageSource, target, dealDamage.Amount, dealDamage.DynamicAmount, dealDamage.DamageType, dealDamage.IsIrreducible, dealDamage.CardSource);
        }

        public IEnumerable<DamagePreviewResult> GetDamagePreviewResults(Card damageSource, Card target, int amount, Func<Card, int?> dynamicAmount, DamageType type, bool isIrreducible = false, CardSource cardSource = null)
        {
            // A new list is created on each call and handed to the trigger manager, so a list
            // returned by an earlier call is not changed by later previews. AddActionsToPreview is
            // turned on here and is not reset in this method.
            _damagePreviewResults = new List<DamagePreviewResult>();
            AddActionsToPreview = true;

            // The previous ForceFastCoroutines value is saved and restored at the end.
            // PreviewMode, by contrast, is simply set back to false when the preview finishes.
            bool oldSetting = ForceFastCoroutines;
            PreviewMode = true;
            Log.Debug(LogName.FastCoroutines, "Now in preview mode, turning on ForceFastCoroutines.");
            ForceFastCoroutines = true;
            _triggerManager.DamagePreviewResultList = _damagePreviewResults;

            // Without a card source, one is built from the damage source's card controller.
            if (cardSource == null)
                cardSource = new CardSource(FindCardController(damageSource), null);

            // The dynamic and fixed overloads of DealDamage are chosen so the preview follows the
            // same path the real damage would take.
            IEnumerator dealDamage;
            if (dynamicAmount != null)
            {
                dealDamage = DealDamage(damageSource, target, dynamicAmount, type, isIrreducible, false, null, null, null, cardSource);
            }
            else
            {
                dealDamage = DealDamage(damageSource, target, amount, type, isIrreducible, false, null, null, null, cardSource);
            }

            // The preview always runs to completion at once, whatever UseUnityCoroutines is set
            // to. That is why this method can return its results directly instead of being a
            // coroutine. While PreviewMode is on, DoAction marks every action pretend.
            ExhaustCoroutine(dealDamage);

            PreviewMode = false;
            Log.Debug(LogName.FastCoroutines, "Done previewing, turning off ForceFastCoroutines.");
            ForceFastCoroutines = oldSetting;

            // The returned list holds whatever DoAction added, through the trigger manager's
            // current preview result, during the run above.
            return _damagePreviewResults;
        }

        public IEnumerator DiscardCard(HeroTurnTakerController player, Card cardToDiscard, IEnumerable<IDecision> decisionSources = null, TurnTaker responsibleTurnTaker = null, CardSource cardSource = null)
        {
            // By default the card's owner is held responsible for the discard.
            if (responsibleTurnTaker == null)
            {
                responsibleTurnTaker = cardToDiscard.Owner;
            }
            DiscardCardAction discardCardAction = null;
            // With a card source the action is tied to that card. Without one, it is built from
            // the controller itself.
            if (cardSource != null)
            {
                discardCardAction = new DiscardCardAction(cardSource, player, cardToDiscard, responsibleTurnTaker, decisionSources);
            }
            else
            {
                discardCardAction = new DiscardCardAction(this, player, cardToDiscard, responsibleTurnTaker, decisionSources);
            }
            IEnumerator discardCardE = DoAction(discardCardAction);
            // When UseUnityCoroutines is set, the work runs as a Unity coroutine and may span
            // several frames. Otherwise ExhaustCoroutine runs it to the end at once and a single
            // null is yielded. Most calls in this file follow this pattern.
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(discardCardE);
            }
            else
            {
                ExhaustCoroutine(discardCardE);
                yield return null;
            }
        }


        /// <summary>
        /// If decisionMaker is null, nothing happens and storedResults is left untouched. Otherwise
        /// the work is handed to the DiscardCards overload that takes the decision.
        /// </summary>
        public IEnumerator DiscardCards(HeroTurnTakerController decisionMaker, LinqCardCriteria cardCriteria, List<SelectCardDecision> storedResults = null, bool allowAutoDecide = true, CardSource cardSource = null)
        {
            if (decisionMaker == null)
            {
                yield break; 
            }

            var discardDecision = new DiscardCardsDecision(this, decisionMaker, cardCriteria, allowAutoDecide, cardSource);

            IEnumerator discardCardsE = DiscardCards(discardDecision);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(discardCardsE);
            }
            else
            {
                ExhaustCoroutine(discardCardsE);
                yield return null;
            }

            // The decision object itself, not the discarded cards, is appended, and only after the
            // discard has finished. Callers read the outcome from it.
            if(storedResults != null)
            {
                storedResults.Add(discardDecision);
            }

            yield break;


        }

        /// <summary>
        /// Discards the top card of a location into the trash of the location's owner, even when
        /// the location is not a deck. Any card moved is appended to storedResults.
        /// </summary>
        public IEnumerator DiscardTopCard(Location location, List<Card> storedResults, CardSource cardSource = null, TurnTaker responsibleTurnTaker = null)
        {
            TurnTaker owner = location.OwnerTurnTaker;
            TurnTakerController ttc = FindTurnTakerController(owner);

            // The trash is captured before any reshuffle. It serves both as the reshuffle source
            // and as the discard destination.
            Location trash = owner.Trash;

            //Reshuffle Trash Into Deck
            if (location.Name == LocationName.Deck && location.Cards.Count() == 0)
            {
                if (trash.Cards.Count() > 0)
                {
                    Log.Debug(owner.Name + " ran out of cards to discard from their deck.");
                    IEnumerator shuffleE = ShuffleTrashIntoDeck(FindTurnTakerController(owner), false, cardSource);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(shuffleE);
                    }
                    else
                    {
                        ExhaustCoroutine(shuffleE);
                        yield return null;
                    }
                }
                else
                {
                    Log.Warning("Wanted to reshuffle " + owner.Name + "'s trash into their deck, but there are no cards in trash.");
                }
            }

            //Move Top Card To Trash
            if (location.Cards.Count() > 0)
            {
                // The top card is captured before the move so it can be recorded afterwards.
                Card topCard = location.TopCard;
                IEnumerator move = MoveCard(ttc, topCard, trash, cardSource: cardSource, responsibleTurnTaker: responsibleTurnTaker);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(move);
                }
                else
                {
                    ExhaustCoroutine(move);
                    yield return null;
                }

                // The card is added once MoveCard has finished. Its final location is not checked.
                if (storedResults != null)
                {
                    storedResults.Add(topCard);
                }
            }
        }

        
        /// <summary>
        /// Repeats DiscardTopCard amount times, and each pass may reshuffle the trash back into the
        /// deck. An amount of 0 or less does nothing. No responsible turn taker is passed, so each
        /// discard gets null.
        /// </summary>
        public IEnumerator DiscardTopCards(Location location, int amount, List<Card> storedResults = null, CardSource cardSource = null)
        {
            for (int count = 0; count < amount; count++)
            {
                IEnumerator e = DiscardTopCard(location, storedResults, cardSource);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Actions that CanPerformAction rejects, or that are redundant, are skipped silently.
        /// Otherwise an action takes either the pretend path or the full path with notifications,
        /// triggers and cleanup.
        /// </summary>
        public IEnumerator DoAction(GameAction action)
        {
            //check the game state and action to see if the action can be done
            if (CanPerformAction(action) && !action.IsRedundant)
            {
                // Every action is pretend in preview mode. In pretend mode every action except a
                // decision is pretend, so players still get to choose while the rest is simulated.
                if (PreviewMode || (PretendMode && !(action is MakeDecisionAction) && !(action is MakeDecisionsAction)))
                {
                    action.IsPretend = true;
                    // During a damage preview, nothing runs unless the current preview result can
                    // be known. In pretend mode, the before-triggers, the action and the
                    // after-triggers always run.
                    if (PretendMode || _triggerManager.CurrentDamagePreviewResult.IsResultKnowable)
                    {
                        IEnumerator beforeTriggerEnumerator = _triggerManager.BeforeAction(action);
                        IEnumerator actionEnumerator = action.DoAction();
                        IEnumerator afterTriggerEnumerator = _triggerManager.AfterAction(action);
                        ExhaustCoroutine(beforeTriggerEnumerator);
                        ExhaustCoroutine(actionEnumerator);
                        // Only successful actions are recorded in the preview, apart from damage
                        // actions, which are recorded whether or not they succeed. Message actions
                        // are never recorded.
                        if (PreviewMode && AddActionsToPreview)
                        {
                            if (action.IsSuccessful || action is DealDamageAction)
                            {
                                if (!(action is MessageAction))
                                {
                                    _triggerManager.CurrentDamagePreviewResult.AddAction(action);
                                }	
                            }
                        }
                        ExhaustCoroutine(afterTriggerEnumerator);
                    }
                    // Pretend actions end here. They skip InitiateAction, the will and did
                    // notifications, RunAfterActionAndBeforeTriggers and CleanupAction.
                    yield break;
                }
                // The order of the full path is: will-perform notice, before-triggers, will-apply
                // notice, the action itself, then did-apply notice.
                action.InitiateAction();

                IEnumerator willPerformEnumerator = NotifyWillPerformAction(action);
                IEnumerator beforeTriggerEnumerator2 = _triggerManager.BeforeAction(action);
                IEnumerator willApplyChangesEnumerator = NotifyWillApplyActionChanges(action);
                IEnumerator actionEnumerator2 = action.DoAction();
                IEnumerator didApplyChangesEnumerator = NotifyDidApplyActionChanges(action);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(willPerformEnumerator);
                    yield return StartCoroutine(beforeTriggerEnumerator2);
                    yield return StartCoroutine(willApplyChangesEnumerator);
                    yield return StartCoroutine(actionEnumerator2);
                    yield return StartCoroutine(didApplyChangesEnumerator);
                }
                else
                {
                    ExhaustCoroutine(willPerformEnumerator);
                    ExhaustCoroutine(beforeTriggerEnumerator2);
                    ExhaustCoroutine(willApplyChangesEnumerator);
                    ExhaustCoroutine(actionEnumerator2);
                    ExhaustCoroutine(didApplyChangesEnumerator);
                    yield return null;
                }

                // Once the game is over, the after-steps are skipped for every action except the
                // game-over action itself. In that case neither the after-triggers nor the cleanup
                // run.
                if (IsGameOver && !(action is GameOverAction))
                {
                    yield break;
                }

                // After the action runs, the order is: the action's own after-step, the
                // after-triggers, the did-perform notice, then cleanup.
                IEnumerator afterActionBeforeTriggers = action.RunAfterActionAndBeforeTriggers();
                IEnumerator afterTriggerEnumerator2 = _triggerManager.AfterAction(action);
                IEnumerator didPerformEnumerator = NotifyDidPerformAction(action);
                IEnumerator cleanupEnumerator = CleanupAction(action);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(afterActionBeforeTriggers);
                    yield return StartCoroutine(afterTriggerEnumerator2);
                    yield return StartCoroutine(didPerformEnumerator);
                    yield return StartCoroutine(cleanupEnumerator);
                }
                else
                {
                    ExhaustCoroutine(afterActionBeforeTriggers);
                    ExhaustCoroutine(afterTriggerEnumerator2);
                    ExhaustCoroutine(didPerformEnumerator);
                    ExhaustCoroutine(cleanupEnumerator);
                    yield return null;
                }
            }
            yield break;
        }

        public IEnumerator DoPretendAction(GameAction action)
        {
            // The flag is set on the action before it runs. DoAction still chooses its path from
            // PreviewMode and PretendMode.
            action.IsPretend = true;
            IEnumerator doActionE = DoAction(action);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(doActionE);
            }
            else
            {
                ExhaustCoroutine(doActionE);
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// The action is built before any question is asked so that ShouldAutoDrawCards can match
        /// triggers against it.
        /// </summary>
        public IEnumerator DrawCard(HeroTurnTaker heroTurnTaker, bool optional = false, List<Card> storedResults = null, CardSource cardSource = null)
        {
            YesNoDecision storedResult = null;
            DrawCardAction drawCardAction = null;
            if (cardSource != null)
            {
                drawCardAction = new DrawCardAction(cardSource, heroTurnTaker);
            }
            else
            {
                drawCardAction = new DrawCardAction(this, heroTurnTaker);
            }
            bool autoDraw = ShouldAutoDrawCards(drawCardAction, 1);

            if (!autoDraw && optional)
            {
                // The yes/no question goes to the hero controller whose TurnTaker is the drawing
                // hero.
                IEnumerator decent = MakeDecisionAction(storedResult = new YesNoDecision(this, (from c in FindHeroTurnTakerControllers()
                                                                                                where c.TurnTaker == heroTurnTaker
                                                                                                select c).FirstOrDefault(), SelectionType.DrawCard, false, null, cardSource));
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(decent);
                }
                else
                {
                    ExhaustCoroutine(decent);
                    yield return null;
                }
            }
            // The card is drawn when auto-draw applies, when the draw is mandatory, or when the
            // player answered yes. Otherwise nothing is drawn.
            if (autoDraw || !optional || DidAnswerYes(storedResult))
            {
                IEnumerator drawCardEnumerator = DoAction(drawCardAction);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(drawCardEnumerator);
                }
                else
                {
                    ExhaustCoroutine(drawCardEnumerator);
                    yield return null;
                }
                // The drawn card is recorded only after DoAction has finished.
                if (storedResults != null && drawCardAction != null)
                {
                    storedResults.Add(drawCardAction.DrawnCard);
                }
            }
            // This runs whether or not a card was drawn, including when the player declined.
            IncreasePhaseActionUsedCountIfApplicable(cardSource, Phase.DrawCard);
        }

        public IEnumerator DrawCard(HeroTurnTakerController decisionMaker, LinqTurnTakerCriteria heroCriteria, bool optional = false, int? requiredDraws = null, bool allowAutoDecide = false, List<Card> storedResults = null, CardSource cardSource = null)
        {
            // The caller's criteria are narrowed to heroes that are neither incapacitated nor out
            // of the game.
            LinqTurnTakerCriteria fullCriteria = new LinqTurnTakerCriteria((TurnTaker hero) => heroCriteria.Criteria(hero) && hero.IsHero && !hero.ToHero().IsIncapacitatedOrOutOfGame, heroCriteria.Description);
            // The selection itself is never optional. requiredDraws sets how many heroes must be
            // picked, while optional is passed on to each hero's single draw.
            var drawCardDecision = new SelectTurnTakersDecision(this, decisionMaker, fullCriteria, SelectionType.DrawCard, maximumToSelect: null, optional: false, requiredTurnTakers: requiredDraws, singleCardSource: true, allowAutoDecide: allowAutoDecide, cardSource: cardSource);
            // Each selected hero draws one card.
            IEnumerator selectAndDoE = SelectTurnTakersAndDoAction(drawCardDecision, (TurnTaker hero) => DrawCard(hero.ToHero(), optional, storedResults, cardSource), null, cardSource);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(selectAndDoE);
            }
            else
            {
                ExhaustCoroutine(selectAndDoE);
                yield return null;
            }
        }

        public IEnumerator DrawCards(LinqTurnTakerCriteria heroCriteria, int numberOfCards, bool optional = false, bool upTo = false, bool allowAutoDecide = false, List<Card> storedResults = null, bool canAutoDraw = true, CardSource cardSource = null)
        {
            // The caller's criteria are narrowed to active heroes in the same way as in DrawCard.
            LinqTurnTakerCriteria fullCriteria = new LinqTurnTakerCriteria((TurnTaker hero) => heroCriteria.Criteria(hero) && hero.IsHero && !hero.ToHero().IsIncapacitatedOrOutOfGame, heroCriteria.Description);
            // No decision maker is given. optional applies both to the selection and to each
            // hero's draws.
            var drawCardDecision = new SelectTurnTakersDecision(this, null, fullCriteria, SelectionType.DrawCard, maximumToSelect: null, optional: optional, requiredTurnTakers: null, singleCardSource: true, allowAutoDecide: allowAutoDecide, cardSource: cardSource);
            // Each selected hero draws numberOfCards through the single-hero overload below.
            IEnumerator selectAndDoE = SelectTurnTakersAndDoAction(drawCardDecision, (TurnTaker hero) => DrawCards(FindHeroTurnTakerController(hero.ToHero()), numberOfCards, optional, upTo, storedResults, canAutoDraw, cardSource), null, cardSource);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(selectAndDoE);
            }
            else
            {
                ExhaustCoroutine(selectAndDoE);
                yield return null;
            }
        }

        public IEnumerator DrawCards(HeroTurnTakerController hero, int numberOfCards, bool optional = false, bool upTo = false, List<Card> storedResults = null, bool canAutoDraw = true, CardSource cardSource = null)
        {
            bool drawCards = true;
            // If it's 1 card, there's no question of choice
            DrawCardAction drawCardAction = cardSource == null ? new DrawCardAction(this, hero.HeroTurnTaker) : new DrawCardAction(cardSource, hero.HeroTurnTaker);
            // One question covers the whole batch only when the draw is optional, not "up to",
            // more than one card, and not auto-drawn. For example, an optional draw of 3 asks
            // once: yes draws all three and no draws none. With upTo or a single card, optional
            // stays set and each DrawCard asks separately.
            if (optional && !upTo && numberOfCards > 1 && !ShouldAutoDrawCards(drawCardAction, numberOfCards, canAutoDraw))
            {
                YesNoAmountDecision yesNo = new YesNoAmountDecision(this, hero, SelectionType.DrawCard, numberOfCards, upTo, false, null, cardSource);
                IEnumerator decide = MakeDecisionAction(yesNo);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(decide);
                }
                else
                {
                    ExhaustCoroutine(decide);
                    yield return null;
                }
                // Answer no means draw 0, everything else is straightforward
                drawCards = yesNo?.Answer == true;
                // Clearing optional makes the per-card draws below mandatory, so the player is not
                // asked again for each card after giving the single answer.
                optional = false;
            }

            if (drawCards)
            {
                // Each card is drawn through a separate DrawCard call. That lets each one apply
                // its own auto-draw check and record its card in storedResults.
                for (int i = 0; i < numberOfCards; i++)
                {
                    IEnumerator drawE = DrawCard(hero.HeroTurnTaker, optional, storedResults, cardSource);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(drawE);
                    }
                    else
                    {
                        ExhaustCoroutine(drawE);
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// The Never policy, and the Smart policy when canAutoDraw is false, leave the result
        /// false, so the player is asked.
        /// </summary>
        public bool ShouldAutoDrawCards(DrawCardAction action, int numberOfCards, bool canAutoDraw = true)
        {
            bool shouldAutoDraw = false;
            if (PlayerPolicies.AutoDrawCards == AlwaysSmartNever.Always)
            {
                shouldAutoDraw = true;
            }
            else if (PlayerPolicies.AutoDrawCards == AlwaysSmartNever.Smart && canAutoDraw)
            {
                // For example, under Smart, a matching trigger whose types include CancelAction
                // still allows auto-draw when no reshuffle is due. A matching trigger with neither
                // CancelAction nor Hidden blocks it.
                IEnumerable<ITrigger> triggers = _triggerManager.GetTriggers((ITrigger trigger) => trigger.DoesMatchTypeAndCriteria(action));
                // If we know no trigger will interfere, don't ask.
                if (triggers.Count() == 0 || triggers.All(t => t.Types.Contains(TriggerType.CancelAction) || t.Types.Contains(TriggerType.Hidden)))
                {
                    // Only ask if the draw would cause a reshuffle.
                    if (!WillDrawCauseReshuffle(action.HeroTurnTaker, numberOfCards))
                        shouldAutoDraw = true;
                }
            }

            // The result is true only under Always, or under Smart with canAutoDraw set, no
            // trigger that could interfere, and no reshuffle for the requested number of cards.
            return shouldAutoDraw;
        }

    }
}
