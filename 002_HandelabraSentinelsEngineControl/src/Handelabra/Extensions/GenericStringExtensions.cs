using System.Text.RegularExpressions;

namespace Handelabra
{
    /// <summary>
    /// Small helpers for the English text the engine builds.
    /// </summary>
    public static class GenericStringExtensions
    {
        /// <summary>
        /// Folds runs of white space into one space and trims the ends.
        /// </summary>
        public static string TrimExtraSpaces(this string text)
        {
            return Regex.Replace(text, @"\s+", " ").Trim();
        }

        /// <summary>
        /// Upper-cases the first letter.
        /// </summary>
        public static string Capitalize(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return char.ToUpper(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// The word with "a" or "an" before it, by its first letter.
        /// </summary>
        public static string AorAn(this string word)
        {
            bool vowel = !string.IsNullOrEmpty(word) && "aeiouAEIOU".IndexOf(word[0]) >= 0;
            return (vowel ? "an " : "a ") + word;
        }
    }

    /// <summary>
    /// Counts written as English: "no", "is"/"are", "card"/"cards".
    /// </summary>
    public static class GenericIntExtensions
    {
        public static string ToString_NumberOrNo(this int number)
        {
            return number == 0 ? "no" : number.ToString();
        }

        public static string ToString_IsOrAre(this int number)
        {
            return number == 1 ? "is" : "are";
        }

        public static string ToString_CardOrCards(this int number)
        {
            return number == 1 ? "card" : "cards";
        }

        /// <summary>
        /// For example "are no cards", "is 1 card", "are 3 traps" (with description "trap").
        /// </summary>
        public static string ToString_NumberOfCards(this int number, string description = null)
        {
            string noun = description == null ? number.ToString_CardOrCards() : (number == 1 ? description : description + "s");
            return number.ToString_IsOrAre() + " " + number.ToString_NumberOrNo() + " " + noun;
        }
    }
}
