/*
 * Holds one decision to choose a turn taker from a fixed list, as it is asked of a hero player.
 * The decision counts as completed once a turn taker is chosen, the selection is skipped or
 * finished, or it has been auto-decided. Choices can be removed from the list before or during the
 * decision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class SelectTurnTakerDecision : DecisionBase
    {
        private List<TurnTaker> _turnTakers;

        public SelectTurnTakerDecision(GameController gameController, HeroTurnTakerController hero, IEnumerable<TurnTaker> choices, SelectionType type, bool isOptional = false, bool allowAutoDecide = false, int? numberOfCards = null, GameAction gameAction = null, Func<string> extraInfo = null, CardSource cardSource = null)
            : base(gameController, hero, cardSource, null, gameAction)
        {
            // Copied so RemoveChoice never changes the caller's collection.
            _turnTakers = choices.ToList();
            SelectionType = type;
            IsOptional = isOptional;
            AllowAutoDecide = allowAutoDecide;
            NumberOfCards = numberOfCards;
            ExtraInfo = extraInfo;
        }

        public bool AutoDecided { get; private set; }

        public IEnumerable<TurnTaker> Choices
        {
            get
            {
                // Visibility is checked on each read, so the list can shrink between reads without
                // any removal.
                return _turnTakers.Where(tt => GameController.IsTurnTakerVisibleToCardSource(tt, CardSource));
            }
        }

        public override bool Completed
        {
            get
            {
                // Skipping completes the decision with SelectedTurnTaker still null, so callers
                // must handle a null selection.
                return FinishedSelecting || SelectedTurnTaker != null || AutoDecided;
            }
        }

        public bool FinishedSelecting { get; set; }

        public TurnTaker SelectedTurnTaker { get; set; }

        public int? NumberOfCards { get; set; }

        public override void AutoDecide()
        {
            // When auto-deciding is not allowed the call does nothing and the decision stays open.
            if (AllowAutoDecide)
            {
                AutoDecided = true;
            }
        }

        public override void ChooseIndex(int index)
        {
            // The index counts only visible choices; an index out of range gives null, which
            // leaves the decision incomplete.
            SelectedTurnTaker = Choices.ElementAtOrDefault(index);
        }

        public void RemoveChoice(TurnTaker tt)
        {
            // A turn taker not in the list is ignored, and only its first occurrence is removed.
            if (_turnTakers.Contains(tt))
            {
                _turnTakers.Remove(tt);
            }
        }

        public override void Skip()
        {
            FinishedSelecting = true;
        }
    }
}
