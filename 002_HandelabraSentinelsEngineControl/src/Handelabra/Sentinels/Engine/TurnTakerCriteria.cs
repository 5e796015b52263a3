namespace Handelabra.Sentinels.Engine
{
    /// <summary>
    /// An encapsulation of a criteria For a turn taker.
    /// </summary>
    [System.Serializable]
    public class TurnTakerCriteria
    {
        /// <summary>
        /// Gets a value indicating whether this <see cref="TurnTakerCriteria" /> has criteria.
        /// </summary>
        /// <value>true if this instance has criteria; otherwise, false.</value>
        public bool HasCriteria
        {
            get
            {
                // Any one non-null setting counts as criteria, even an empty
                // IsOneOfTheseTurnTakers list or a flag set to false.
                return IsEnvironment != null || IsHero != null || IsVillain != null || IsOneOfTheseTurnTakers != null || IsSpecificTurnTaker != null;
            }
        }

        /// <summary>
        /// Gets or sets the is environment.
        /// </summary>
        /// <value>the is environment.</value>
        public System.Nullable<bool> IsEnvironment { get; set; }

        /// <summary>
        /// Gets or sets the is hero.
        /// </summary>
        /// <value>the is hero.</value>
        public System.Nullable<bool> IsHero { get; set; }

        /// <summary>
        /// Gets or sets the is one of these turn takers.
        /// </summary>
        /// <value>the is one of these turn takers.</value>
        public System.Collections.Generic.List<Model.TurnTaker> IsOneOfTheseTurnTakers { get; set; }

        /// <summary>
        /// Gets or sets the is specific turn taker.
        /// </summary>
        /// <value>the is specific turn taker.</value>
        public Model.TurnTaker IsSpecificTurnTaker { get; set; }

        /// <summary>
        /// Gets or sets the is villain.
        /// </summary>
        /// <value>the is villain.</value>
        public System.Nullable<bool> IsVillain { get; set; }

        /// <summary>
        /// Gets the expression.
        /// </summary>
        /// <returns>A System.Func&lt;Handelabra.Sentinels.Engine.Model.TurnTaker, System.Boolean&gt;.</returns>
        public System.Func<Model.TurnTaker, bool> GetExpression()
        {
            // The delegate reads the properties when it is called, not when it is built, so later
            // changes to this instance change what it matches.
            return delegate(Model.TurnTaker turnTaker)
            {
                // With nothing set, every turn taker matches. Each non-null setting narrows the
                // result with AND, so all set conditions must hold.
                bool retVal = true;

                // A false value is a real condition here: IsHero = false matches only non-hero
                // turn takers. Null is the only way to ignore a flag.
                if (this.IsHero != null)
                {
                    retVal &= turnTaker.IsHero == this.IsHero;
                }

                if (this.IsVillain != null)
                {
                    retVal &= turnTaker.IsVillain == this.IsVillain;
                }

                if (this.IsEnvironment != null)
                {
                    retVal &= turnTaker.IsEnvironment == this.IsEnvironment;
                }

                if (this.IsSpecificTurnTaker != null)
                {
                    retVal &= turnTaker == this.IsSpecificTurnTaker;
                }

                // An empty list matches no turn taker, because Contains is never true for it.
                if (this.IsOneOfTheseTurnTakers != null)
                {
                    retVal &= this.IsOneOfTheseTurnTakers.Contains(turnTaker);
                }

                return retVal;
            };
        }

        /// <summary>
        /// Retrieves a display description of the turn takers this criteria matches.
        /// </summary>
        /// <returns>A System.String describing the matched turn takers.</returns>
        public override string ToString()
        {
            // The description reports only the most specific setting present: a specific turn
            // taker, then the list, then hero, villain and environment. Other settings are left
            // out of the text even though GetExpression still applies them.
            if (this.IsSpecificTurnTaker != null)
            {
                // The character card's title is preferred. The turn taker's name is used only when
                // it has no character card.
                if (this.IsSpecificTurnTaker.CharacterCard != null)
                {
                    return this.IsSpecificTurnTaker.CharacterCard.Title;
                }
                else
                {
                    return this.IsSpecificTurnTaker.Name;
                }
            }

            if (this.IsOneOfTheseTurnTakers != null)
            {
                return this.IsOneOfTheseTurnTakers.ToCommaList(true, false, null);
            }

            // The flag is only checked for null, so IsHero = false still reads "Heroes". The
            // villain and environment checks below work the same way.
            if (this.IsHero != null)
            {
                return "Heroes";
            }

            if (this.IsVillain != null)
            {
                return "The Villain";
            }

            if (this.IsEnvironment != null)
            {
                return "The Environment";
            }

            // With no criteria set, the description is empty.
            return string.Empty;
        }
    }
}
