/*
 * Keeps every registered trigger in one bucket per trigger type and resolves those triggers
 * against game actions before or after they happen. BeforeAction and AfterAction call
 * ResolveAction. For damage at Before timing, ResolveAction first runs a loop in pretend mode that
 * works out redirects, then ApplyTriggers walks ResolutionOrder and applies the matching triggers
 * one at a time in card play order. When the order matters it asks a player, and it records each
 * choice so later passes reuse it. The removal marks, the used-redirect lists and the
 * GameController flags (PretendMode, ForceFastCoroutines, AllowInhibitors) are shared state that
 * each step sets and then resets. Every nested coroutine either goes through StartCoroutine or
 * runs to completion, depending on UseUnityCoroutines.
 */
using System;
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class TriggerManager
    {
        /// <summary>
        /// Holds the damage preview results. Assigning a list goes through the setter below, which
        /// changes the assigned list itself.
        /// </summary>
        private List<DamagePreviewResult> _damagePreviewResultList;
        public List<DamagePreviewResult> DamagePreviewResultList
        {
            get { return _damagePreviewResultList; }
            set
            {
                _damagePreviewResultList = value;
                // Appending an empty result means the list always has at least one element, so
                // ElementAt(0) in CurrentDamagePreviewResult works even when an empty list is
                // assigned. Assigning null throws here.
                _damagePreviewResultList.Add(new DamagePreviewResult());
                // The shown code only ever sets this index to 0, so the current result is the
                // first element of the assigned list. If that list was empty, it is the blank one
                // appended above.
                _damagePreviewIndex = 0;
            }
        }
        private int _damagePreviewIndex;
        /// <summary>
        /// ApplyTriggers writes DoesOrderAffectOutcome here when it meets an ambiguous order in
        /// preview mode. DamagePreviewResultList must have been assigned before then, or ElementAt
        /// is called on a null list.
        /// </summary>
        public DamagePreviewResult CurrentDamagePreviewResult
        {
            get
            {
                return DamagePreviewResultList.ElementAt(_damagePreviewIndex);
            }
        }
        public TriggerManager(GameController gameController)
        {
            this.GameController = gameController;
            // Creates an empty list for every TriggerType value up front. AddTrigger,
            // ApplyTriggers and the redirect loop then index _triggers[type] directly without
            // checking for a missing key.
            foreach (TriggerType trigType in Enum.GetValues(typeof(TriggerType)))
            {
                _triggers.Add(trigType, new List<ITrigger>());
            }
        }

        private GameController GameController { get; set; }
        /// <summary>
        /// Set when ApplyTriggers settles a choice among several damage types. It is cleared after
        /// each successful redirect and at the end of resolving any DealDamageAction, so one damage
        /// instance's choice never carries into the next.
        /// </summary>
        public DamageType? MostRecentlySelectedDamageType { get; set; }
        /// <summary>
        /// ApplyTriggers walks this list from front to back. AddTrigger scans it from back to
        /// front, so a trigger with several types is filed only under the type that resolves
        /// latest. RedirectDamage is not in the list, so the redirect bucket is only read by the
        /// redirect loop in ResolveAction. FindIndexTriggerType also never looks in that bucket.
        /// </summary>
        private List<TriggerType> ResolutionOrder = new List<TriggerType>
        {		
            TriggerType.FirstTrigger,				// list the types of triggers, in the order that they are resolved against an action
            TriggerType.CancelAction,
            TriggerType.ShowMessage,
            TriggerType.RemoveTrigger,
            TriggerType.AddTrigger,
            TriggerType.AddStatusEffect,
            TriggerType.ChangeDamageType,
            TriggerType.MakeDamageIrreducible,
            TriggerType.ImmuneToDamage,
            TriggerType.IncreaseDamage,
            TriggerType.ModifyDamageAmount,
            TriggerType.ReduceDamage,
            TriggerType.ModifyDamageAmountAfterCalculations,
            TriggerType.Hidden,
            TriggerType.Other,
            TriggerType.WouldBeDealtDamage,
            TriggerType.ChangeTriggerCriteria
        };
        /// <summary>
        /// For a DealDamageAction, ApplyTriggers runs each trigger-type pass twice: first for
        /// triggers that list DamageTaken, then for triggers with no descriptions (Unspecified).
        /// Every other action type gets a single Unspecified pass.
        /// </summary>
        private Dictionary<Type, List<ActionDescription>> ActionResolutionOrder = new Dictionary<Type, List<ActionDescription>>
        {
            {
                typeof(DealDamageAction), new List<ActionDescription>()
                {
                    ActionDescription.DamageTaken,
                    ActionDescription.Unspecified
                }
            }
        };																	// if first list not empty, resolve this order against action description when type is type
        /// <summary>
        /// Redirect triggers already chosen while resolving the current damage instance outside
        /// preview, so each one fires at most once per instance. The list is reset only when a real
        /// (non-preview) resolution ends, so a preview run leaves it untouched.
        /// </summary>
        private List<ITrigger> _usedRedirects = new List<ITrigger>();
        /// <summary>
        /// The preview-mode counterpart of _usedRedirects, which HasRedirectBeenUsed consults
        /// during previews. It is reset at the end of every damage redirect loop.
        /// </summary>
        private List<ITrigger> _usedRedirectsPreview = new List<ITrigger>();
        /// <summary>
        /// Removal is deferred. MarkForRemoval(criteria) enumerates the buckets, and removing
        /// entries while doing so would change a list under enumeration. Until
        /// RemoveTriggersMarkedForRemoval runs, marked triggers are skipped by GetTriggers, by
        /// applicability checks and by redirect checks.
        /// </summary>
        private List<ITrigger> _removeUs = new List<ITrigger>();			// list of triggers that need to be removed
        /// <summary>
        /// A trigger usually sits in one bucket. A trigger typed WouldBeDealtDamage but not
        /// RedirectDamage sits in two: the RedirectDamage bucket and the WouldBeDealtDamage bucket.
        /// </summary>
        private Dictionary<TriggerType, List<ITrigger>> _triggers = new Dictionary<TriggerType, List<ITrigger>>();		// list of triggers in the current game instance

        /// <summary>
        /// AddTrigger raises this after the trigger is filed. ApplyTriggers subscribes a handler
        /// only while one trigger runs, to catch triggers that are created during that run.
        /// </summary>
        public event Action<ITrigger> OnTriggerAdded
        {
            add
            {
                OnTriggerAddedInvoker += value;
            }
            remove
            {
                OnTriggerAddedInvoker -= value;
            }
        }
        private Action<ITrigger> OnTriggerAddedInvoker;

        /// <summary>
        /// Every nested coroutine in this class branches on this flag. When it is true, the step
        /// yields to StartCoroutine. When it is false, ExhaustCoroutine runs the step to completion
        /// on the spot and one null is yielded.
        /// </summary>
        public bool UseUnityCoroutines
        {
            get { return GameController.UseUnityCoroutines; }
        }

        public void AddTrigger(ITrigger trigger)
        {
            bool wasAdded = false;

            // Special add
            if (trigger.Types.Contains(TriggerType.RedirectDamage) || trigger.Types.Contains(TriggerType.WouldBeDealtDamage))
            {
                // Redirect-capable triggers go into the RedirectDamage bucket. Pure redirects stop
                // here. A trigger with WouldBeDealtDamage but no RedirectDamage also falls through
                // to the normal add. WouldBeDealtDamage is last in ResolutionOrder, so the
                // backward scan files it there as well.
                _triggers[TriggerType.RedirectDamage].Add(trigger);
                if (trigger.Types.Contains(TriggerType.RedirectDamage))
                {
                    wasAdded = true;
                }
            }

            // Normal add
            for (int i = ResolutionOrder.Count-1; i >= 0 && !wasAdded; i--)
            {
                // Scanning backwards means the first match is the latest-resolving type. For
                // example, a trigger typed {ShowMessage, IncreaseDamage} is filed only under
                // IncreaseDamage, and wasAdded ends the loop.
                TriggerType trigType = ResolutionOrder[i];
                if (trigger.Types.Contains(trigType))
                {
                    _triggers[trigType].Add(trigger);
                    wasAdded = true;
                }
            }

            if (!wasAdded)
            {
                // A trigger with no type from ResolutionOrder that is not a redirect still lands
                // in Other, so it is considered during the Other pass.
                _triggers[TriggerType.Other].Add(trigger);
            }

            // Listeners run only after the trigger is stored. The handler in ApplyTriggers
            // therefore sees a trigger that FindIndexTriggerType can already locate.
            if (OnTriggerAddedInvoker != null)
            {
                OnTriggerAddedInvoker(trigger);
            }
            
        }

        public void AddTrigger<T>(Trigger<T> trigger) where T : GameAction
        {
            // The cast sends typed triggers through the same filing rules as the ITrigger
            // overload.
            AddTrigger((ITrigger) trigger);
        }

        /// <summary>
        /// Runs ResolveAction with After timing. The redirect loop never runs for this timing.
        /// </summary>
        public IEnumerator AfterAction(GameAction action)
        {
            Log.Debug(LogName.Profiling, "TriggerManager.AfterAction: "+action);
            IEnumerator resolveE = ResolveAction(action, TriggerTiming.After);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(resolveE);
            }
            else
            {
                GameController.ExhaustCoroutine(resolveE);
                yield return null;
            }
        }

        /// <summary>
        /// Runs ResolveAction with Before timing, which is the only timing that can start the
        /// damage redirect loop.
        /// </summary>
        public IEnumerator BeforeAction(GameAction action)
        {
            Log.Debug(LogName.Profiling, "TriggerManager.BeforeAction: "+action);
            IEnumerator resolveE = ResolveAction(action, TriggerTiming.Before);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(resolveE);
            }
            else
            {
                GameController.ExhaustCoroutine(resolveE);
                yield return null;
            }
        }

        /// <summary>
        /// Logs every bucket's triggers in play order with a running number and flags the ones
        /// marked for removal. A trigger stored in two buckets is listed twice.
        /// </summary>
        public void DEBUG_PrintTriggers()
        {
            int count = 1;
            foreach (TriggerType type in _triggers.Keys)
            {
                foreach (ITrigger t in _triggers[type].OrderBy(t => t.CardSource.Card.PlayIndex))
                {
                    string toRemove = (_removeUs.Contains(t)) ? " (To Remove)" : string.Empty;
                    Log.Debug(count + ". [" + type + "] " + t.ToString() + toRemove);
                    count++;
                }
            }
        }

        /// <summary>
        /// Collects the matching, unmarked triggers from every bucket into one list, which is empty
        /// when nothing matches. A trigger stored in both the RedirectDamage and WouldBeDealtDamage
        /// buckets can appear twice.
        /// </summary>
        public IEnumerable<ITrigger> GetTriggers(Func<ITrigger, bool> criteria)
        {
            List<ITrigger> applicable = new List<ITrigger>();

            foreach (TriggerType key in _triggers.Keys)
            {
                applicable.AddRange(_triggers[key].Where(trigger => criteria(trigger) && !IsMarkedForRemoval(trigger)));
            }

            return applicable;
        }

        public void MarkForRemoval(ITrigger trigger)
        {
            // No duplicate check is made. Removal later checks each bucket with Contains, so a
            // trigger marked twice is still removed cleanly.
            _removeUs.Add(trigger);
        }

        /// <summary>
        /// Runs the criteria against every bucket entry. A trigger stored in two buckets is
        /// therefore tested, and possibly marked, twice.
        /// </summary>
        public void MarkForRemoval(Func<ITrigger, bool> criteria)
        {
            foreach (List<ITrigger> triggers in _triggers.Values)
            {
                foreach (ITrigger trigger in triggers)
                {
                    if (criteria(trigger))
                    {
                        MarkForRemoval(trigger);
                    }
                }
            }
        }

        /// <summary>
        /// Removes each marked trigger from every bucket it is in. The mark list is then replaced
        /// with a new one, so each mark takes effect once.
        /// </summary>
        public void RemoveTriggersMarkedForRemoval()
        {
            foreach (ITrigger trigger in _removeUs)
            {
                RemoveTrigger(trigger);
            }
            _removeUs = new List<ITrigger>();
        }

        public IEnumerator ResolveAction(GameAction action, TriggerTiming timing)
        {
            string pretendReal = GameController.PretendMode ? "Pretend" : "Real";
            Log.Debug (LogName.Profiling, "TriggerManager.ResolveAction (" + pretendReal + "): " + action + ", timing: " + timing);
            Log.Debug (LogName.TriggerManager, "TriggerManager.ResolveAction (" + pretendReal + "): " + action + ", timing: " + timing);
            // Shared between the pretend passes of the redirect loop and the final real
            // ApplyTriggers call. An ordering choice made by a player during a pretend pass is
            // reused later instead of being asked again.
            List<PreMadeDecision<ITrigger>> preMadeDecisions = new List<PreMadeDecision<ITrigger>>();

            // Redirects are worked out only before damage is dealt and only while the game is
            // still running. Every other action and timing goes straight to the normal trigger
            // application below.
            if (action is DealDamageAction && timing == TriggerTiming.Before && !GameController.IsGameOver)
            {
                DealDamageAction damageAction = (DealDamageAction)action;

                // Check for redirects
                bool resolvedTarget = false;
                DealDamageAction pretendAction = null;
                // Each pass applies all Before triggers to a pretend copy, looks at which
                // redirects would take the resulting damage, and applies at most one. The loop
                // ends when no redirect applies, when a redirect fails, or when a redirect keeps
                // the same target and no alternatives remain (or the run is a preview).
                while (!resolvedTarget && !GameController.IsGameOver)
                {
                    // Cloning afresh each pass keeps pretend modifiers from stacking across
                    // passes. Changes that should persist reach damageAction only through
                    // CopyValuesFrom further down.
                    pretendAction = new DealDamageAction(damageAction);
                    pretendAction.IsPretend = true;

                    // Choose cards for the 'where would this damage go' test
                    Log.Debug(LogName.TriggerManagerRedirect, "Entered redirect loop for DealDamageAction: " + pretendAction.ToString());

                    // Test trigger resolution
                    GameController.PretendMode = true;
                    // Passing false skips the WouldBeDealtDamage pass during this pretend run.
                    // Those triggers are offered here only through the redirect bucket.
                    IEnumerator applyE = ApplyTriggers(preMadeDecisions, pretendAction, TriggerTiming.Before, false);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(applyE);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(applyE);
                        yield return null;
                    }
                    Log.Debug(LogName.TriggerManagerRedirect, ShouldContinueToApplyTriggers(pretendAction, TriggerType.RedirectDamage) + " " + (pretendAction.Amount > 0));
                    // Redirects are only considered if the modified damage can still be dealt and
                    // is above zero. For example, damage reduced from 2 to 0 by the pretend pass
                    // ends the loop with no redirect.
                    if (ShouldContinueToApplyTriggers(pretendAction, TriggerType.RedirectDamage) && pretendAction.Amount > 0)
                    {
                        Log.Debug(LogName.TriggerManagerRedirect, "Continuing to apply redirects.");
                        // Create an all-knowing redirect to determine if redirect should continue to redirect or not.
                        DealDamageAction redirect = new DealDamageAction(pretendAction);
                        // With no redirect triggers at all, the else branch below marks the target
                        // resolved right away.
                        if (_triggers[TriggerType.RedirectDamage].Count > 0)
                        {
                            bool redirected = false;
                            ITrigger selectedRedirect = null;

                            List<ITrigger> possibleRedirects = new List<ITrigger>();
                            // Sorting by play index makes the earliest-played card first. That
                            // card is the one picked when there is one candidate or when the order
                            // is not ambiguous.
                            var orderedRedirects = _triggers[TriggerType.RedirectDamage].OrderBy(t => t.CardSource.Card.PlayIndex);
                            foreach (ITrigger redirectTrigger in orderedRedirects)
                            {
                                // Does this redirect care and is it an active redirect (has it been declared already)
                                if (IsPermittableRedirectTrigger(pretendAction, redirectTrigger) && redirectTrigger.DoesMatchTypeAndCriteria(redirect))
                                {
                                    // A candidate must be permitted (visible, unmarked, Before
                                    // timing, not yet used) and must match this copy of the
                                    // damage.
                                    possibleRedirects.Add(redirectTrigger);
                                }
                            }
                            Log.Debug(LogName.TriggerManagerRedirect, "Redirects that apply: " + possibleRedirects.Count() + ": " + possibleRedirects.Select(r => r.CardSource.Card.Title).ToCommaList());
                            // No applicable redirect means the current target is final.
                            if (possibleRedirects.Count() == 0)
                            {
                                // No redirect triggers that care
                                resolvedTarget = true;
                            }
                            // One redirect trigger that cares
                            else if (possibleRedirects.Count() == 1)
                            {
                                // A single candidate is used without asking anyone.
                                selectedRedirect = possibleRedirects.FirstOrDefault();
                            }
                            // Multiple redirect triggers
                            else if (possibleRedirects.Count() > 1)
                            {
                                // Seeded with one false because IsResolutionAmbiguous writes to
                                // index 0 rather than appending.
                                List<bool> storedResultsRedirect = new List<bool> { false };
                                // Is there a conflict that requires decisions?
                                IEnumerator ambiguousE = IsResolutionAmbiguous(possibleRedirects, _usedRedirects, TriggerType.RedirectDamage, redirect, storedResultsRedirect);
                                if (UseUnityCoroutines)
                                {
                                    yield return GameController.StartCoroutine(ambiguousE);
                                }
                                else
                                {
                                    GameController.ExhaustCoroutine(ambiguousE);
                                    yield return null;
                                }

                                bool ambiguousRedirect = storedResultsRedirect.First();

                                if (ambiguousRedirect)
                                {
                                    List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                                    SelectionType secondary = SelectionType.RedirectDamage;
                                    // If any candidate is only a WouldBeDealtDamage trigger, the
                                    // prompt is labelled as a general ambiguous decision instead
                                    // of a redirect choice.
                                    if (!possibleRedirects.All(t => t.Types.Contains(TriggerType.RedirectDamage)))
                                    {
                                        secondary = SelectionType.AmbiguousDecision;
                                    }
                                    // The action's decision maker picks one of the candidates'
                                    // cards.
                                    IEnumerator selectRedirectE = GameController.SelectCardAndStoreResults(action.DecisionMaker, SelectionType.AmbiguousDecision, possibleRedirects.Select(trigger => trigger.CardSource.Card), storedResults, false, false, null, null, null, secondary);
                                    if (UseUnityCoroutines)
                                    {
                                        yield return GameController.StartCoroutine(selectRedirectE);
                                    }
                                    else
                                    {
                                        GameController.ExhaustCoroutine(selectRedirectE);
                                        yield return null;
                                    }
                                    // If nothing was selected, selectedRedirect stays null and no
                                    // redirect trigger runs this pass.
                                    if (storedResults.Count() > 0 && storedResults.First().SelectedCard != null)
                                    {
                                        // Maps the chosen card back to a trigger. If one card
                                        // supplied several candidates, the earliest in play order
                                        // is taken.
                                        selectedRedirect = possibleRedirects.Where(trigger => trigger.CardSource.Card == storedResults.FirstOrDefault().SelectedCard).First();
                                    }
                                }
                                else
                                {
                                    // When the order does not matter, the earliest-played
                                    // candidate is used.
                                    selectedRedirect = possibleRedirects.First();
                                }
                            }

                            // At this point, there is only 1 or no trigger left to test
                            if (selectedRedirect != null)
                            {
                                Log.Debug(LogName.TriggerManagerRedirect, "Redirect of " + selectedRedirect.CardSource.Card.Title + " has been selected. Adding it to used redirects.");
                                // HasRedirectBeenUsed reads _usedRedirects outside preview and
                                // _usedRedirectsPreview in preview. Recording the choice here
                                // keeps it out of the candidates in later passes of this loop.
                                if (!GameController.PreviewMode)
                                {
                                    _usedRedirects.Add(selectedRedirect);
                                }
                                _usedRedirectsPreview.Add(selectedRedirect);
                                // After this removal, possibleRedirects holds only the
                                // alternatives. The check near the end of the pass uses their
                                // count to decide whether to keep looping.
                                possibleRedirects.Remove(selectedRedirect);

                                // A true redirect runs with pretend mode off so its effects happen
                                // for real. A WouldBeDealtDamage-only trigger still runs in
                                // pretend mode.
                                if (selectedRedirect.Types.Contains(TriggerType.RedirectDamage))
                                {
                                    GameController.PretendMode = false;
                                }
                                IEnumerator actionPerformedE = NotifyTrigger(selectedRedirect, redirect);
                                if (UseUnityCoroutines)
                                {
                                    yield return GameController.StartCoroutine(actionPerformedE);
                                }
                                else
                                {
                                    GameController.ExhaustCoroutine(actionPerformedE);
                                    yield return null;
                                }
                                if (redirect.IsSuccessful)
                                {
                                    // Only the redirect trigger's own change in amount is carried
                                    // over, added to the damage's amount before this pass's
                                    // pretend modifiers. For example, base 3, pretend result 4 and
                                    // redirect result 5 give a delta of 1, so the new amount is 3
                                    // + 1 = 4.
                                    int delta = redirect.Amount - pretendAction.Amount;
                                    Log.Debug(LogName.TriggerManagerRedirect, "Damage amount delta is: " + delta);
                                    // The redirect's damage type is used only if it differs from
                                    // the pretend result. When they are equal, either value is the
                                    // same.
                                    DamageType type = pretendAction.DamageType != redirect.DamageType ? redirect.DamageType : pretendAction.DamageType;
                                    // If the redirect changed irreducibility, its value is used.
                                    // Otherwise the flag comes from the original damageAction, not
                                    // the pretend copy, so irreducibility added by pretend
                                    // triggers is not kept.
                                    bool isIrreducible = pretendAction.IsIrreducible != redirect.IsIrreducible ? redirect.IsIrreducible : damageAction.IsIrreducible;

                                    pretendAction.Amount = damageAction.Amount + delta;
                                    Log.Debug(LogName.TriggerManagerRedirect, "Amount is now: " + pretendAction.Amount);
                                    pretendAction.DamageType = type;
                                    pretendAction.IsIrreducible = isIrreducible;
                                    // The target may have changed, so the earlier damage-type
                                    // choice and any recorded ChangeDamageType orderings are
                                    // dropped. The next pass can then ask again.
                                    MostRecentlySelectedDamageType = null;
                                    preMadeDecisions.RemoveAll(d => d.TriggerType == TriggerType.ChangeDamageType);
                                    // Only a change of target counts as a redirect. It moves the
                                    // pretend damage and increments NumberOfTimesRedirected.
                                    if (redirect.Target != pretendAction.Target)
                                    {
                                        Log.Debug(LogName.TriggerManagerRedirect, "Original damage: " + damageAction);
                                        Log.Debug(LogName.TriggerManagerRedirect, "A redirect occurred from " + pretendAction + " to " + redirect);
                                        pretendAction.Target = redirect.Target;
                                        pretendAction.NumberOfTimesRedirected ++;
                                        Log.Debug(LogName.TriggerManagerRedirect, "A redirect did occur, setting 'redirected' to true. Values copied: " + damageAction);
                                        redirected = true;
                                    }
                                    else
                                    {
                                        Log.Debug(LogName.TriggerManagerRedirect, "No redirect occurred.");
                                    }
                                    // Copying into damageAction makes the next pass's clone start
                                    // from the new target and merged values. After the loop it
                                    // also carries those values to the real application.
                                    damageAction.CopyValuesFrom(pretendAction);
                                }
                                else
                                {
                                    Log.Debug(LogName.TriggerManagerRedirect, "Damage was attempted but not successful.");
                                    // A failed redirect attempt ends the loop. In preview the
                                    // amount is set to zero, so the preview shows no damage.
                                    resolvedTarget = true;
                                    if (GameController.PreviewMode)
                                    {
                                        pretendAction.Amount = 0;
                                    }
                                }
                            }

                            // When the target did not change, the loop ends only if there are no
                            // untried alternatives or this is a preview. Otherwise another pass
                            // runs with the chosen redirect now excluded as used.
                            if (!redirected)
                            {
                                if (possibleRedirects.Count() == 0 || GameController.PreviewMode)
                                {
                                    Log.Debug(LogName.TriggerManagerRedirect, "Target has been resolved.");
                                    resolvedTarget = true;
                                }
                            }
                        }
                        else
                        {
                            Log.Debug(LogName.TriggerManagerRedirect, "Target has been resolved.");
                            resolvedTarget = true;
                        }
                    }
                    else
                    {
                        Log.Debug(LogName.TriggerManagerRedirect, "Target has been resolved.");
                        resolvedTarget = true;
                    }
                }
                // Pretend mode is always turned off after the loop. Used redirects are cleared so
                // the next damage instance can use them again. The real list is left alone during
                // previews.
                GameController.PretendMode = false;
                if (!GameController.PreviewMode)
                {
                    Log.Debug(LogName.TriggerManagerRedirect, "Reset used redirect triggers list.");
                    _usedRedirects = new List<ITrigger>();
                }
                _usedRedirectsPreview = new List<ITrigger>();

                // In preview, the caller's action receives the pretend result, including modifiers
                // from the last pretend pass, and no real triggers run afterwards. In a real run,
                // damageAction already refers to the same object as action.
                if (GameController.PreviewMode)
                {
                    ((DealDamageAction) action).CopyValuesFrom(pretendAction);
                }
                else
                {
                    action = damageAction;
                }
            }

            // Real trigger application happens only for a successful action outside preview. Here
            // WouldBeDealtDamage triggers are included, and the decisions recorded during the
            // pretend passes are passed along.
            if (action.IsSuccessful && !GameController.PreviewMode)
            {
                IEnumerator applyTriggers = ApplyTriggers(preMadeDecisions, action, timing, true);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(applyTriggers);
                }
                else
                {
                    GameController.ExhaustCoroutine(applyTriggers);
                    yield return null;
                }
            }
            Log.Debug (LogName.TriggerManager, "TriggerManager.ResolveTrigger END");
            // Clears the damage-type choice after any damage resolution, including previews and
            // unsuccessful actions.
            if (action is DealDamageAction)
            {
                MostRecentlySelectedDamageType = null;
            }
        }

        /// <summary>
        /// Stores one ordering decision. DecisionOrder.First means the chosen trigger goes first.
        /// DecisionOrder.Last means it is held back to go last, and another candidate goes first.
        /// </summary>
        private void AddDecisionMade(TriggerType type, List<PreMadeDecision<ITrigger>> preMadeDecisions, IEnumerable<ITrigger> choices, ITrigger chosen, PreMadeDecision<ITrigger>.DecisionOrder order)
        {
            List<ITrigger> choiceList = new List<ITrigger>();
            choiceList.AddRange(choices);
            preMadeDecisions.Add(new PreMadeDecision<ITrigger>(type, choices, chosen, order));
        }

        private IEnumerator ApplyTriggers(List<PreMadeDecision<ITrigger>> preMadeDecisions, GameAction action, TriggerTiming timing, bool includeWouldBeDealtDamage)
        {
            string pretendReal = GameController.PretendMode ? "Pretend" : "Real";
            Log.Debug(LogName.Profiling, "TriggerManager.ApplyTriggers (" + pretendReal + "): " + action + ", timing: " + timing);
            Log.Debug(LogName.TriggerManager, "TriggerManager.ApplyTriggers (" + pretendReal + "): " + action + ", timing: " + timing);
            // Saved because the per-trigger step below sets ForceFastCoroutines to true or false.
            // It is restored at the end.
            bool wasForcing = GameController.ForceFastCoroutines;
            // Filled by the OnTriggerAdded handler with triggers created while the previous
            // trigger ran. Those triggers are folded into the next selection round.
            List<ITrigger> addedTriggers = new List<ITrigger>();
            // Passes run in ResolutionOrder and stop early if the game ends in the middle of a
            // pass.
            for (int x = 0; x < ResolutionOrder.Count && !GameController.IsGameOver; x ++)
            {
                TriggerType type = ResolutionOrder[x];
                List<ActionDescription> actionTypes = new List<ActionDescription>();
                if (ActionResolutionOrder.ContainsKey(action.GetType()))
                {
                    actionTypes = ActionResolutionOrder[action.GetType()];
                }
                else
                {
                    actionTypes.Add(ActionDescription.Unspecified);
                }
                for (int k = 0; k < actionTypes.Count; k ++)
                {
                    ActionDescription actionDescription = actionTypes.ElementAt(k);
                    // The WouldBeDealtDamage pass is skipped during the pretend redirect runs.
                    if (type == TriggerType.WouldBeDealtDamage && !includeWouldBeDealtDamage)
                    {
                        continue;
                    }
                    bool finishedApplying = false;
                    List<ITrigger> usedTriggers = new List<ITrigger>();
                    // Each iteration applies exactly one trigger and then looks again, because
                    // that trigger may have changed the action or the set of triggers. The pass
                    // ends when nothing applies or when ShouldContinueToApplyTriggers says to
                    // stop.
                    while (!finishedApplying && ShouldContinueToApplyTriggers(action, type))
                    {
                        List<ITrigger> applicable = new List<ITrigger>();
                        // Check for comparitevely applicable triggers
                        var orderedTriggers = (from t in _triggers[type] orderby t.CardSource.Card.PlayIndex select t);
                        foreach (ITrigger t in orderedTriggers)
                        {
                            if (IsTriggerApplicableToSituation(t, action, timing, usedTriggers, actionDescription))
                            {
                                applicable.Add(t);
                            }
                            // only some trigger types are allowed to be used multiple times
                            else if (!DoesTriggerTypeModifyDamageAmount(type))
                            {
                                usedTriggers.Add(t);
                            }
                        }

                        // Add in any triggers that were added during the resolution of the previous trigger
                        for (int i = 0; i < addedTriggers.Count; i ++)
                        {
                            ITrigger added = addedTriggers[i];
                            if (IsTriggerApplicableToSituation(added, action, timing, usedTriggers, actionDescription))
                            {
                                applicable.Add(added);
                            }
                        }
                        addedTriggers = new List<ITrigger>();
                        // Sorting again merges the queued triggers into play order.
                        applicable = applicable.OrderBy(t => t.CardSource.Card.PlayIndex).ToList();
                        if (applicable.Count() == 0)
                        {
                            finishedApplying = true;
                        }
                        else
                        {
                            ITrigger applyMe = null;
                            // Seeded with one false because IsResolutionAmbiguous writes its
                            // answer to index 0.
                            List<bool> isAmbiguous = new List<bool>();
                            isAmbiguous.Add(false);
                            IEnumerator ambiguousE = IsResolutionAmbiguous(applicable, usedTriggers, type, action, isAmbiguous);
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(ambiguousE);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(ambiguousE);
                                yield return null;
                            }

                            // There is a need to let the player chose the order in which the triggers are resolved
                            if (isAmbiguous[0])
                            {
                                // Do we already have a decision
                                if (HasDecisionAlreadyBeenMade(preMadeDecisions, applicable))
                                {
                                    // There is a previous decision that can be applied, use it!
                                    applyMe = GetPreviouslyMadeDecision(preMadeDecisions, applicable);
                                }
                                else
                                {

                                    // Is this a 'what if' thing?
                                    if (GameController.PreviewMode)
                                    {
                                        // Do the first thing because we are in preview mode and ultimately just want an idea of the damage
                                        applyMe = applicable.First();
                                        // A preview never prompts. It takes the earliest candidate
                                        // and flags the preview result to show that the order
                                        // could change the outcome.
                                        CurrentDamagePreviewResult.DoesOrderAffectOutcome = true;
                                    }
                                    // Are all triggers Change Damage Type Triggers?
                                    else if (applicable.All(t => t is ChangeDamageTypeTrigger))
                                    {
                                        // When every candidate only changes the damage type, the
                                        // question becomes which final type to use rather than
                                        // which card goes first.
                                        bool wasForcingInner = GameController.ForceFastCoroutines;
                                        GameController.ForceFastCoroutines = false;
                                        // Get the possible damage types
                                        var possibleCards = applicable.Select(t => t as ChangeDamageTypeTrigger);
                                        // The union of every type the candidates can produce,
                                        // without duplicates.
                                        var possibleTypes = from ct in possibleCards from dt in ct.PossibleDamageTypes select dt;
                                        possibleTypes = possibleTypes.Distinct();
                                        if (possibleTypes.Count() > 1)
                                        {
                                            // Ask the player to chose which one to apply (only if there are actual options to chose from)
                                            List<SelectDamageTypeDecision> storedResults = new List<SelectDamageTypeDecision>();
                                            HeroTurnTakerController decisionMaker = null;
                                            if (action is DealDamageAction && (action as DealDamageAction).DamageSource != null)
                                            {
                                                // The source card's controller decides. With no
                                                // damage source, decisionMaker stays null.
                                                decisionMaker = GameController.FindCardController((action as DealDamageAction).DamageSource).DecisionMaker;
                                            }
                                            List<DamageType> sortedTypes = possibleTypes.ToList();
                                            // Sorted so the offered types appear in enum order.
                                            sortedTypes.Sort();
                                            // The choice is credited to the candidate that offers
                                            // the most damage types.
                                            IEnumerator e = GameController.SelectDamageType(decisionMaker, storedResults, possibleCards.OrderByDescending(ct => ct.PossibleDamageTypes.Count()).First().CardSource, sortedTypes, null, SelectionType.FinalDamageType);
                                            if (UseUnityCoroutines)
                                            {
                                                yield return GameController.StartCoroutine(e);
                                            }
                                            else
                                            {
                                                GameController.ExhaustCoroutine(e);
                                                yield return null;
                                            }
                                            var selectedType = storedResults.First().SelectedDamageType.Value;
                                            // Get the one with the chosen type or any if they do not have that type
                                            ChangeDamageTypeTrigger last = possibleCards.Where(ct => ct.PossibleDamageTypes.Contains(selectedType)).FirstOrDefault();
                                            applyMe = applicable.Where(t => t != last).FirstOrDefault();
                                            // Recorded as a Last decision so the pretend and real
                                            // passes keep the same ordering without asking again.
                                            AddDecisionMade(TriggerType.ChangeDamageType, preMadeDecisions, applicable, last, PreMadeDecision<ITrigger>.DecisionOrder.Last);
                                            MostRecentlySelectedDamageType = selectedType;
                                        }
                                        else
                                        {
                                            // Apply it in the order they came up
                                            ChangeDamageTypeTrigger last = possibleCards.LastOrDefault();
                                            // When all candidates give one type, the order cannot
                                            // change the type. The last candidate is held back,
                                            // any other runs first, and that single type is
                                            // recorded.
                                            applyMe = applicable.Where(t => t != last).FirstOrDefault();
                                            MostRecentlySelectedDamageType = possibleTypes.First();
                                        }
                                    }
                                    // This isn't a preview
                                    else
                                    {
                                        // The previous value is kept in wasForcingInner.
                                        // ForceFastCoroutines stays off while the player makes the
                                        // choice and is restored afterwards.
                                        bool wasForcingInner = GameController.ForceFastCoroutines;

                                        GameController.ForceFastCoroutines = false;
                                        Log.Debug(LogName.FastCoroutines, "ApplyTriggers: Making a decision about ambiguity, turning fast coroutines off.");

                                        // Have the player select a card (trigger)
                                        List<SelectCardDecision> selectCard = new List<SelectCardDecision>();
                                        // The player chooses among distinct cards, so several
                                        // triggers from one card appear as a single option.
                                        IEnumerable<Card> choices = applicable.Select(trigger => trigger.CardSource.Card).Distinct();
                                        SelectionType? secondary = null;
                                        // The secondary selection type labels the prompt. Damage
                                        // modifiers are checked first, then the Ennead groups, and
                                        // then any type that every candidate shares, taken from
                                        // the first candidate's types through ToSelectionType.
                                        if (applicable.All(t => t.Types.Contains(TriggerType.IncreaseDamage) || t.Types.Contains(TriggerType.ReduceDamage) || t.Types.Contains(TriggerType.ModifyDamageAmount)))
                                        {
                                            secondary = SelectionType.ModifyDamageAmount;
                                        }
                                        else if (applicable.All(t => t.Types.Contains(TriggerType.EnneadAnhkEffect)))
                                        {
                                            secondary = SelectionType.EnneadAnkhEffect;
                                        }
                                        else if (applicable.All(t => t.Types.Contains(TriggerType.EnneadElementsEffect)))
                                        {
                                            secondary = SelectionType.EnneadElementsEffect;
                                        }
                                        else if (applicable.All(t => t.Types.Contains(TriggerType.EnneadSunEffect)))
                                        {
                                            secondary = SelectionType.EnneadSunEffect;
                                        }
                                        if (secondary == null)
                                        {
                                            var types = applicable.First().Types;
                                            for (int u = 0; u < types.Count() && secondary == null; u ++)
                                            {
                                                TriggerType trigType = types.ElementAt(u);
                                                if (applicable.All(t => t.Types.Contains(trigType)))
                                                {
                                                    secondary = trigType.ToSelectionType();
                                                }
                                            }
                                        }
                                        IEnumerator selectE = GameController.SelectCardAndStoreResults(action.DecisionMaker, SelectionType.AmbiguousDecision, choices, selectCard, false, true, null, null, null, secondary);
                                        if (UseUnityCoroutines)
                                        {
                                            yield return GameController.StartCoroutine(selectE);
                                        }
                                        else
                                        {
                                            GameController.ExhaustCoroutine(selectE);
                                            yield return null;
                                        }

                                        Log.Debug(LogName.FastCoroutines, "ApplyTriggers: Finished making a decision about ambiguity, turning fast coroutines to: " + wasForcingInner);
                                        GameController.ForceFastCoroutines = wasForcingInner;

                                        SelectCardDecision selectCardDecision = selectCard.FirstOrDefault();
                                        // The card is mapped back to its earliest trigger. That
                                        // trigger is recorded as a First decision for this set of
                                        // candidates.
                                        applyMe = applicable.Where(trigger => trigger.CardSource.Card == selectCardDecision.SelectedCard).First();
                                        AddDecisionMade(type, preMadeDecisions, applicable, applyMe, PreMadeDecision<ITrigger>.DecisionOrder.First);

                                        // Make subsequent decisions for the same players
                                        // Get the list of remaining triggers
                                        if (selectCardDecision.AutoDecided)
                                        {
                                            var remainingTriggers = applicable.Skip(1);
                                            // For each card in the remaining decision that the same player owns
                                            foreach (Card card in selectCardDecision.Choices.Skip(1))
                                            {
                                                ITrigger thisTrigger = applicable.Where(trigger => trigger.CardSource.Card == card).First();
                                                // Make a decision for this trigger
                                                AddDecisionMade(type, preMadeDecisions, remainingTriggers, thisTrigger, PreMadeDecision<ITrigger>.DecisionOrder.First);
                                                remainingTriggers = remainingTriggers.Skip(1);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // When the order does not matter, the earliest-played candidate is
                                // applied.
                                applyMe = applicable.FirstOrDefault();
                            }
                            // Pause before applying, giving other triggers a chance to do their now here triggering
                            Action<ITrigger> addedTriggersDuringExecution = delegate(ITrigger trigger)
                            {
                                if (trigger.ActionType == typeof(PhaseChangeAction) && trigger.DoesMatchTypeAndCriteria(action) && ResolutionOrder.IndexOf(FindIndexTriggerType(trigger)) < ResolutionOrder.IndexOf(type))
                                {
                                    addedTriggers.Add(trigger);
                                }
                                // make sure we don't do the same trigger twice
                                else if (action.GetType() != typeof(PhaseChangeAction) && trigger.ActionType == action.GetType())
                                {
                                    usedTriggers.Add(trigger);
                                }
                            };
                            OnTriggerAdded += addedTriggersDuringExecution;
                            // Fast coroutines are forced in preview, or in pretend mode when the
                            // applied card allows it. In every other case they are switched off.
                            if (GameController.PreviewMode || GameController.PretendMode && applyMe.CardSource.CardController.AllowFastCoroutinesDuringPretend)
                            {
                                GameController.ForceFastCoroutines = true;
                                Log.Debug(LogName.FastCoroutines, "ApplyTriggers: Forcing fast coroutines for action: " + action + " trigger: " + applyMe);
                            }
                            else
                            {
                                GameController.ForceFastCoroutines = false;
                                if (GameController.PretendMode)
                                {
                                    Log.Debug(LogName.FastCoroutines, "ApplyTriggers: Not allowed to force fast coroutines for action: " + action + " because of: " + applyMe);
                                    Log.Debug(LogName.FastCoroutines, "ApplyTriggers: Therefore, ForceFastCoroutines is set to false.");
                                }
                            }
                            Log.Debug(LogName.TriggerManager, "Applying trigger: " + applyMe.ToString());
                            IEnumerator applyE = NotifyTrigger(applyMe, action);
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(applyE);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(applyE);
                                yield return null;
                            }
                            // Unsubscribing right after the trigger finishes limits the handler to
                            // triggers created during that one run.
                            OnTriggerAdded -= addedTriggersDuringExecution;
                            // Make sure you don't apply them twice
                            if (!usedTriggers.Contains(applyMe))
                            {
                                usedTriggers.Add(applyMe);
                            }
                        }
                    }
                }
            }
            // Puts back the caller's fast-coroutine setting that the per-trigger steps overwrote.
            if (GameController.ForceFastCoroutines != wasForcing)
            {
                Log.Debug(LogName.FastCoroutines, "ApplyTriggers: After applying triggers, setting ForceFastCoroutines back to previous value of " + wasForcing);
                GameController.ForceFastCoroutines = wasForcing;
            }
            Log.Debug(LogName.Profiling, "TriggerManager.ApplyTriggers END");
            Log.Debug(LogName.TriggerManager, "TriggerManager.ApplyTriggers END");
        }

        /// <summary>
        /// Simulates damage modifiers on copies of the damage to see whether a conditional
        /// reduction would match at one end of the damage range but not the other. The answer is
        /// appended to isOutcomeAffected.
        /// </summary>
        private IEnumerator DoesDamageModifierOrderAffectOutcome(IEnumerable<ITrigger> triggers, IEnumerable<ITrigger> usedTriggers, DealDamageAction dealDamageAction, List<bool> isOutcomeAffected)
        {
            bool result = false;

            // Get all 'ReduceDamage' triggers
            IEnumerable<ITrigger> conditionals = _triggers[TriggerType.ReduceDamage].Where(t => t.CardSource.CardController.CanOrderAffectOutcome(dealDamageAction) && !usedTriggers.Select(u => u.CardSource.Card).Contains(t.CardSource.Card));
            if (conditionals.Count() > 0)
            {
                // Pretend mode, no preview recording, fast coroutines and a silent log are
                // switched on for the simulation. All four are restored afterwards.
                bool wasPretendMode = GameController.PretendMode;
                GameController.PretendMode = true;
                bool didAddActions = GameController.AddActionsToPreview;
                GameController.AddActionsToPreview = false;
                bool wasForcingInner = GameController.ForceFastCoroutines;
                GameController.ForceFastCoroutines = true;
                bool wasSilent = Log.Silent;
                Log.Silent = true;

                // Copy the action
                Dictionary<ITrigger, int> addedTriggers = new Dictionary<ITrigger, int>();
                // The copy receives every non-conditional increase, giving the highest amount the
                // conditionals could see.
                DealDamageAction copy = new DealDamageAction(dealDamageAction);

                List<ITrigger> conditionalsThatApplyAtHighest = new List<ITrigger>();
                var increases = triggers.Where(t => t.Types.Contains(TriggerType.IncreaseDamage) && !conditionals.Contains(t));
                foreach (ITrigger increase in increases)
                {
                    // Cards that do not allow fast coroutines during pretend run with them off,
                    // and the setting is turned back on afterwards.
                    if (!GameController.PreviewMode && !increase.CardSource.CardController.AllowFastCoroutinesDuringPretend)
                    {
                        GameController.ForceFastCoroutines = false;
                    }
                    IEnumerator performTriggerE = increase.ActionPerformed(copy);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(performTriggerE);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(performTriggerE);
                        yield return null;
                    }

                    if (!GameController.ForceFastCoroutines)
                    {
                        GameController.ForceFastCoroutines = true;
                    }
                }
                // Figure out which triggers apply highest, out of all possibles
                foreach (ITrigger conditional in conditionals)
                {
                    // Records which conditionals match when the damage is at its highest.
                    if (conditional.DoesMatchTypeAndCriteria(copy))
                    {
                        conditionalsThatApplyAtHighest.Add(conditional);
                    }
                }
                List<ITrigger> conditionalsThatApplyAtLowest = new List<ITrigger>();
                // Run each conditional separately
                foreach (ITrigger conditional in conditionals)
                {
                    // Once one conditional shows the order matters, the rest are skipped.
                    if (!result)
                    {
                        int lowestValue = 0;
                        // Each test starts from the highest copy and applies every other
                        // reduction, with conditionals first, to reach the lowest amount this
                        // conditional could see.
                        DealDamageAction testConditional = new DealDamageAction(copy);

                        // Run all the reductions (except this current conditional)
                        var reductions = triggers.Where(t => t.Types.Contains(TriggerType.ReduceDamage) && t.CardSource.Card != conditional.CardSource.Card).OrderByDescending(t => conditionals.Contains(t));
                        foreach (ITrigger reduce in reductions)
                        {
                            if (!GameController.PreviewMode && !reduce.CardSource.CardController.AllowFastCoroutinesDuringPretend)
                            {
                                GameController.ForceFastCoroutines = false;
                            }
                            IEnumerator performTriggerE = reduce.ActionPerformed(testConditional);
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(performTriggerE);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(performTriggerE);
                                yield return null;
                            }

                            if (!GameController.ForceFastCoroutines)
                            {
                                GameController.ForceFastCoroutines = true;
                            }
                        }

                        // Store first value of damage output
                        lowestValue = testConditional.Amount;

                        // Now, run this conditional and see if it changes
                        if (conditional.DoesMatchTypeAndCriteria(testConditional))
                        {
                            conditionalsThatApplyAtLowest.Add(conditional);
                        }

                        // This is compared only while the lowest amount is still positive. A
                        // conditional that matches at only one end makes the order matter. For
                        // example, "reduce if 3 or more" matches at 4 but not at 2.
                        if (lowestValue > 0)
                        {
                            // compare highest to lowest
                            if (conditionalsThatApplyAtHighest.Contains(conditional) && !conditionalsThatApplyAtLowest.Contains(conditional))
                            {
                                result = true;
                            }
                            else if (conditionalsThatApplyAtLowest.Contains(conditional) && !conditionalsThatApplyAtHighest.Contains(conditional))
                            {
                                result = true;
                            }
                        }
                    }
                }
                GameController.PretendMode = wasPretendMode;
                GameController.ForceFastCoroutines = wasForcingInner;
                GameController.AddActionsToPreview = didAddActions;
                Log.Silent = wasSilent;
            }
            // Appended rather than indexed, so the caller passes an empty list and reads index 0.
            isOutcomeAffected.Add(result);
        }

        /// <summary>
        /// Returns the first bucket in ResolutionOrder that holds the trigger. A trigger found only
        /// in the RedirectDamage bucket, or in no bucket, is reported as Other.
        /// </summary>
        private TriggerType FindIndexTriggerType(ITrigger trigger)
        {
            foreach (TriggerType type in ResolutionOrder)
            {
                foreach (ITrigger t in _triggers[type])
                {
                    if (trigger == t)
                    {
                        return type;
                    }
                }
            }
            return TriggerType.Other;
        }
        /// <summary>
        /// Uses the first recorded decision whose choices include every current candidate. A First
        /// decision returns its pick only if that pick is still a candidate. A Last decision
        /// returns any candidate other than the held-back one, which gives null when only that one
        /// remains.
        /// </summary>
        private ITrigger GetPreviouslyMadeDecision(IEnumerable<PreMadeDecision<ITrigger>> preMadeDecisions, List<ITrigger> choices)
        {
            foreach (PreMadeDecision<ITrigger> svar in preMadeDecisions)
            {
                if (choices.IsSubsetOf(svar.Choices))
                {
                    if (choices.Contains(svar.Selected) && svar.Order == PreMadeDecision<ITrigger>.DecisionOrder.First)
                    {
                        return svar.Selected;
                    }
                    else if (svar.Order == PreMadeDecision<ITrigger>.DecisionOrder.Last)
                    {
                        return choices.Where(t => t != svar.Selected).FirstOrDefault();
                    }
                }
            }
            return null;
        }

        private bool HasDecisionAlreadyBeenMade(IEnumerable<PreMadeDecision<ITrigger>> preMadeDecisions, List<ITrigger> choices)
        {
            // A null lookup counts as "no decision", so the lookup runs again when the caller
            // fetches the result.
            return GetPreviouslyMadeDecision(preMadeDecisions, choices) != null;
        }

        /// <summary>
        /// Chooses the used list that matches the mode, so preview runs neither read nor fill the
        /// real record.
        /// </summary>
        private bool HasRedirectBeenUsed(ITrigger trigger)
        {
            if (!GameController.PreviewMode)
            {
                Log.Debug(LogName.TriggerManager, "Has redirect " + trigger.CardSource.Card.Title + " been used?: " + _usedRedirects.Contains(trigger));
                return _usedRedirects.Contains(trigger);
            }
            else
            {
                Log.Debug(LogName.TriggerManager, "Has preview redirect " + trigger.CardSource.Card.Title + " been used?: " + _usedRedirects.Contains(trigger));
                return _usedRedirectsPreview.Contains(trigger);
            }
        }

        private bool IsMarkedForRemoval(ITrigger trigger)
        {
            return _removeUs.Contains(trigger);
        }

        /// <summary>
        /// Decides whether the players must choose an order and writes the answer to
        /// isAmbiguous[0], so callers seed that list with one element. Cheap exclusions run first
        /// and the damage simulation runs last.
        /// </summary>
        private IEnumerator IsResolutionAmbiguous(List<ITrigger> triggers, IEnumerable<ITrigger> previouslyUsedTriggers, TriggerType type, GameAction action, List<bool> isAmbiguous)
        {
            Log.Debug(LogName.Profiling, "TriggerManager.IsResolutionAmbiguous");
            // One candidate is never ambiguous.
            bool result = triggers.Count() > 1;

            result &= !(action is PhaseChangeAction);
            // There cannot be a conflict if this is a cancelled damage action
            result &= !(type == TriggerType.CancelAction);
            // Order doesn't matter if on this type
            result &= !(type == TriggerType.GameOver);
            // Order doesn't matter if on this type
            result &= !(type == TriggerType.AddStatusEffect);
            // Order doesn't matter if on this type
            result &= !(type == TriggerType.AddTrigger);
            // Order doesn't matter if on this type
            result &= !(type == TriggerType.RemoveTrigger);
            // Order doesn't matter if on this type
            result &= !(type == TriggerType.ImmuneToDamage);
            // Order doesn't matter if on this type
            result &= !(type == TriggerType.Hidden);
            // Order doesn't matter if on this type
            result &= !(type == TriggerType.ChangeTriggerCriteria);
            // Order doesn't matter if on this type
            result &= !(type == TriggerType.ShowMessage);
            // Order doesn't matter if on this type
            result &= !(type == TriggerType.RemoveTarget);

            // All triggers that are being applied at this time originate from the same card
            var sameCard = triggers.First().CardSource.Card;
            // Triggers that all come from one card are treated as having no ordering conflict.
            if (result && triggers.All(t => t.CardSource.Card == sameCard))
            {
                result &= false;
            }

            // There is only one card that wants to apply this type of trigger, thus, no ambiguity
            if (result)
            {
                string identifier = triggers.First().CardSource.Card.Identifier;
                // Identical copies of a card, with nothing next to or under them and no
                // damage-type changes, are interchangeable, so their order does not matter.
                if (triggers.All(trigger => !(trigger is ChangeDamageTypeTrigger) && trigger.CardSource.Card.Identifier == identifier && trigger.CardSource.Card.NextToLocation.Cards.Count() == 0 && trigger.CardSource.Card.UnderLocation.Cards.Count() == 0))
                {
                    result &= false;
                }
            }

            // None are optional
            if (result)
            {
                // If every candidate is optional, no ordering decision is forced.
                result &= !triggers.All(t => t.IsActionOptional == true);
            }

            // For damage modifiers, at least one controller must say the order can affect the
            // outcome. The simulation runs only if every card opts into it. Otherwise the result
            // stays ambiguous without simulating.
            if (result && action is DealDamageAction && DoesTriggerTypeModifyDamageAmount(type))
            {
                // Check if altering the order would matter or not
                // Check if at least one of them cares about this effect
                if (!triggers.Any(t => t.CardSource.CardController.CanOrderAffectOutcome(action)))
                {
                    result &= false;
                }
                if (result)
                {
                    // check if order would matter or not gets run last because it can be very expensive to run: it essentially runs the ActionPerformed method of all triggers in the list to see what they do
                    if (triggers.All(t => t.CardSource.CardController.RunModifyDamageAmountSimulationForThisCard))
                    {
                        List<bool> isOrderAffected = new List<bool>();
                        IEnumerator outcomeE = DoesDamageModifierOrderAffectOutcome(triggers, previouslyUsedTriggers, (DealDamageAction)action, isOrderAffected);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(outcomeE);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(outcomeE);
                            yield return null;
                        }
                        result &= isOrderAffected[0];
                    }
                }
            }

            isAmbiguous[0] = result;
        }

        private bool IsResponder(GameAction action, ITrigger trigger)
        {
            // With no Responders filter on the action, every trigger may respond.
            if (action.Responders != null)
            {
                return action.Responders(trigger);
            }
            else
            {
                return true;
            }
        }

        private bool IsTriggerApplicableToSituation(ITrigger trigger, GameAction action, TriggerTiming timing, IEnumerable<ITrigger> usedTriggers, ActionDescription actionDescription)
        {
            // A trigger applies only if it is unmarked, not yet used in this pass, accepted by the
            // action's responder filter, of the right timing, and matching the action's type and
            // criteria.
            bool result = !IsMarkedForRemoval(trigger) && !usedTriggers.Contains(trigger) && IsResponder(action, trigger) && trigger.Timing == timing && trigger.DoesMatchTypeAndCriteria(action);
            if (trigger.RequireActionSuccess)
            {
                result &= action.IsSuccessful;
            }
            // A trigger without descriptions applies only in the Unspecified pass. For damage, a
            // trigger listing DamageTaken applies in the first of the two passes.
            if (trigger.ActionDescriptions != null)
            {
                result &= trigger.ActionDescriptions.Contains(actionDescription);
            }
            else
            {
                result &= actionDescription == ActionDescription.Unspecified;
            }
            return result;
        }

        private IEnumerator NotifyTrigger(ITrigger trigger, GameAction action)
        {
            Log.Debug(LogName.Profiling, "TriggerManager.NotifyTrigger: "+trigger);
            // Inhibitors are allowed only while a status-effect trigger runs. The flag is set to
            // false afterwards, whatever its value was before.
            if (trigger.IsStatusEffect)
            {
                GameController.AllowInhibitors = true;
            }
            IEnumerator actionE = trigger.ActionPerformed(action);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(actionE);
            }
            else
            {
                GameController.ExhaustCoroutine(actionE);
                yield return null;
            }
            if (trigger.IsStatusEffect)
            {
                GameController.AllowInhibitors = false;
            }
        }

        private void RemoveTrigger(ITrigger trigger)
        {
            // Checks every bucket because a WouldBeDealtDamage trigger can be stored in two of
            // them. List.Remove takes one occurrence from each bucket.
            for (int lowTag = _triggers.Keys.Count - 1; lowTag >= 0; lowTag --)
            {
                if (_triggers[_triggers.Keys.ElementAt(lowTag)].Contains(trigger))
                {
                    _triggers[_triggers.Keys.ElementAt(lowTag)].Remove(trigger);
                }
            }
        }

        private bool ShouldContinueToApplyTriggers(GameAction action, TriggerType type)
        {
            bool result = true;

            // The game ending stops every pass.
            result &= !GameController.IsGameOver;

            if (action is DealDamageAction)
            {
                // Damage modifiers and redirects stop once the damage can no longer be dealt.
                if (DoesTriggerTypeModifyDamageAmount(type) || type == TriggerType.RedirectDamage)
                {
                    result &= (action as DealDamageAction).CanDealDamage;
                }
            }

            if (action is PhaseChangeAction)
            {
                // A phase change stops taking triggers once an override for the next phase has
                // been set.
                result &= GameController.Game.OverrideNextTurnPhase == null;
            }

            if (!result)
            {
                Log.Debug(LogName.TriggerManagerRedirect, "ShouldContinueToApplyTriggers?:" + result);
            }
            return result;
        }

        private bool IsPermittableRedirectTrigger(GameAction action, ITrigger trigger)
        {
            // A trigger that needs success cannot redirect an action that has already failed.
            if (!action.IsSuccessful && trigger.RequireActionSuccess)
            {
                return false;
            }

            if (action is DealDamageAction)
            {
                DealDamageAction damageAction = action as DealDamageAction;
                // Both the damage source and the target must be visible to the trigger's card.
                if (!GameController.IsCardVisibleToCardSource(damageAction.DamageSource, trigger.CardSource) || !GameController.IsCardVisibleToCardSource(damageAction.Target, trigger.CardSource))
                {
                    return false;
                }
            }
            // Don't redirect into a place it shouldn't be
            return !IsMarkedForRemoval(trigger) && trigger.Timing == TriggerTiming.Before && !HasRedirectBeenUsed(trigger);
        }

        private bool DoesTriggerTypeModifyDamageAmount(TriggerType type)
        {
            // These four types are the ones that keep unmatched triggers eligible, need
            // CanDealDamage, and can run the order simulation.
            return type == TriggerType.IncreaseDamage || type == TriggerType.ModifyDamageAmount || type == TriggerType.ReduceDamage || type == TriggerType.ModifyDamageAmountAfterCalculations;
        }
    }
}
