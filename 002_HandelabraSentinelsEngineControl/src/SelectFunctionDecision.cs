/*
 * Holds one pick among a set of Function choices for a hero. A chosen index stores that Function,
 * while a skip marks the decision finished with nothing chosen, and either one completes it.
 * Auto-deciding is always refused, so the result has to come through ChooseIndex or Skip.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class SelectFunctionDecision : DecisionBase
    {
        public IEnumerable<Function> Choices;

        public SelectFunctionDecision(GameController gameController, HeroTurnTakerController hero, IEnumerable<Function> choices, bool optional, GameAction gameAction = null, string noSelectableFunctionMessage = null, CardSource cardSource = null)
            : base(gameController, hero, cardSource, null, gameAction)
        {
            Choices = choices;
            IsOptional = optional;
            NoSelectableFunctionMessage = noSelectableFunctionMessage;
        }

        public override bool AllowAutoDecide
        {
            get
            {
                return false;
            }
        }

        public override bool Completed
        {
            get
            {
                // Also true after a skip, so a caller must check SelectedFunction for null before
                // running it.
                return FinishedSelecting || SelectedFunction != null;
            }
        }

        public bool FinishedSelecting { get; set; }

        public Function SelectedFunction { get; set; }

        public override void ChooseIndex(int index)
        {
            // ElementAt walks Choices from the start, and an index outside zero to count minus one
            // throws ArgumentOutOfRangeException. With two choices, index 1 picks the second.
            SelectedFunction = Choices.ElementAt(index);
        }

        public override void Skip()
        {
            FinishedSelecting = true;
        }

        public override SelectionType SelectionType
        {
            get
            {
                return SelectionType.SelectFunction;
            }
        }

        public string NoSelectableFunctionMessage { get; set; }
    }
}
