/*
 * Yes/no decision that also carries an amount, which may be null, and an UpTo flag.
 * RequireUnanimous goes to the base constructor and is assigned again here.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class YesNoAmountDecision : YesNoDecision
    {
        public YesNoAmountDecision(GameController gameController, HeroTurnTakerController hero, SelectionType type, int? amount, bool upTo = false, bool requireUnanimous = false, GameAction action = null, CardSource cardSource = null) : base(gameController, hero, type, requireUnanimous, action, cardSource)
        {
            Amount = amount;
            UpTo = upTo;
            RequireUnanimous = requireUnanimous;
        }

        public int? Amount { get; private set; }
        /// <summary>
        /// Unlike Amount, UpTo has a public setter and can change after construction.
        /// </summary>
        public bool UpTo { get; set; }
    }
}
