/*
 * A decision in which a hero picks one incapacitated ability from a fixed set of choices, or
 * skips. It is never auto-decided and is always optional. It counts as completed once an ability
 * is selected or Skip has set FinishedSelecting.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class UseIncapacitatedAbilityDecision : DecisionBase
    {
        public UseIncapacitatedAbilityDecision(GameController gameController, HeroTurnTakerController heroController, IEnumerable<IncapacitatedAbility> choices, CardSource cardSource = null)
            : base(gameController, heroController, cardSource)
        {
            Choices = choices;
        }


        public override bool AllowAutoDecide
        {
            get
            {
                return false;
            }
        }

        public IEnumerable<IncapacitatedAbility> Choices { get; private set; }

        public override bool Completed
        {
            get
            {
                return SelectedAbility != null || FinishedSelecting;
            }
        }

        public bool FinishedSelecting { get; set; }

        public override bool IsOptional
        {
            get
            {
                return true;
            }
        }

        public IncapacitatedAbility SelectedAbility { get; set; }

        public override SelectionType SelectionType
        {
            get
            {
                return SelectionType.UseIncapacitatedAbility;
            }
        }

        /// <summary>
        /// An out-of-range index leaves SelectedAbility null, so the decision stays incomplete
        /// unless it is skipped. For example, index 3 with three choices selects nothing.
        /// </summary>
        public override void ChooseIndex(int index)
        {
            SelectedAbility = Choices.ElementAtOrDefault(index);
        }

        public override void Skip()
        {
            FinishedSelecting = true;
        }
    }
}
