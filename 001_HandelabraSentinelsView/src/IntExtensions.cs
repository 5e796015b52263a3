/*
 * Gives integers English ordinal suffixes.
 */
namespace Handelabra.Sentinels.View
{
    public static class IntExtensions
    {
        /// <summary>
        /// 1st, 2nd, 3rd, 4th, ... 11th, 12th, 13th, ... 21st, 22nd, ...
        /// </summary>
        public static string ToOrdinalString(this int number)
        {
            string suffix = "th";
            // Numbers ending in 11, 12 or 13, such as 112, keep "th". Otherwise the last digit
            // picks the suffix, so 22 % 10 = 2 gives "22nd".
            if (number % 100 < 11 || number % 100 > 13)
            {
                switch (number % 10)
                {
                    case 1:
                        suffix = "st";
                        break;
                    case 2:
                        suffix = "nd";
                        break;
                    case 3:
                        suffix = "rd";
                        break;
                }
            }
            return number + suffix;
        }
    }
}
