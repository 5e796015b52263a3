/*
 * Models a player decision that picks one ability from a fixed list for a hero turn taker. It
 * never allows auto-deciding. It counts as completed once an ability is chosen or the player
 * skips.
 */
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class ActivateAbilityDecision : DecisionBase
    {
        public ActivateAbilityDecision(GameController gameController, HeroTurnTakerController heroController, string abilityKey, IEnumerable<ActivatableAbility> choices, bool optional, CardSource cardSource = null)
            : base(gameController, heroController, cardSource)
        {
            this.AbilityKey = abilityKey;
            this.Choices = choices;
            IsOptional = optional;
        }

        public string AbilityKey { get; private set; }

        public override bool AllowAutoDecide { get { return false; } }

        public IEnumerable<ActivatableAbility> Choices { get; private set; }

        public override bool Completed
        {
            get
            {
                // Completion has two exits: a chosen ability, or FinishedSelecting set by Skip.
                // After a skip, SelectedAbility is still null, and callers read that as "nothing
                // chosen".
                return this.SelectedAbility != null || this.FinishedSelecting;
            }
        }

        public bool FinishedSelecting { get; set; }

        public ActivatableAbility SelectedAbility { get; set; }

        public override SelectionType SelectionType { get { return SelectionType.ActivateAbility; } }

        public override void ChooseIndex(int index)
        {
            // ElementAtOrDefault returns null for an index outside Choices, such as index 3 with
            // three choices, so the decision stays incomplete instead of throwing.
            this.SelectedAbility = this.Choices.ElementAtOrDefault(index);
        }

        public override void Skip()
        {
            this.FinishedSelecting = true;
        }
    }
}
