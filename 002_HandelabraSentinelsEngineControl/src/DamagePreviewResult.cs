/*
 * Collects the game actions gathered while previewing one damage event. The first DealDamageAction
 * added becomes the action the pass-through properties read. Every later action is kept in arrival
 * order unless it matches one already kept, in which case only a counter on the match changes.
 * Each kept action records how many redirects had been added by then, which lets
 * IsActionRemovedAfterRedirect tell whether a redirect arrived after it. The pass-through
 * properties dereference DealDamageAction, so they throw until one has been added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class DamagePreviewResult
    {
        public bool IsResultKnowable { get; set; }
        public bool DoesOrderAffectOutcome { get; set; }
        public CardSource CardSource { get { return DealDamageAction.CardSource; } }
        public Card DamageSource { get { return DealDamageAction.DamageSource; } }
        public Card Target { get { return DealDamageAction.Target; } }
        /// <summary>
        /// Negative amounts are clamped to zero, so an action amount of -2 reads as 0 here.
        /// </summary>
        public int? Amount { get { return Math.Max(0, DealDamageAction.Amount); } }
        public DamageType? DamageType { get { return DealDamageAction.DamageType; } }

        public DealDamageAction DealDamageAction { get; private set; }
        public List<GameAction> OrderedGameActions { get; private set; }
        /// <summary>
        /// Maps each kept action to the redirect count at the moment it was kept. That value grows
        /// by one for each duplicate later merged into it.
        /// </summary>
        private Dictionary<GameAction, int> GameActionDuplicates { get; set; }
        private int NumberOfRedirects { get; set; }

        public DamagePreviewResult()
        {
            OrderedGameActions = new List<GameAction>();
            IsResultKnowable = true;
            NumberOfRedirects = 0;
            GameActionDuplicates = new Dictionary<GameAction, int>();
        }

        /// <summary>
        /// Example trace: a redirect R is added, so the count becomes 1 and R is stored with 1. A
        /// reduction X from another card is stored with 1. A second redirect from a third card
        /// raises the count to 2. X now has 1 &lt; 2, so IsActionRemovedAfterRedirect(X) is true.
        /// </summary>
        public void AddAction(GameAction action)
        {
            // Only the first DealDamageAction is taken as the previewed damage. Any later one goes
            // through the duplicate check like every other action.
            if (action is DealDamageAction && DealDamageAction == null)
            {
                DealDamageAction = (DealDamageAction)action;
            }
            else
            {
                if (!IsDuplicate(action))
                {
                    if (action is RedirectDamageAction)
                    {
                        // The counter is raised before storing, so a redirect records a count that
                        // includes itself.
                        NumberOfRedirects++;
                    }
                    OrderedGameActions.Add(action);
                    GameActionDuplicates.Add(action, NumberOfRedirects);
                }
                else
                {
                    // The duplicate is not listed. The matching kept action's stored count grows
                    // by one instead.
                    GameActionDuplicates[GetDuplicate(action)]++;
                }
            }
        }

        /// <summary>
        /// True only for a kept, non-transient action whose stored count is below the current
        /// redirect total. Actions never kept return false.
        /// </summary>
        public bool IsActionRemovedAfterRedirect(GameAction action)
        {
            if (!IsTransientRedirect(action) && GameActionDuplicates.ContainsKey(action))
            {
                return (GameActionDuplicates[action] < NumberOfRedirects);
            }
            return false;
        }

        /// <summary>
        /// An action without a CardSource is never transient. Otherwise it is transient if it is a
        /// redirect itself, or if its source card is the source card of any kept redirect.
        /// </summary>
        public bool IsTransientRedirect(GameAction action)
        {
            if (action.CardSource != null)
            {
                return
                (action is RedirectDamageAction) ||
               (
                    (OrderedGameActions.Where(a => a is RedirectDamageAction && a.CardSource != null).Select(a => a.CardSource.Card).Contains(action.CardSource.Card))
                );
            }
            return false;
        }

        /// <summary>
        /// Only the first kept redirect whose source has a controller is asked. Its answer is
        /// returned even when false, and later redirects are not consulted.
        /// </summary>
        public bool IsActionConditionForRedirect(GameAction action)
        {
            foreach (GameAction gameAction in OrderedGameActions.Where(a => a is RedirectDamageAction))
            {
                if (gameAction.CardSource != null && gameAction.CardSource.CardController != null)
                {
                    return gameAction.CardSource.CardController.IsActionConditionForRedirect(action);
                }
            }
            return false;
        }

        private bool IsDuplicate(GameAction action)
        {
            return GetDuplicate(action) != null;
        }
        /// <summary>
        /// An action with no CardSource matches any kept action of the same runtime type. Otherwise
        /// the source cards must be the same card. Increases must also agree on IsNemesisEffect and
        /// AmountToIncrease, and reductions on AmountToReduce. Other types match on type and source
        /// alone. The first match in list order is returned, or null.
        /// </summary>
        private GameAction GetDuplicate(GameAction action)
        {
            foreach (GameAction gameAction in OrderedGameActions)
            {
                if (action.CardSource == null || (gameAction.CardSource != null && action.CardSource.Card == gameAction.CardSource.Card))
                {
                    if (action.GetType() == gameAction.GetType())
                    {
                        if (action is IncreaseDamageAction && gameAction is IncreaseDamageAction)
                        {
                            IncreaseDamageAction increaseDamageAction = action as IncreaseDamageAction;
                            IncreaseDamageAction existingIncreaseDamageAction = gameAction as IncreaseDamageAction;
                            if (increaseDamageAction.IsNemesisEffect == existingIncreaseDamageAction.IsNemesisEffect &&
                                (action as IncreaseDamageAction).AmountToIncrease == (gameAction as IncreaseDamageAction).AmountToIncrease)
                            {
                                return gameAction;
                            }
                        }
                        else if (action is ReduceDamageAction && gameAction is ReduceDamageAction)
                        {
                            if ((action as ReduceDamageAction).AmountToReduce == (gameAction as ReduceDamageAction).AmountToReduce)
                            {
                                return gameAction;
                            }
                        }
                        else
                        {
                            return gameAction;
                        }
                    }
                }
            }
            return null;
        }
    }
}
