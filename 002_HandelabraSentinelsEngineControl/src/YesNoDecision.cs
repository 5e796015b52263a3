using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Decision with two options: Yes or no.
    /// </summary>
    public class YesNoDecision : DecisionBase
    {
        public YesNoDecision(GameController gameController, HeroTurnTakerController hero, SelectionType type, bool requireUnanimous = false, GameAction gameAction = null, CardSource cardSource = null)
            : base(gameController, hero, cardSource, null, gameAction)
        {
            SelectionType = type;
            RequireUnanimous = requireUnanimous;
        }

        /// <summary>
        /// Never auto-decided: a player must always answer.
        /// </summary>
        public override bool AllowAutoDecide
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The player's answer. True means 'yes'.
        /// </summary>
        public bool? Answer { get; set; }

        public override bool Completed
        {
            get
            {
                // A null answer means still open. Indexes other than 0 and 1 leave it open.
                return Answer != null;
            }
        }

        public override bool IsOptional
        {
            get
            {
                // Yes and No are the only choices
                return false;
            }
        }

        /// <summary>
        /// Used in terms of abilities that ask players "should X do Y"- the ability results in one of two things, so non-unanimous voting makes no sense.
        /// </summary>
        public bool RequireUnanimous { get; set; }

        public override void ChooseIndex(int index)
        {
            // Index 0 is No and index 1 is Yes.
            if (index == 0)
            {
                this.Answer = false;
            }
            else if (index == 1)
            {
                this.Answer = true;
            }
        }
    }
}
