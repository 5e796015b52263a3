using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A Decision for a single target.
    /// </summary>
    public class SelectTargetDecision : SelectCardDecision
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTargetDecision" /> class.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="hero">The hero.</param>
        /// <param name="choices">The choices.</param>
        /// <param name="isOptional">if set to <c>true</c> [is optional].</param>
        /// <param name="allowAutoDecide">if set to <c>true</c> [allow automatic decide].</param>
        /// <param name="additionalCriteria">The additional criteria.</param>
        /// <param name="damageSource">The damage source.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="damageType">Type of the damage.</param>
        /// <param name="isIrreducible">if set to <c>true</c> [is irreducible].</param>
        /// <param name="dynamicNumberOfTimes">The dynamic number of times.</param>
        /// <param name="gameAction">The game action.</param>
        /// <param name="followUpDamageInformation">The follow up damage information.</param>
        /// <param name="dynamicFollowUpDamageInformation">The dynamic follow up damage information.</param>
        /// <param name="selectEvenIfCannotPerformAction">if set to <c>true</c> [select even if cannot perform action].</param>
        /// <param name="overrideIdentifier">The override identifier.</param>
        /// <param name="extraInfo">The extra information.</param>
        /// <param name="selectionType">Type of the selection.</param>
        /// <param name="cardSource">The card source.</param>
        public SelectTargetDecision(GameController gameController, HeroTurnTakerController hero,
            IEnumerable<Card> choices, bool isOptional, bool allowAutoDecide,
            Func<Card, bool> additionalCriteria, Card damageSource, int? amount, DamageType? damageType,
            bool isIrreducible, Func<Card, int?> dynamicNumberOfTimes, GameAction gameAction,
            IEnumerable<DealDamageAction> followUpDamageInformation, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation,
            bool selectEvenIfCannotPerformAction, string overrideIdentifier = null, Func<string> extraInfo = null, SelectionType selectionType = SelectionType.SelectTarget,
            CardSource cardSource = null)
            : base(gameController, hero, selectionType, choices, isOptional, allowAutoDecide, additionalCriteria, gameAction,
            followUpDamageInformation, overrideIdentifier, extraInfo, cardSource)
        {
            // This constructor takes a fixed amount. The dynamic-amount constructor chains here
            // and then replaces the amount, so anything set here also applies to that path.
            DamageSource = damageSource;
            Amount = amount;
            DamageType = damageType;
            IsIrreducible = isIrreducible;
            DynamicNumberOfTimes = dynamicNumberOfTimes;
            FollowUpDamageInformation = followUpDamageInformation;
            DynamicFollowUpDamageInformation = dynamicFollowUpDamageInformation;
            SelectEvenIfCannotPerformAction = selectEvenIfCannotPerformAction;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTargetDecision" /> class.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="hero">The hero.</param>
        /// <param name="choices">The choices.</param>
        /// <param name="isOptional">if set to <c>true</c> [is optional].</param>
        /// <param name="allowAutoDecide">if set to <c>true</c> [allow automatic decide].</param>
        /// <param name="additionalCriteria">The additional criteria.</param>
        /// <param name="damageSource">The damage source.</param>
        /// <param name="dynamicAmount">The dynamic amount.</param>
        /// <param name="damageType">Type of the damage.</param>
        /// <param name="isIrreducible">if set to <c>true</c> [is irreducible].</param>
        /// <param name="dynamicNumberOfTimes">The dynamic number of times.</param>
        /// <param name="gameAction">The game action.</param>
        /// <param name="followUpDamageInformation">The follow up damage information.</param>
        /// <param name="dynamicFollowUpDamageInformation">The dynamic follow up damage information.</param>
        /// <param name="selectEvenIfCannotPerformAction">if set to <c>true</c> [select even if cannot perform action].</param>
        /// <param name="overrideIdentifier">The override identifier.</param>
        /// <param name="extraInfo">The extra information.</param>
        /// <param name="selectionType">Type of the selection.</param>
        /// <param name="cardSource">The card source.</param>
        public SelectTargetDecision(GameController gameController, HeroTurnTakerController hero,
            IEnumerable<Card> choices, bool isOptional, bool allowAutoDecide,
            Func<Card, bool> additionalCriteria, Card damageSource, Func<Card, int?> dynamicAmount, DamageType? damageType,
            bool isIrreducible, Func<Card, int?> dynamicNumberOfTimes, GameAction gameAction,
            IEnumerable<DealDamageAction> followUpDamageInformation, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation,
            bool selectEvenIfCannotPerformAction, string overrideIdentifier = null, Func<string> extraInfo = null, SelectionType selectionType = SelectionType.SelectTarget,
            CardSource cardSource = null)
            : this(gameController, hero, choices, isOptional, allowAutoDecide, additionalCriteria, damageSource, (int?)0, damageType,
            isIrreducible, dynamicNumberOfTimes, gameAction,
            followUpDamageInformation, dynamicFollowUpDamageInformation,
            selectEvenIfCannotPerformAction, overrideIdentifier, extraInfo, selectionType, cardSource)
        {
            // The (int?)0 passed in the chained call only picks the fixed-amount overload. The
            // real amount comes from this function.
            _dynamicAmount = dynamicAmount;
            // Amount is cleared so the 0 from the chained call never acts as a fixed amount, and
            // DynamicAmount returns this function instead of wrapping 0.
            Amount = null;
        }

        /// <summary>
        /// Gets the amount.
        /// </summary>
        /// <value>the amount.</value>
        public int? Amount { get; set; }
        
        /// <summary>
        /// private version of property, only for internal use.
        /// </summary>
        private Func<Card, int?> _dynamicAmount;
        /// <summary>
        /// Function that calculates the amount, if it is needed.
        /// </summary>
        /// <value>The dynamic amount.</value>
        public Func<Card, int?> DynamicAmount
        {
            get
            {
                // A fixed amount is exposed through the same function shape, so callers can always
                // use DynamicAmount when either kind of amount is set. It is null only when
                // neither is set.
                if(_dynamicAmount == null)
                {
                    if(Amount != null)
                    {
                        // The lambda captures this instance, so it reads Amount when it runs.
                        // Later changes to Amount take effect, and setting Amount to null
                        // afterwards makes .Value throw.
                        return (target) => Amount.Value;
                    }
                }

                return _dynamicAmount;
            }
        }


        /// <summary>
        /// Gets the damage source.
        /// </summary>
        /// <value>The damage source.</value>
        public Card DamageSource { get; set; }

        /// <summary>
        /// Gets the type of the damage.
        /// </summary>
        /// <value>the type of the damage.</value>
        public DamageType? DamageType { get; set; }

        /// <summary>
        /// Gets whether this damage will ignore modifiers.
        /// </summary>
        public bool IsIrreducible { get; set; }

        /// <summary>
        /// Gets the dynamic number of times a card can be selected.
        /// </summary>
        /// <value>the dynamic number of times.</value>
        public Func<Card, int?> DynamicNumberOfTimes { get; private set; }

        /// <summary>
        /// Gets the follow up damage information.
        /// </summary>
        /// <value>the follow up damage information.</value>
        public IEnumerable<DealDamageAction> FollowUpDamageInformation { get; set; }

        /// <summary>
        /// Gets the dynamic follow up damage information.
        /// </summary>
        /// <value>the dynamic follow up damage information.</value>
        public Func<Card, IEnumerable<DealDamageAction>> DynamicFollowUpDamageInformation { get; set; }
        
        /// <summary>
        /// Gets the damage action.
        /// </summary>
        /// <value>the damage action.</value>
        public DealDamageAction DealDamageAction
        {
            get
            {
                // This branch handles only a dynamic amount; a fixed Amount goes to the next branch.
                // It calls DamageType.Value without a null check.
                if (_dynamicAmount != null)
                {
                    return new DealDamageAction(this.CardSource, this.DamageSource, null, this.DynamicAmount, this.DamageType.Value, this.IsIrreducible, null);
                }
                else if (Amount != null)
                {
                    // A fixed amount builds an action only when a damage type is also known;
                    // otherwise it falls through to null.
                    if (DamageType != null)
                    {
                        return new DealDamageAction(this.CardSource, this.DamageSource, null, this.Amount.Value, this.DamageType.Value, this.IsIrreducible, null);
                    }
                }
                // Null means this decision carries no amount to deal as damage.
                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="SelectTargetDecision" /> should
        /// select even if the card cannot perform the action it wants to perform.
        /// </summary>
        /// <value><c>true</c> if select even if the card cannot perform the action it wants to perform; otherwise, <c>false</c>.</value>
        public bool SelectEvenIfCannotPerformAction { get; set; }

        /// <summary>
        /// Select the card at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        public override void ChooseIndex(int index)
        {
            base.ChooseIndex(index);
            // For DealDamageSelf, the chosen card is also the damage source. The base selection
            // must run first so that SelectedCard is set.
            if(this.SelectionType == SelectionType.DealDamageSelf)
            {
                this.DamageSource = this.SelectedCard;
            }
        }
    }
}
