/*
 * Runs a multi-card selection as a series of single-card sub-decisions. Each call to
 * GetNextSelectCardDecision filters the game's cards by Criteria, can drop cards already chosen,
 * builds a SelectCardDecision with a fresh identifier and sequence number, and adds it to a shared
 * list. Completed reads that list. The selection ends when the fixed or dynamic card count is
 * reached and every sub-decision is complete, or when Skip sets FinishedSelecting. AutoDecide only
 * sets a flag that is passed on to sub-decisions created after it.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class SelectCardsDecision : DecisionBase
    {
        public bool AllAtOnce;
        public bool ReadyForNext;
        public int? RequiredDecisions;
        /// <summary>
        /// Evaluated again on each read in Completed and GetNextSelectCardDecision, so the target
        /// count can change while cards are being selected.
        /// </summary>
        public Func<int> DynamicNumberOfCards;

        public SelectCardsDecision(GameController gameController, HeroTurnTakerController hero, Func<Card, bool> criteria, SelectionType type, int? numberOfCards = null, bool optional = false, int? requiredDecisions = null, bool eliminateOptions = true, bool allowAutoDecide = false, bool allAtOnce = false, Func<int> dynamicNumberOfCards = null, GameAction gameAction = null, Func<string> extraInfo = null, CardSource cardSource = null)
            : base(gameController, hero, cardSource, null, gameAction)
        {
            Criteria = criteria;
            SelectionType = type;
            NumberOfCards = numberOfCards;
            IsOptional = optional;
            RequiredDecisions = requiredDecisions;
            EliminateOptions = eliminateOptions;
            AllowAutoDecide = allowAutoDecide;
            AllAtOnce = allAtOnce;
            DynamicNumberOfCards = dynamicNumberOfCards;
            ExtraInfo = extraInfo;
            _selectCardDecisions = new List<SelectCardDecision>();
        }

        public bool AutoDecided { get; private set; }

        protected List<SelectCardDecision> _selectCardDecisions;
        private int _subDecisionIdentifierIndex;

        /// <summary>
        /// Both counts are checked by exact equality: with NumberOfCards 3 and three completed
        /// sub-decisions this is true. If neither count is set, only FinishedSelecting can complete
        /// the selection.
        /// </summary>
        public override bool Completed => (NumberOfCards != null && _selectCardDecisions.Count == NumberOfCards.Value || (DynamicNumberOfCards != null && _selectCardDecisions.Count == DynamicNumberOfCards())) && _selectCardDecisions.All(d => d.Completed) || FinishedSelecting;

        /// <summary>
        /// The criteria to use to select cards
        /// </summary>
        public Func<Card, bool> Criteria { get; private set; }

        /// <summary>
        /// Whether to eliminate already-selected options from consideration as new choices
        /// </summary>
        public bool EliminateOptions { get; private set; }

        /// <summary>
        /// Whether the selection process has been finished. Relevant when optional.
        /// </summary>
        public bool FinishedSelecting { get; set; }

        /// <summary>
        /// The counter is incremented before formatting, so the first sub-decision gets the suffix
        /// "-1" and the second "-2", each after this decision's identifier.
        /// </summary>
        protected string GetNextSubDecisionIdentifier()
        {
            _subDecisionIdentifierIndex++;
            return string.Format("{0}-{1}", DecisionIdentifier, _subDecisionIdentifierIndex);
        }

        /// <summary>
        /// Maximum number of cards to select for the selection. Optional.
        /// </summary>
        public int? NumberOfCards { get; private set; }

        public IEnumerable<SelectCardDecision> SelectCardDecisions => _selectCardDecisions;
        public int? OverrideSequenceIndex { get; set; }
        public bool IncludeOffset { get; set; }

        public override void AutoDecide()
        {
            AutoDecided = true;
        }

        public override void ChooseIndex(int index)
        {

        }

        public virtual SelectCardDecision GetNextSelectCardDecision()
        {
            IEnumerable<Card> choices = GameController.FindCardsWhere(Criteria, true);
            // A card counts as already chosen if it was selected before and either play index is
            // null or the two indexes match. A card that was chosen but now has a different play
            // index can be chosen again.
            if (EliminateOptions)
            {
                // don't allow selection of the same card twice (or the same play index in the case of ongoings and environment cards)
                choices = choices.Where(card => _selectCardDecisions.Where(d => d.SelectedCard == card && (d.PlayIndexOfSelectedCard == null || card.PlayIndex == null || d.PlayIndexOfSelectedCard == card.PlayIndex)).Count() == 0);
            }
            // The count is taken before the new sub-decision is added. With RequiredDecisions 2,
            // the third and later sub-decisions are optional. Without RequiredDecisions, none are
            // made optional here.
            bool optional = RequiredDecisions != null && RequiredDecisions <= _selectCardDecisions.Count();

            SelectCardDecision decision = new SelectCardDecision(GameController, HeroTurnTakerController, SelectionType, choices, optional, AllowAutoDecide, null, null, null, GetNextSubDecisionIdentifier(), ExtraInfo, this.CardSource);
            // A sequence number is set unless a count limits the selection to one card or fewer,
            // or whenever an override is given. It is the override or the 1-based position this
            // sub-decision will take in the list.
            if ((DynamicNumberOfCards == null || DynamicNumberOfCards() > 1) && (NumberOfCards == null || NumberOfCards > 1) || OverrideSequenceIndex != null)
            {
                decision.SequenceIndex = OverrideSequenceIndex != null ? OverrideSequenceIndex.Value : _selectCardDecisions.Count() + 1;
            }
            // With IncludeOffset, a positive sequence index also sets the ordinal one lower, so
            // index 3 gives ordinal 2. A null, zero or negative index leaves the ordinal as it is.
            if (IncludeOffset)
            {
                if(decision.SequenceIndex != null)
                {
                    if(decision.SequenceIndex > 0)
                    {
                        decision.SelectionTypeOrdinal = decision.SequenceIndex - 1;
                    }
                }
            }
            // Once the whole selection is auto-decided, each sub-decision made afterwards is
            // auto-decided too.
            if (AutoDecided)
            {
                decision.AutoDecide();
            }
            _selectCardDecisions.Add(decision);
            return decision;
        }

        public override void Skip()
        {
            FinishedSelecting = true;
        }

        public override string ToString()
        {
            // Placeholder {10} refers to RequiredDecisions, the last argument, even though it is
            // printed fourth.
            return string.Format(
				"[SelectCardsDecision: SelectionType={0}, NumberOfCards={1}, IsOptional={2}, RequiredDecisions={10}, EliminateOptions={3}, AllowAutoDecide={4}, AutoDecided={5}, FinishedSelecting={6}, Completed={7}, SelectCardDecision.Count={8}, WasCancelled={9}]",
				SelectionType, NumberOfCards, IsOptional, EliminateOptions, AllowAutoDecide, AutoDecided, FinishedSelecting, Completed, SelectCardDecisions.Count(), WasCancelled, RequiredDecisions);
        }
    }
}
