/*
 * Asks a hero's controller to pick one damage type from a given list. The decision can be neither
 * skipped nor auto-decided. It counts as completed once SelectedDamageType holds a value, which
 * ChooseIndex sets from a position in Choices.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class SelectDamageTypeDecision : DecisionBase
    {
        public SelectDamageTypeDecision(GameController gameController, HeroTurnTakerController hero, IEnumerable<DamageType> choices, CardSource cardSource = null, GameAction gameAction = null, SelectionType selectionType = SelectionType.DamageType)
            : base(gameController, hero, cardSource, null, gameAction)
        {
            Choices = choices;
            SelectionType = selectionType;
        }

        public override bool AllowAutoDecide
        {
            get
            {
                return false;
            }
        }

        public IEnumerable<DamageType> Choices { get; private set; }

        public override bool Completed
        {
            get
            {
                return SelectedDamageType.HasValue;
            }
        }

        public override bool IsOptional
        {
            get
            {
                return false;
            }
        }

        public DamageType? SelectedDamageType { get; set; }

        /// <summary>
        /// An index past the end of Choices yields the default DamageType instead of throwing, so
        /// the decision still reports completed.
        /// </summary>
        public override void ChooseIndex(int index)
        {
            SelectedDamageType = Choices.ElementAtOrDefault(index);
        }
    }
}
