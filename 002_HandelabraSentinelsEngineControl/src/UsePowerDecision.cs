/*
 * Lets a hero choose one power from a set. ChooseIndex picks from Choices by position and Skip
 * ends with no choice; either one completes the decision, which is always optional and never
 * auto-decided.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class UsePowerDecision : DecisionBase
    {
        public UsePowerDecision(GameController gameController, HeroTurnTakerController heroController, IEnumerable<Power> choices, CardSource cardSource = null) : base(gameController, heroController, cardSource)
        {
            Choices = choices;
        }

        public override bool AllowAutoDecide => false;

        public IEnumerable<Power> Choices { get; private set; }

        public override bool Completed => SelectedPower != null || FinishedSelecting;

        public bool FinishedSelecting { get; set; }

        public override bool IsOptional => true;

        public Power SelectedPower { get; set; }

        public override SelectionType SelectionType => SelectionType.UsePower;

        public override void ChooseIndex(int index)
        {
            // ElementAtOrDefault gives null for an out-of-range index, so SelectedPower stays null
            // and the decision stays incomplete unless it is skipped.
            SelectedPower = Choices.ElementAtOrDefault(index);
        }

        public override void Skip()
        {
            FinishedSelecting = true;
        }
    }
}
