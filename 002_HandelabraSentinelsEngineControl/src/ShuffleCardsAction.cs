/*
 * Shuffles the cards of one location and logs it under the location owner's name and the
 * location's name. The shuffle happens inside DoActionOnSuccess, so it runs through the GameAction
 * flow rather than when the action is constructed. The second constructor also keeps the
 * CardSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class ShuffleCardsAction : GameAction
    {
        public ShuffleCardsAction(GameController gameController, Location location)
            : base(gameController)
        {
            Location = location;
        }

        public ShuffleCardsAction(CardSource cardSource, Location location)
            : this(cardSource.GameController, location)
        {
            this.CardSource = cardSource;
        }

        /// <summary>
        /// The deck to shuffle
        /// </summary>
        public Location Location { get; private set; }

        public override string ToString()
        {
            return String.Format("[ShuffleCards: Source={0}, Player={1}]", this.SourceString, this.Location.OwnerName);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // The shuffle happens before logging, so the log line follows the new order.
            Location.ShuffleCards();
            Log.Debug(LogName.ResolvedAction, String.Format("{0} shuffles their {1}.", Location.OwnerName, Location.Name));
            yield return null;
        }
    }
}
