using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Combines a powers method, description, and taker into a single object
    /// Used for choosing a power, to use and to increase
    /// </summary>
    public class Power : IChoosableText
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="Power"/> class.
        /// </summary>
        /// <param name="hero">The hero using the power.</param>
        /// <param name="cardControllerWithPower">The card controller.</param>
        /// <param name="description">The description.</param>
        /// <param name="powerMethod">The power method.</param>
        /// <param name="powerIndex">Index of the power.</param>
        /// <param name="cardSource">The card source.</param>
        public Power(HeroTurnTakerController hero, CardController cardControllerWithPower, string description, IEnumerator powerMethod, int powerIndex, CardSource cardSource)
        {
            this.TurnTakerController = hero;
            this.CardController = cardControllerWithPower;
            this.Description = description;
            // Method holds an enumerator that already exists, not a way to create one, so stepping
            // through it uses it up.
            this.Method = powerMethod;
            this.Index = powerIndex;
            // Defaults to a single use. The public setter lets callers change it afterwards.
            this.NumberOfUses = 1;
            // False unless a caller marks the power as coming from another card.
            this.IsContributionFromOtherCard = false;
            this.CardSource = cardSource;
        }

        public CardController CardController { get; private set; }
        public string Description { get; private set; }
        public TurnTakerController TurnTakerController { get; private set; }
        public int Index { get; private set; }
        public int NumberOfUses { get; set; }
        public IEnumerator Method { get; set; }
        public CardSource CardSource { get; set; }

        public bool IsContributionFromOtherCard { get; set; }
    }
}
