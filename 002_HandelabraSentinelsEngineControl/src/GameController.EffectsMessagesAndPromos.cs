/*
 * Helpers on the game controller for picking targets by hit points, running and expiring status
 * effects, writing debug and effects-list text, unlocking promo cards and moving play to a given
 * turn taker. Each method here that runs a nested coroutine follows one pattern. When
 * UseUnityCoroutines is set it yields StartCoroutine on the nested routine. Otherwise it passes
 * the routine to ExhaustCoroutine, and most of these methods then yield null once. Shared
 * controller state is touched here as well: Game.StatusEffects, _statusEffectControllers,
 * _inhibitors, _promoCardManager and ActiveTurnPhase.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A class that controls the gameflow of a Sentinels match, from initial setup 
    /// to game-ending outcomes.
    /// </summary>
    public partial class GameController
    {
        /// <summary>
        /// Fills storedResults with up to numberOfCardsNeeded cards taken from orderedCards, which
        /// is read as already sorted by hit points, starting at position ranking (1-based). Cards
        /// that clearly beat the HP of the last card in the window are taken directly. Cards that
        /// tie with it are added automatically, or the player is asked to pick. Counts against
        /// numberOfCardsNeeded include anything already in storedResults when the method is called.
        /// </summary>
        private IEnumerator DetermineTargetWithLowestOrHighestHitPoints(bool highest, IEnumerable<global::Handelabra.Sentinels.Engine.Model.Card> orderedCards, int ranking, int numberOfCardsNeeded, List<global::Handelabra.Sentinels.Engine.Model.Card> storedResults, GameAction gameAction = null, IEnumerable<DealDamageAction> dealDamageInfo = null, CardSource cardSource = null)
        {
            // Nothing is stored if the list is empty or ranking points past its end. For example,
            // with 3 cards and ranking 4 the method only yields once.
            if (orderedCards.Count() > 0 && orderedCards.Count() >= ranking)
            {
                // Window of candidates: with ranking 2 and 3 cards needed, this skips the first
                // card and takes the next three.
                IEnumerable<global::Handelabra.Sentinels.Engine.Model.Card> chosenCards = orderedCards.Skip(ranking - 1).Take(numberOfCardsNeeded);

                // The last card in the window sets the tie level. Any card sharing this HP may or
                // may not make the cut, depending on how many tie with it.
                int ambiguousHitPoints = chosenCards.ElementAt(chosenCards.Count() - 1).HitPoints.Value;

                // The last window card is excluded because it defines the tie level. Only the
                // cards before it that are strictly higher (or lower) are settled. Each settled
                // card bumps ranking, and the bumped value is what a later player prompt receives.
                for (int i = 0; i < chosenCards.Count() - 1; i ++) 
                {
                    global::Handelabra.Sentinels.Engine.Model.Card card = chosenCards.ElementAt(i);
                    int cardHitPoints = card.HitPoints.Value;   
                    
                    if (highest && cardHitPoints > ambiguousHitPoints)
                    {
                        //store result
                        storedResults.Add(card);
                        ranking++;
                    } else if (!highest && cardHitPoints < ambiguousHitPoints)
                    {
                        //store result
                        storedResults.Add(card);
                        ranking++;
                    }
                }

                // Tied cards are collected from the whole ordered list, not only the window, so a
                // tie that runs past the window is still offered. Example, highest, HP [10, 8, 8,
                // 8, 5], ranking 1, 2 needed: the window is [10, 8], 10 is stored, and all three
                // 8s become ambiguous.
                List<global::Handelabra.Sentinels.Engine.Model.Card> ambiguousCards = new List<global::Handelabra.Sentinels.Engine.Model.Card>(orderedCards.Where(card => card.HitPoints.Value == ambiguousHitPoints));
                // If every tied card fits in the remaining need, no choice is required. In the
                // example above, 3 tied cards against 1 remaining slot fails this test and falls
                // through.
                if (ambiguousCards.Count() <= numberOfCardsNeeded - storedResults.Count())
                {
                    //add all ambiguous results to stored results
                    storedResults.AddRange(ambiguousCards);                    
                }
                else if (ambiguousCards.Count() > 1)
                {
                    // A single leftover tied card that does not fit reaches neither branch, so
                    // nothing more is stored for it.
                    if (ShouldAutoDecideHighestLowestHP(gameAction, dealDamageInfo, ambiguousCards, cardSource))
                    {
                        //take as many as we need
                        int remainingNeeded = numberOfCardsNeeded - storedResults.Count();
                        // Auto-decision takes tied cards in their order in orderedCards until the
                        // need is met.
                        for (int i = 0; (i < remainingNeeded) && (i < ambiguousCards.Count()); i++)
                        {
                            storedResults.Add(ambiguousCards.ElementAt(i));
                        }
                    }
                    else
                    {
                        // Set when a prompt returns no decision or no selected card. This ends the
                        // loop so the player is not asked again.
                        bool decidedNone = false;

                        // One card is chosen per prompt. Each chosen card leaves the tied list and
                        // raises ranking, so the next prompt is for the following position.
                        while (ambiguousCards.Count() > 1 && storedResults.Count() < numberOfCardsNeeded && !decidedNone)
                        {
                            List<SelectCardDecision> selectCardDecision = new List<SelectCardDecision>();

                            //We can't automatically work it out, so we have to ask
                            IEnumerator selectE = SelectCardAndStoreResults(null, (highest ? SelectionType.HighestHP : SelectionType.LowestHP), ambiguousCards, selectCardDecision, false, false, null, gameAction, dealDamageInfo, null, ranking, cardSource);
                            // The decision list is read only after the selection routine has
                            // finished in either mode.
                            if (UseUnityCoroutines)
                            {
                                yield return StartCoroutine(selectE);
                            }
                            else
                            {
                                ExhaustCoroutine(selectE);
                                yield return null;
                            }

                            // The selected card is stored and taken out of the tied pool. In the
                            // HP example that fills the second slot and ends the loop with two 8s
                            // left.
                            SelectCardDecision decision = selectCardDecision.FirstOrDefault();
                            if (decision != null && decision.SelectedCard != null)
                            {
                                //store result
                                storedResults.Add(selectCardDecision.FirstOrDefault().SelectedCard);

                                ambiguousCards.Remove(selectCardDecision.FirstOrDefault().SelectedCard);
                                ranking++;
                            }
                            else
                            {
                                // Declining leaves storedResults short of numberOfCardsNeeded. The
                                // caller sees fewer cards than asked for.
                                decidedNone = true;
                            }
                        }

                        // When exactly one tied card remains and a slot is still open, there is
                        // nothing to choose, so it is added without a prompt.
                        if (ambiguousCards.Count() == 1 && storedResults.Count() < numberOfCardsNeeded)
                        {
                            storedResults.Add(ambiguousCards.First());
                        }
                    }

                }
            }

            yield return null;
        }

        /// <summary>
        /// Decides whether ties in hit points can be broken without asking the player. It returns
        /// true in three cases. The first is a damage action whose source card, or, with no source,
        /// every tied card, gets a non-null result from CanDealDamage. The second is a gain-HP
        /// action where every tied card is already at its maximum HP. The third is no game action
        /// but a first deal-damage info entry whose source gets a non-null CanDealDamage result.
        /// </summary>
        public bool ShouldAutoDecideHighestLowestHP(GameAction gameAction, IEnumerable<DealDamageAction> dealDamageInfo, List<global::Handelabra.Sentinels.Engine.Model.Card> ambiguousCards, CardSource cardSource)
        {
            if (gameAction != null)
            {
                if (gameAction is DealDamageAction)
                {
                    global::Handelabra.Sentinels.Engine.Model.Card damageSource = (gameAction as DealDamageAction).DamageSource;

                    // A known source that CanDealDamage returns a non-null value for settles the
                    // tie by itself. If the source is known but gets null, the null-source test
                    // below is skipped and the method returns false.
                    if (damageSource != null && CanDealDamage(damageSource) != null)
                    {
                        //If a specific card is dealing damage, then that card's effects take precedence over the player's wishes
                        return true;
                    }
                    else if (damageSource == null && ambiguousCards.All(c => CanDealDamage(c) != null))
                    {
                        //No card is specifically dealing damage.
                        return true;
                    }
                }
                else if (gameAction is GainHPAction)
                {
                    // Cards lacking either HP value fail this test. A single such card stops the
                    // auto-decision for the whole group.
                    if (ambiguousCards.All(c => c.HitPoints.HasValue && c.MaximumHitPoints.HasValue && c.HitPoints.Value == c.MaximumHitPoints.Value))
                    {
                        //All cards are already at max HP.
                        return true;
                    }
                }
            }
            else if (dealDamageInfo != null && dealDamageInfo.FirstOrDefault() != null)
            {
                // Only the first deal-damage info entry is consulted. Later entries do not affect
                // the result.
                if (CanDealDamage(dealDamageInfo.FirstOrDefault().DamageSource) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes a card off the list of legal targets.
        /// </summary>
        /// <param name="cardSource">The source of the effect (optional).</param>
        /// <param name="card">The card to remove as a target.</param>
        public IEnumerator RemoveTarget(global::Handelabra.Sentinels.Engine.Model.Card card, CardSource cardSource = null)
        {
            // The action is attributed to the given card source when there is one, and to this
            // controller otherwise. Either way it goes through DoAction like every other game
            // action.
            RemoveTargetAction removeTargetAction = null;
            if (cardSource != null)
            {
                removeTargetAction = new RemoveTargetAction(cardSource, card);
            }
            else
            {
                removeTargetAction = new RemoveTargetAction(this, card);
            }

            IEnumerator removeTargetCoroutine = DoAction(removeTargetAction);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(removeTargetCoroutine);
            }
            else
            {
                ExhaustCoroutine(removeTargetCoroutine);
                yield return null;
            }

            yield break;
        }

        /// <summary>
        /// A coroutine that yields once and does nothing else, for callers that need an IEnumerator
        /// but have no work to do.
        /// </summary>
        private IEnumerator DoNothing()
        {
            yield return null;
        }

        /// <summary>
        /// Runs one status effect's response to an action and then uses up one of its limited uses.
        /// In the non-Unity branch there is no yield right after the response, unlike the other
        /// methods here, and only the final yield follows.
        /// </summary>
        private IEnumerator DoStatusEffect<T>(Func<T, IEnumerator> actionResponse, T action, global::Handelabra.Sentinels.Engine.Model.StatusEffect effect, ITrigger trigger) where T : GameAction
        {
            IEnumerator actionResponseCoroutine = actionResponse(action);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(actionResponseCoroutine);
            }
            else
            {
                ExhaustCoroutine(actionResponseCoroutine);
            }

            // Uses are not consumed in PretendMode or when NumberOfUses is null. An effect with 2
            // uses drops to 1 and stays. One with 1 use drops to 0 and is removed.
            if (effect.NumberOfUses != null && !PretendMode)
            {
                effect.NumberOfUses -= 1;
                // At zero uses the trigger, the effect in Game.StatusEffects and its controller in
                // _statusEffectControllers are all removed, so nothing keeps reacting to or
                // showing a spent effect.
                if (effect.NumberOfUses == 0)
                {
                    //remove the effect/expiry trigger
                    RemoveTrigger(trigger);
                    Game.StatusEffects.Remove(effect);
                    StatusEffectController sec = _statusEffectControllers.Where(c => c.StatusEffect == effect).FirstOrDefault();
                    if (sec != null)
                    {
                        _statusEffectControllers.Remove(sec);
                    }
                }
            }

            yield return null;
        }

        /// <summary>
        /// Chooses how to register a status effect by its runtime type, then adds its expiry. The
        /// checks run in the order written, and the first matching type wins.
        /// </summary>
        private void GenerateStatusEffectTrigger(global::Handelabra.Sentinels.Engine.Model.StatusEffect effect, CardSource cardSource)
        {
            if (effect is global::Handelabra.Sentinels.Engine.Model.DealDamageStatusEffect)
            {
                AddDealDamageStatusEffect((global::Handelabra.Sentinels.Engine.Model.DealDamageStatusEffect)effect, cardSource);
            }
            else if (effect is global::Handelabra.Sentinels.Engine.Model.CannotPlayCardsStatusEffect)
            {
                AddPlayCardStatusEffect((global::Handelabra.Sentinels.Engine.Model.CannotPlayCardsStatusEffect)effect, cardSource);
            }
            else if (effect is global::Handelabra.Sentinels.Engine.Model.PhaseChangeStatusEffect)
            {
                AddPhaseChangeStatusEffect((global::Handelabra.Sentinels.Engine.Model.PhaseChangeStatusEffect)effect, cardSource);
            }
            else if (effect is global::Handelabra.Sentinels.Engine.Model.UsePowerStatusEffect)
            {
                AddUsePowerStatusEffect((global::Handelabra.Sentinels.Engine.Model.UsePowerStatusEffect)effect, cardSource);
            }
            else
            {
                // An unknown type is logged and returns early. Such an effect never gets an expiry
                // trigger from AddStatusEffectExpiry.
                Log.Warning("Unimplemented StatusEffect type. Please add it to GameController.GenerateStatusEffectTrigger: " + effect.ToString());
                return;
            }

            // Expiry is added only after the effect's own trigger has been registered.
            AddStatusEffectExpiry(effect, cardSource);
        }

        /// <summary>
        /// Builds the deal-damage response for a damage-related status effect. It also appends the
        /// matching trigger type to the caller's types list, which serves as a second output. For
        /// an unsupported effect type the method returns null and leaves types unchanged.
        /// </summary>
        private Func<DealDamageAction, IEnumerator> GetStatusEffectResponse(global::Handelabra.Sentinels.Engine.Model.StatusEffect effect, List<TriggerType> types, CardSource cardSource)
        {
            Func<DealDamageAction, IEnumerator> actionResponse = null;
            if (effect is global::Handelabra.Sentinels.Engine.Model.IncreaseDamageStatusEffect)
            {
                actionResponse = dealDamage => IncreaseDamage(dealDamage, ((global::Handelabra.Sentinels.Engine.Model.IncreaseDamageStatusEffect)effect).Amount, false, cardSource);

                types.Add(TriggerType.IncreaseDamage);
            }
            else if (effect is global::Handelabra.Sentinels.Engine.Model.ReduceDamageStatusEffect)
            {
                actionResponse = dealDamage => ReduceDamage(dealDamage, ((global::Handelabra.Sentinels.Engine.Model.ReduceDamageStatusEffect)effect).Amount, cardSource);

                // A reduction with limited uses is registered as
                // ModifyDamageAmountAfterCalculations rather than ReduceDamage. It also sets
                // GreaterThan to 0 on the effect's own DamageAmountCriteria, so this call changes
                // the effect object it was given.
                if (effect.NumberOfUses != null)
                {
                    types.Add(TriggerType.ModifyDamageAmountAfterCalculations);
                    ((effect as global::Handelabra.Sentinels.Engine.Model.ReduceDamageStatusEffect).DamageAmountCriteria).GreaterThan = 0;
                }
                else
                {
                    types.Add(TriggerType.ReduceDamage);
                }
            }
            else if (effect is global::Handelabra.Sentinels.Engine.Model.CannotDealDamageStatusEffect)
            {
                actionResponse = dealDamage => CancelAction(dealDamage, cardSource, true);

                types.Add(TriggerType.CancelAction);
            }
            else if (effect is global::Handelabra.Sentinels.Engine.Model.ImmuneToDamageStatusEffect)
            {
                actionResponse = dealDamage => ImmuneToDamage(dealDamage, cardSource);

                types.Add(TriggerType.ImmuneToDamage);
            } 
            else if (effect is global::Handelabra.Sentinels.Engine.Model.RedirectDamageStatusEffect)
            {
                global::Handelabra.Sentinels.Engine.Model.RedirectDamageStatusEffect redirect = (global::Handelabra.Sentinels.Engine.Model.RedirectDamageStatusEffect)effect;

                actionResponse = dealDamage => RedirectDamage(dealDamage, redirect.RedirectTarget, cardSource);

                types.Add(TriggerType.RedirectDamage);
            }
            else if (effect is global::Handelabra.Sentinels.Engine.Model.ChangeDamageTypeStatusEffect)
            {
                global::Handelabra.Sentinels.Engine.Model.ChangeDamageTypeStatusEffect changeType = (global::Handelabra.Sentinels.Engine.Model.ChangeDamageTypeStatusEffect)effect;
                actionResponse = dealDamage => ChangeDamageType(dealDamage, changeType.DamageType, cardSource);

                types.Add(TriggerType.ChangeDamageType);
            }
            else if (effect is global::Handelabra.Sentinels.Engine.Model.MakeDamageIrreducibleStatusEffect)
            {
                actionResponse = dealDamage => MakeDamageIrreducible(dealDamage, cardSource);

                types.Add(TriggerType.MakeDamageIrreducible);
            }
            else
            {
                // The warning does not name the effect, unlike the one in
                // GenerateStatusEffectTrigger.
                Log.Warning("Unimplemented DealDamageStatusEffect type. Please add it to GameController.GetStatusEffectResponse");
            }

            return actionResponse;
        }

        /// <summary>
        /// True when the controller of the action's card source is in _inhibitors.
        /// </summary>
        private bool IsInhibited(GameAction gameAction)
        {
            return _inhibitors.Contains(gameAction.CardSource.CardController);
        }

        /// <summary>
        /// Writes a debug line describing damage about to be dealt, with one amount-and-type phrase
        /// for the main hit and one for each follow-up. Example: card source titled T, source S,
        /// not optional, amount 2, one damage type, 3 targets, required 0 gives "(T) S will deal 2
        /// &lt;type&gt; damage to up to 3 targets."
        /// </summary>
        private void LogPreDamageMessage(CardSource cardSource, global::Handelabra.Sentinels.Engine.Model.Card source, int? amount, DamageType? damageType, bool isIrreducible, int numberOfTargets, int? requiredTargets, bool optional, Func<global::Handelabra.Sentinels.Engine.Model.Card, int?> dynamicAmount = null, IEnumerable<DealDamageAction> followUpDealDamageInformation = null)
        {
            //Prepend with the card source's title
            string debugMessage = string.Empty;
            if (cardSource != null)
            {
                debugMessage += "(" + cardSource.Card.Title + ") ";
            }
            List<string> damageStrings = new List<string> { };
            if (source != null)
            {
                debugMessage += source.Title + " " + (optional ? "may" : "will") + " deal ";
            }
            else
            {
                debugMessage += "someone " + (optional ? "may" : "will") + " deal ";
            }
            // The main hit's phrase comes first, and follow-up phrases are joined after it through
            // ToCommaList with the word "and".
            damageStrings.Add(DamageMessageAmountAndTypeOutput(amount, dynamicAmount, damageType, isIrreducible));

            if (followUpDealDamageInformation != null)
            {
                foreach (DealDamageAction simulatedAction in followUpDealDamageInformation)
                {
                    DamageType? sentDamageType = simulatedAction.DamageType;
                    // A follow-up with an unknown damage type is passed as null, so its phrase
                    // ends in "?".
                    if (simulatedAction.UnknownDamageType)
                    {
                        sentDamageType = null;
                    }
                    damageStrings.Add(DamageMessageAmountAndTypeOutput(simulatedAction.Amount, simulatedAction.DynamicAmount, sentDamageType, simulatedAction.IsIrreducible));
                }
            }

            debugMessage += damageStrings.ToCommaList(useWordAnd: true) + " damage to";

            // The target range is worded only for several targets with a known required count.
            // Required 0 reads "up to 3". Required 1 reads "between 1 and 3". A single target, or
            // a null count, reads just "3 targets".
            if (requiredTargets != null && numberOfTargets > 1)
            {
                if (requiredTargets == 0)
                {
                    debugMessage += " up to";
                }
                else
                {
                    debugMessage += " between " + requiredTargets.Value + " and";
                }
            }
            // "target" becomes plural for any count other than 1, so 0 also reads "targets".
            debugMessage += " " + numberOfTargets + " target" + (numberOfTargets == 1 ? string.Empty : "s") + ".";
            Log.Debug(LogName.MegaComputer, debugMessage);
        }

        /// <summary>
        /// Builds a phrase such as "3 irreducible ?" from an amount, an irreducible flag and a
        /// damage type.
        /// </summary>
        private string DamageMessageAmountAndTypeOutput(int? amount, Func<global::Handelabra.Sentinels.Engine.Model.Card, int?> dynamicAmount, DamageType? damageType, bool isIrreducible)
        {
            // Concatenating a null int? yields an empty string, so a missing amount gives no
            // number.
            string damageAmountShortForm = string.Empty + amount;
            if (dynamicAmount != null)
            {
                // A dynamic amount replaces the fixed one. It is evaluated with no card, and a
                // null result is shown as "X".
                int? dynamicAmount2 = dynamicAmount(null);
                if (dynamicAmount2 == null)
                {
                    damageAmountShortForm = "X";
                }
                else
                {
                    damageAmountShortForm = string.Empty + dynamicAmount2.Value;
                }
            }
            if (isIrreducible)
            {
                damageAmountShortForm += " irreducible";
            }
            // A missing damage type is shown as "?" so the phrase always ends with a type slot.
            if (damageType != null)
            {
                damageAmountShortForm += " " + damageType.Value;
            }
            else
            {
                damageAmountShortForm += " ?";
            }
            return damageAmountShortForm;
        }

        /// <summary>
        /// Counts one use of the active phase's action, but only when the given phase is the active
        /// one, the phase has an action count, and no card source is present. A card source means a
        /// card caused the action, and those uses are not counted.
        /// </summary>
        private void IncreasePhaseActionUsedCountIfApplicable(CardSource cardSource, Phase phase)
        {
            if (ActiveTurnPhase != null)
            {
                if (ActiveTurnPhase.Phase == phase)
                {
                    //The Card Source is used to determine whether a card triggered the action (true) or a player pressed the button (null).
                    if (ActiveTurnPhase.GetPhaseActionCount() != null && cardSource == null)
                    {
                        ActiveTurnPhase.PhaseActionCountUsed += 1;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Advances the game turn by turn until the given turn taker is active.
        /// </summary>
        private IEnumerator SetActiveTurnTaker(TurnTaker turnTaker)
        {
            // A turn taker not in the game is ignored, which keeps the loop below from running
            // forever.
            if (Game.HasTurnTaker(turnTaker))
            {
                // Each pass skips to the next turn and then enters its next phase. The loop also
                // stops if the game ends before the target turn taker becomes active.
                while (Game.ActiveTurnTaker != turnTaker && !IsGameOver)
                {
                    IEnumerator endTurnCoroutine = SkipToNextTurn(null);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(endTurnCoroutine);
                    }
                    else
                    {
                        ExhaustCoroutine(endTurnCoroutine);
                        yield return null;
                    }

                    //continue the turns
                    IEnumerator continueTurnsCoroutine = EnterNextTurnPhase();
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(continueTurnsCoroutine);
                    }
                    else
                    {
                        ExhaustCoroutine(continueTurnsCoroutine);
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Maps every turn taker controller to the phases it currently cannot perform, giving an
        /// empty list when there are none. Play-card is checked for every controller. Use-power and
        /// draw-card are checked only for heroes.
        /// </summary>
        public Dictionary<TurnTakerController, List<Phase>> GetListOfActionsThatTurnTakersCannotPerform()
        {
            Dictionary<TurnTakerController, List<Phase>> dictionary = new Dictionary<TurnTakerController, List<Phase>>();
            foreach (TurnTakerController turnTakerController in TurnTakerControllers)
            {
                // The entry is added before any checks, so every controller appears as a key even
                // when nothing is blocked.
                dictionary.Add(turnTakerController, new List<Phase>());
                if (!turnTakerController.CanPlayCards)
                {
                    dictionary[turnTakerController].Add(Phase.PlayCard);
                }
                if (turnTakerController.IsHero)
                {
                    HeroTurnTakerController htc = turnTakerController.ToHero();
                    if (!htc.CanUsePowers)
                    {
                        dictionary[turnTakerController].Add(Phase.UsePower);
                    }
                    if (!htc.CanDrawCards)
                    {
                        dictionary[turnTakerController].Add(Phase.DrawCard);
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Turns the blocked phases into readable lines for display. Blocks shared by all heroes
        /// collapse into one "Heroes cannot ..." line.
        /// </summary>
        public List<string> GetListOfActionsThatTurnTakersCannotPerformAsStrings()
        {
            List<string> result = new List<string> { };

            Dictionary<TurnTakerController, List<Phase>> inhibitors = GetListOfActionsThatTurnTakersCannotPerform();

            IEnumerable<KeyValuePair<TurnTakerController, List<Phase>>> heroEntries = inhibitors.Where(entry => entry.Key.IsHero);

            // Every Phase value is visited, but only play-card, use-power and draw-card produce
            // text. The rest are skipped. Output is ordered by phase first and then by controller.
            foreach (Phase phase in GenericEnumerationExtensions.GetEnumerable<Phase>())
            {
                string readablePhase = null;
                switch (phase) 
                { 
                    case Phase.PlayCard:
                        readablePhase = "play cards";
                        break;
                    case Phase.UsePower:
                        readablePhase = "use powers";
                        break;
                    case Phase.DrawCard:
                        readablePhase = "draw cards";
                        break;
                    default:
                        break;
                }

                if (readablePhase != null)
                {
                    bool addedHeroPhaseProhibition = false;
                    // When every hero entry blocks this phase, individual hero lines are
                    // suppressed for it. Non-hero controllers are still listed one by one.
                    if (heroEntries.All(entry => entry.Value.Contains(phase)))
                    {
                        result.Add("Heroes cannot " + readablePhase);
                        addedHeroPhaseProhibition = true;
                    }

                    // A hero is listed by name only when the shared hero line was not written.
                    // Example: if only one of two heroes cannot draw, the output is "<name> cannot
                    // draw cards" rather than "Heroes cannot draw cards".
                    foreach (TurnTakerController key in inhibitors.Keys)
                    {
                        if ((key.IsHero && !addedHeroPhaseProhibition) || !key.IsHero)
                        {
                            if (inhibitors[key].Contains(phase))
                            {
                                result.Add(key.Name + " cannot " + readablePhase);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Collects the special strings shown in the effects list. Card controllers come first,
        /// then turn taker controllers. Duplicates with the same generated text are dropped,
        /// keeping the first one found.
        /// </summary>
        public IEnumerable<SpecialString> GetSpecialStringsForEffectsList()
        {
            List<SpecialString> result = new List<SpecialString> { };

            // Only controllers that have special strings and allow them in the effects list
            // contribute.
            foreach (CardController cardController in GetAllCardControllers().Where<CardController>(cc => cc.HasSpecialStrings && cc.AllowSpecialStringsInEffectsList))
            {
                foreach (SpecialString specialString in cardController.GetSpecialStrings(true, false))
                {
                    // Duplicates are judged by generated text, not by reference, so two strings
                    // producing the same words appear once.
                    if (!result.Select(ss => ss.GeneratedString()).Contains(specialString.GeneratedString()))
                    {
                       result.Add(specialString);
                    }
                }
            }

            // This loop reads the _turnTakerControllers field directly, not the
            // TurnTakerControllers property used elsewhere.
            foreach (TurnTakerController ttc in _turnTakerControllers)
            {
                foreach (SpecialString specialString in ttc.GetSpecialStringsForEffectsList())
                {
                    if (!result.Select(ss => ss.GeneratedString()).Contains(specialString.GeneratedString()))
                    {
                        result.Add(specialString);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gathers the text to show for one card. The card's own special strings come first,
        /// followed by strings that other in-play cards (not under another card) supply about it.
        /// </summary>
        public IEnumerable<SpecialString> GetSpecialStringsForCard(global::Handelabra.Sentinels.Engine.Model.Card card)
        {
            List<SpecialString> result = new List<SpecialString> { };

            // The card's own strings are added without checking for duplicates. Only strings from
            // other cards are compared against what is already collected.
            result.AddRange(FindCardController(card).GetSpecialStrings(false, true));

            // Cards that are out of play, or that sit under another card, add nothing about this
            // card.
            foreach (CardController cardController in GetAllCardControllers().Where(cc => cc.Card.IsInPlayAndNotUnderCard))
            {
                IEnumerable<SpecialString> specialStringsForOtherCard = cardController.GetSpecialStringsForOtherCard(card);
                foreach (SpecialString specialString in specialStringsForOtherCard)
                {
                    if (!result.Select(ss => ss.GeneratedString()).Contains(specialString.GeneratedString()))
                    {
                        result.Add(specialString);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Passes straight through to _promoCardManager.
        /// </summary>
        public bool IsPromoCardUnlocked(string identifier)
        {
            return _promoCardManager.IsPromoCardUnlocked(identifier);
        }

        public bool IsPromoCardUnlockableThisGame(string identifier)
        {
            return _promoCardManager.IsPromoCardUnlockableThisGame(identifier);
        }

        /// <summary>
        /// Unlocks a promo card through an UnlockPromoCardAction run by DoAction, so the unlock is
        /// handled like any other game action.
        /// </summary>
        public IEnumerator UnlockPromoCard(PromoCardUnlockController promoCard)
        {
            UnlockPromoCardAction unlockAction = new UnlockPromoCardAction(this, promoCard);
            IEnumerator unlockCoroutine = DoAction(unlockAction);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(unlockCoroutine);
            }
            else
            {
                ExhaustCoroutine(unlockCoroutine);
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// Destroys every card that should be destroyed and is not indestructible, after first
        /// announcing that those cards are no longer indestructible. When no cards match, nothing
        /// is sent or destroyed.
        /// </summary>
        public IEnumerator DestroyAnyCardsThatShouldBeDestroyed()
        {
            // The titles for the message come from this snapshot, but DestroyCards re-applies the
            // same predicate when it runs, so it judges the cards at that later moment.
            IEnumerable<global::Handelabra.Sentinels.Engine.Model.Card> cards = FindCardsWhere(c => WillBeDestroyed(c) && !IsCardIndestructible(c), true);
            if (cards.Count() > 0)
            {
                //Let everyone know the cards are no longer indestructible
                IEnumerator sendMessageRoutine = SendMessageAction(cards.Select(c => c.Title).ToCommaList(useWordAnd: true) + " " + cards.Count().ToString_IsOrAre() + " no longer indestructible!", Priority.Medium, null, null, false);

                //Destroy the cards
                IEnumerator destroyCards = DestroyCards(null, c => WillBeDestroyed(c) && !IsCardIndestructible(c));

                // The message routine runs to completion before destruction starts, in both modes.
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(sendMessageRoutine);
                    yield return StartCoroutine(destroyCards);
                }
                else
                {
                    ExhaustCoroutine(sendMessageRoutine);
                    ExhaustCoroutine(destroyCards);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Matches turn takers by identifier only.
        /// </summary>
        public bool IsTurnTakerInGame(string id)
        {
            return TurnTakerControllers.Any(ttc => ttc.TurnTaker.Identifier == id);
        }

        /// <summary>
        /// Calls each subscriber of OnSetBooleanInViewInvoker one at a time with the property name
        /// and value.
        /// </summary>
        public void SetBooleanInView(string property, bool value)
        {
            // With no subscribers the invoker is null and nothing is sent.
            if (OnSetBooleanInViewInvoker != null)
            {
                foreach (SetBooleanInView invocation in OnSetBooleanInViewInvoker.GetInvocationList())
                {
                    invocation.Invoke(property, value);
                }
            }
        }
    }
}
