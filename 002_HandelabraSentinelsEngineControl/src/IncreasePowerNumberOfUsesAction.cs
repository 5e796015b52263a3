using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A GameAction that increases a power's "number of uses" value.
    /// </summary>
    public class IncreasePowerNumberOfUsesAction : GameAction
    {
        /// <summary>
        /// The amount the number of uses will be increased by.
        /// </summary>
        public int AmountToIncrease { get; set; }

        /// <summary>
        /// The targeted power.
        /// </summary>
        public Power Power { get; set; }

        /// <summary>
        /// Increases the number of uses of one power by an amount.
        /// </summary>
        /// <param name="gameController">The GameController for the game this action occurs in.</param>
        /// <param name="power">The power whose number of uses will be increased.</param>
        /// <param name="amount">The amount the number of uses will be increased by.</param>
        public IncreasePowerNumberOfUsesAction(GameController gameController, Power power, int amount)
            : base(gameController)
        {
            this.Power = power;
            AmountToIncrease = amount;
        }

        /// <summary>
        /// Used when a card causes the increase; the game controller comes from the card source, so
        /// cardSource must not be null.
        /// </summary>
        public IncreasePowerNumberOfUsesAction(CardSource cardSource, Power power, int amount)
            : base(cardSource.GameController)
        {
            this.Power = power;
            AmountToIncrease = amount;
            CardSource = cardSource;
        }

        /// <summary>
        /// Runs only when the action succeeds, so a cancelled action leaves the power's uses
        /// unchanged.
        /// </summary>
        protected override IEnumerator DoActionOnSuccess()
        {
            // The amount is added as given, so a negative amount lowers the number of uses and
            // nothing here stops it from going below zero.
            Power.NumberOfUses += AmountToIncrease;
            Log.Debug(LogName.ResolvedAction, string.Format("{0} increased the number of times the power on {1} may be used by {2}.", SourceString, Power.CardController.Card.Title, AmountToIncrease));
            yield return null;
        }
    }
}
