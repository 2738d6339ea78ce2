/*
 * Works out the English ordinal suffix for a number, returning only the suffix.
 */
namespace Valsano.Common
{
    public static class Ordinal
    {
        public static string Calculate(int number)
        {
            // Zero and negative numbers get no suffix.
            if (number <= 0) return string.Empty;

            var lastTwoDigits = number % 100;

            // Endings 11, 12 and 13 take "th", so 111 gives "th" where 101 gives "st".
            if (lastTwoDigits >= 11 && lastTwoDigits <= 13)
                return "th";

            var lastDigit = number % 10;

            // e.g. 22 gives "nd", 43 gives "rd", 40 gives "th".
            return lastDigit switch
            {
                1 => "st",
                2 => "nd",
                3 => "rd",
                _ => "th"
            };
        }
    }
}
