using System;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A string that displays in the special string box when processing certain game actions.
    /// </summary>
    public class SpecialString
    {
        /// <summary>
        /// The actual string that is shown
        /// </summary>
        public Func<string> GeneratedString { get; private set; }

        /// <summary>
        /// The source of this special string
        /// </summary>
        public CardSource CardSource { get; private set; }

        /// <summary>
        /// Whether or not this special string should display in the effects list; defaults false.
        /// </summary>
        public Func<bool> ShowInEffectsList { get; set; }

        /// <summary>
        /// A Func that returns an aggregate of cards related to this special string.  Defaults null.
        /// </summary>
        public Func<IEnumerable<Card>> RelatedCards { get; set; }

        /// <summary>
        /// The condition under which this string is displayed.
        /// </summary>
        public Func<bool> Condition { get; set; }

        /// <summary>
        /// Creates a SpecialString.
        /// </summary>
        /// <param name="generatedString">A function that generates a string to display at a specific time.</param>
        /// <param name="cardSource">The source of the string.</param>
        /// <param name="showInEffectsList">Whether or not to show in the effects list.</param>
        /// <param name="relatedCards">Optional parameter: A function to generate a collection of cards related to the source.</param>
        public SpecialString(Func<string> generatedString, CardSource cardSource, Func<bool> showInEffectsList, Func<IEnumerable<Card>> relatedCards = null)
        {
            this.GeneratedString = generatedString;
            this.CardSource = cardSource;
            // A null showInEffectsList becomes a function returning false, so ShowInEffectsList is
            // never null right after construction and callers can invoke it without checking.
            if (showInEffectsList == null)
            {
                showInEffectsList = () => false;
            }
            this.ShowInEffectsList = showInEffectsList;
            // Every new string starts always shown; set Condition afterwards to hide it in some
            // states.
            this.Condition = () => true;
            // RelatedCards stays null when none is given, so callers must check it before calling.
            this.RelatedCards = relatedCards;
        }

        /// <summary>
        /// Swaps only the text generator; the source, condition, effects-list flag and related
        /// cards stay as they were.
        /// </summary>
        public void ReplaceString(Func<string> generatedString)
        {
            GeneratedString = generatedString;
        }
    }
}
