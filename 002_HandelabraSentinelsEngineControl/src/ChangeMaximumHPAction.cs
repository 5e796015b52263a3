using System.Collections;
using System.Collections.Generic;

using Handelabra;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Game action that replaces a card's maximum HP with a fixed value rather than adding to it,
    /// and can also reset current HP to match.
    /// </summary>
    public class ChangeMaximumHPAction : GameAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeMaximumHPAction"/> class.
        /// </summary>
        /// <param name="gameController">The game controller where this action was created.</param>
        /// <param name="card">The card whose maximum HP changes.</param>
        /// <param name="amount">The new value for the maximum HP of the Card.</param>
        /// <param name="alsoSetHP">Whether the current HP of the Card is set to the new value as well.</param>
        public ChangeMaximumHPAction(GameController gameController, Card card, int amount, bool alsoSetHP)
            : base(gameController)
        {
            Card = card;
            Amount = amount;
            AlsoSetHP = alsoSetHP;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeMaximumHPAction"/> class.
        /// </summary>
        /// <param name="cardSource">The source that created this action.</param>
        /// <param name="card">The card whose maximum HP changes.</param>
        /// <param name="amount">The new value for the maximum HP of the Card.</param>
        /// <param name="alsoSetHP">Whether the current HP of the Card is set to the new value as well.</param>
        public ChangeMaximumHPAction(CardSource cardSource, Card card, int amount, bool alsoSetHP)
            : this(cardSource.GameController, card, amount, alsoSetHP)
        {
            // Set after the chained constructor, which only takes the controller from this source.
            CardSource = cardSource;
        }
        /// <summary>
        /// When false, only the maximum changes and current HP is left to the card.
        /// </summary>
        public bool AlsoSetHP { get; private set; }

        /// <summary>
        /// The new value for the maximum HP of the Card.
        /// </summary>
        public int Amount { get; private set;}

        /// <summary>
        /// The Card whose maximum HP changes.
        /// </summary>
        public Card Card { get; private set; }

        /// <summary>
        /// Converts the action into string.
        /// </summary>
        /// <returns>A string representation of this action.</returns>
        public override string ToString()
        {
            // Lists all three fields so two actions on the same card can be told apart in debug
            // output.
            return string.Format("[ChangeMaximumHPAction: Card={0}, Amount={1}, AlsoSetHP={2}]", Card, Amount, AlsoSetHP);
        }

        /// <summary>
        /// Performs the action.
        /// </summary>
        protected override IEnumerator DoActionOnSuccess()
        {
            // Amount is passed as the new maximum itself, not a difference, so a card at 10 given
            // 7 ends at a maximum of 7.
            Card.SetMaximumHP(Amount, AlsoSetHP);

            // The message says the HP was restored to Amount even when AlsoSetHP is false.
            Log.Debug(LogName.ResolvedAction, string.Format("{0} restored the HP of {1} to {2} HP.", SourceString, Card.Title, Amount));

            // Yields once so the action runs as a coroutine like other game actions.
            yield return null;
        }
    }
}
