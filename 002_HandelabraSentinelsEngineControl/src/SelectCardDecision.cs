/*
 * A decision in which one card is picked from a list. Choices is not stored as a fixed list: each
 * read takes the stored cards, filters them through AdditionalCriteria, then keeps only those
 * visible to the CardSource. Because of this, ChooseIndex and the check made when a card is
 * selected both use the filter as it stands at that moment. The decision is complete once a card
 * is selected, the selection is skipped, or an allowed auto-decide has happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Some decision that requires the player to select a single card from a list of options.
    /// </summary>
    public class SelectCardDecision : DecisionBase
    {

        public SelectCardDecision(GameController gameController, HeroTurnTakerController controller, SelectionType type, IEnumerable<Card> choices, bool isOptional = false, bool allowAutoDecide = false, Func<Card, bool> additionalCriteria = null, GameAction gameAction = null, IEnumerable<DealDamageAction> dealDamageInfo = null, string overrideIdentifier = null, Func<string> extraInfo = null, CardSource cardSource = null)
            : base(gameController, controller, cardSource, overrideIdentifier, gameAction)
        {
            SelectionType = type;
            Choices = choices;
            IsOptional = isOptional;
            AdditionalCriteria = additionalCriteria;
            AllowAutoDecide = allowAutoDecide;
            // No sequence index is set for a single selection.
            SequenceIndex = null;
            DealDamageInfo = dealDamageInfo;
            ExtraInfo = extraInfo;
        }

        /// <summary>
        /// Extra filtering of the choices.
        /// </summary>
        public Func<Card, bool> AdditionalCriteria { get; set; }

        /// <summary>
        /// Was this decision automatically decided already?
        /// </summary>
        public bool AutoDecided { get; private set; }

        /// <summary>
        /// The cards the player has to choose from
        /// </summary>
        private IEnumerable<Card> _choices;
        public IEnumerable<Card> Choices
        {

            // The filters are evaluated lazily on every read, so a change to AdditionalCriteria or
            // to visibility changes both the choices and the indexes used by ChooseIndex.
            get
            {
                IEnumerable<Card> result = _choices;

                if (AdditionalCriteria != null)
                {
                    result = result.Where(AdditionalCriteria);
                }

                return result.Where(c => GameController.IsCardVisibleToCardSource(c, CardSource));
            }

            set
            {
                _choices = value;
            }
        }

        public override bool Completed
        {
            get
            {
                // Any one of three outcomes ends the decision: skipping, a selected card, or an
                // auto-decide.
                return FinishedSelecting || this.SelectedCard != null || this.AutoDecided;
            }
        }

        /// <summary>
        /// The player is done selecting cards.
        /// </summary>
        public bool FinishedSelecting { get; set; }

        /// <summary>
        /// The card the player has chosen
        /// </summary>
        private Card _selectedCard;
        public Card SelectedCard
        {
            get
            {
                return _selectedCard;
            }
            // A card that is not among the choices is logged as an error but is still stored.
            set
            {
                if (value != null && !Choices.Contains(value))
                {
                    Log.Error("The player somehow selected the card " + value.Title + " even though it was not one of the choices of a decision!");
                    Log.Error("Valid choices were: " + Choices.Select(c => c.Title).ToCommaList<string>() + ".");
                }
                _selectedCard = value;
                if (_selectedCard != null)
                {
                    // The play index is captured at the moment of selection; setting null leaves
                    // the old value in place.
                    PlayIndexOfSelectedCard = _selectedCard.PlayIndex;
                }
            }
        }

        public int? PlayIndexOfSelectedCard { get; private set; }

        public SelectionType? SecondarySelectionType { get; set; }

        public IEnumerable<DealDamageAction> DealDamageInfo { get; private set; }





        /// <summary>
        /// When auto-deciding is not allowed this does nothing, so the decision stays open.
        /// </summary>
        public override void AutoDecide()
        {
            if (this.AllowAutoDecide)
            {
                AutoDecided = true;
            }
        }

        /// <summary>
        /// An index that is out of range selects null and leaves the decision open.
        /// </summary>
        public override void ChooseIndex(int index)
        {
            // Player selects a card
            SelectedCard = Choices.ElementAtOrDefault(index);
        }

        /// <summary>
        /// Skipping sets FinishedSelecting, which makes Completed true while no card is selected.
        /// </summary>
        public override void Skip()
        {
            FinishedSelecting = true;
        }

        public override string ToString()
        {
            // With no hero controller, the decision is shown as belonging to GameController.
            string heroName = HeroTurnTakerController != null ? HeroTurnTakerController.Name : "GameController";
            return string.Format("[SelectCardDecision, Hero={0}, SelectionType={1}, IsOptional={2}, CardSource={3}]", heroName, SelectionType, IsOptional, CardSource);
        }
    }
}
