using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine
{
    /// <summary>
    /// A Decision to select multiple targets
    /// </summary>
    public class SelectTargetsDecision : SelectCardsDecision
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTargetsDecision" /> class.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="hero">The hero.</param>
        /// <param name="criteria">The criteria.</param>
        /// <param name="numberOfCards">The number of cards.</param>
        /// <param name="isOptional">if set to <c>true</c> [is optional].</param>
        /// <param name="requiredDecisions">The required decisions.</param>
        /// <param name="allowAutoDecide">if set to <c>true</c> [allow automatic decide].</param>
        /// <param name="damageSource">The damage source.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="damageType">Type of the damage.</param>
        /// <param name="isIrreducible">if set to <c>true</c> [is irreducible].</param>
        /// <param name="dynamicNumberOfTargets">The dynamic number of targets.</param>
        /// <param name="followUpDamageInformation">The follow up damage information.</param>
        /// <param name="dynamicFollowUpDamageInformation">The dynamic follow up damage information.</param>
        /// <param name="selectTargetsEvenIfCannotPerformAction">if set to <c>true</c> [select targets even if cannot perform action].</param>
        /// <param name="extraInfo">The extra information.</param>
        /// <param name="selectionType">Type of the selection.</param>
        /// <param name="cardSource">The card source.</param>
        public SelectTargetsDecision(GameController gameController, HeroTurnTakerController hero,
            Func<Card, bool> criteria, int? numberOfCards = 1, bool isOptional = false, int? requiredDecisions = null,
            bool allowAutoDecide = false, Card damageSource = null, int? amount = null, DamageType? damageType = null, bool isIrreducible = false,
            IEnumerable<DealDamageAction> followUpDamageInformation = null, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation = null,
            bool selectTargetsEvenIfCannotPerformAction = false, Func<int> dynamicNumberOfTargets = null, Func<string> extraInfo = null, SelectionType selectionType = SelectionType.SelectTarget,
            CardSource cardSource = null)
            : base(gameController, hero, criteria, selectionType, numberOfCards, isOptional, requiredDecisions, true, allowAutoDecide, false, dynamicNumberOfTargets, null, extraInfo, cardSource)
        {
            // The dynamic-amount constructor chains here with a 0 amount and then overwrites it,
            // so these assignments also serve that path.
            DamageSource = damageSource;
            Amount = amount;
            DamageType = damageType;
            IsIrreducible = isIrreducible;
            FollowUpDamageInformation = followUpDamageInformation;
            DynamicFollowUpDamageInformation = dynamicFollowUpDamageInformation;
            SelectTargetsEvenIfCannotPerformAction = selectTargetsEvenIfCannotPerformAction;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTargetsDecision" /> class.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="hero">The hero.</param>
        /// <param name="criteria">The criteria.</param>
        /// <param name="numberOfCards">The number of cards.</param>
        /// <param name="isOptional">if set to <c>true</c> [is optional].</param>
        /// <param name="requiredDecisions">The required decisions.</param>
        /// <param name="allowAutoDecide">if set to <c>true</c> [allow automatic decide].</param>
        /// <param name="damageSource">The damage source.</param>
        /// <param name="dynamicAmount">The dynamic amount.</param>
        /// <param name="damageType">Type of the damage.</param>
        /// <param name="isIrreducible">if set to <c>true</c> [is irreducible].</param>
        /// <param name="dynamicNumberOfTargets">The dynamic number of targets.</param>
        /// <param name="followUpDamageInformation">The follow up damage information.</param>
        /// <param name="dynamicFollowUpDamageInformation">The dynamic follow up damage information.</param>
        /// <param name="selectTargetsEvenIfCannotPerformAction">if set to <c>true</c> [select targets even if cannot perform action].</param>
        /// <param name="extraInfo">The extra information.</param>
        /// <param name="selectionType">Type of the selection.</param>
        /// <param name="cardSource">The card source.</param>
        public SelectTargetsDecision(GameController gameController, HeroTurnTakerController hero,
            Func<Card, bool> criteria, int? numberOfCards = 1, bool isOptional = false, int? requiredDecisions = null,
            bool allowAutoDecide = false, Card damageSource = null, Func<Card, int?> dynamicAmount = null, DamageType? damageType = null, bool isIrreducible = false,
            IEnumerable<DealDamageAction> followUpDamageInformation = null, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation = null,
            bool selectTargetsEvenIfCannotPerformAction = false, Func<int> dynamicNumberOfTargets = null, Func<string> extraInfo = null, SelectionType selectionType = SelectionType.SelectTarget,
            CardSource cardSource = null)
            : this(gameController, hero, criteria, numberOfCards, isOptional, requiredDecisions, allowAutoDecide, damageSource, (int?)0, damageType, isIrreducible, followUpDamageInformation, dynamicFollowUpDamageInformation, selectTargetsEvenIfCannotPerformAction, dynamicNumberOfTargets, extraInfo, selectionType, cardSource)
        {
            // This replaces the placeholder 0 passed through the chained call. Clearing Amount
            // afterwards keeps GetNextSelectCardDecision on the dynamic branch.
            DynamicAmount = dynamicAmount;
            Amount = null;
        }

        /// <summary>
        /// Gets the amount.
        /// </summary>
        /// <value>the amount.</value>
        public int? Amount { get; private set; }

        /// <summary>
        /// Gets the dynamic amount.
        /// </summary>
        /// <value>the dynamic amount.</value>
        public Func<Card, int?> DynamicAmount { get; private set; }

        /// <summary>
        /// Gets the damage source.
        /// </summary>
        /// <value>the damage source.</value>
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
        /// Gets a value indicating whether this <see cref="SelectTargetsDecision" /> should select targets even
        /// if cannot perform action.
        /// </summary>
        /// <value><c>true</c> if should select targets even if cannot perform action; otherwise, <c>false</c>.</value>
        public bool SelectTargetsEvenIfCannotPerformAction { get; set; }

        /// <summary>
        /// Gets the next select card decision.
        /// </summary>
        /// <returns>the next select card decision.</returns>
        public override SelectCardDecision GetNextSelectCardDecision()
        {
            Log.Debug(LogName.AutoDecide, "SelectTargetsDecision.GetNextSelectCardDecision");
            // Choices are recomputed for each sub-decision, so cards entering or leaving play
            // between picks are reflected.
            IEnumerable<Card> choices = GameController.FindCardsWhere(Criteria, true);
            if (EliminateOptions)
            {
                // When EliminateOptions is set, cards already picked by earlier sub-decisions are
                // removed from the choices.
                choices = choices.Where(delegate(Card card)
                {
                    // A card counts as already picked if its play index matches the recorded one,
                    // or if either index is null. A card that left and re-entered play with a new
                    // play index can be picked again.
                    return _selectCardDecisions.Where(d => d.SelectedCard == card
                        && (d.PlayIndexOfSelectedCard == null || card.PlayIndex == null || d.PlayIndexOfSelectedCard.Value == card.PlayIndex.Value)).Count() == 0;
                });
            }

            // A pick is optional only after the required number has been reached. For example,
            // with RequiredDecisions = 2, picks 1 and 2 are mandatory and pick 3 is optional. With
            // RequiredDecisions null, every pick is mandatory here, whatever the base IsOptional
            // says.
            bool isOptional = RequiredDecisions != null && !(RequiredDecisions.Value > _selectCardDecisions.Count());
            SelectTargetDecision retVal = null;

            string dynamicNextIdentifier = GetNextSubDecisionIdentifier();

            // The dynamic amount wins when present. The single-target constructor then leaves
            // Amount null, so each target's amount is computed from that target.
            if (DynamicAmount != null)
            {
                // The per-card criteria and the dynamic number of times are passed as null,
                // because Criteria has already filtered the choices.
                retVal = new SelectTargetDecision(GameController, this.HeroTurnTakerController, choices, isOptional, AllowAutoDecide,
                    null, DamageSource, DynamicAmount, DamageType, IsIrreducible, null, null, FollowUpDamageInformation,
                    DynamicFollowUpDamageInformation, SelectTargetsEvenIfCannotPerformAction, dynamicNextIdentifier, ExtraInfo, SelectionType, CardSource);
            }
            else
            {
                // A null Amount also takes this path, giving a sub-decision with no amount. Its
                // DealDamageAction is then null.
                retVal = new SelectTargetDecision(GameController, this.HeroTurnTakerController, choices, isOptional, AllowAutoDecide,
                    null, DamageSource, Amount, DamageType, IsIrreducible, null, null, FollowUpDamageInformation,
                    DynamicFollowUpDamageInformation, SelectTargetsEvenIfCannotPerformAction, dynamicNextIdentifier, ExtraInfo, SelectionType, CardSource);
            }
            // This reads as (more than one card possible) OR (an override index is set). A null
            // count or null dynamic count counts as possibly more than one. For example,
            // NumberOfCards = 1 with no override leaves SequenceIndex unset.
            if ((this.DynamicNumberOfCards == null || this.DynamicNumberOfCards() > 1) &&
                (!this.NumberOfCards.HasValue || (this.NumberOfCards.HasValue && this.NumberOfCards.Value > 1)) ||
                this.OverrideSequenceIndex != null)
            {
                // The count is taken before this decision is added, so the first sub-decision gets
                // index 1, the second 2, and so on. An override gives every sub-decision the same
                // index.
                retVal.SequenceIndex = this.OverrideSequenceIndex.HasValue ? 
                    this.OverrideSequenceIndex.Value : 
                    (this._selectCardDecisions.Count() + 1);
            }
            // Auto-decide is applied before the decision is recorded, so a pre-made choice is
            // already in place when EliminateOptions filters the next pick.
            if (AutoDecided)
            {
                retVal.AutoDecide();
            }
            // Every returned sub-decision is recorded, including optional ones. This list drives
            // the elimination filter, the required-count check and the sequence numbering above.
            _selectCardDecisions.Add(retVal);
            return retVal;
        }
    }
}
