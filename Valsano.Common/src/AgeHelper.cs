/*
 * Decides from an age-category label whether the athlete is under 18 (IsJunior) or under 15
 * (IsJuniorValsanoEligible). Both methods read the upper bound of a range, or else the single
 * number, and treat any failure as false.
 */
using System.Text.RegularExpressions;

namespace Valsano.Common
{
    public static class AgeHelper
    {
        public static bool IsJunior(string ageCategory)
        {
            try
            {
                // "JM10-14" gives group 1 = 10 and group 2 = 14, so 14 is compared. "SM25" leaves
                // group 2 empty, so 25 is compared.
                var match = Regex.Match(ageCategory, @"[A-Z]+([0-9]+)-?([0-9]*)");

                if (string.IsNullOrEmpty(match.Groups[2].Value))
                {
                    return int.Parse(match.Groups[1].Value) < 18;
                }

                return int.Parse(match.Groups[2].Value) < 18;
            }
            catch
            {
                // A null label, a label without digits, or a number too large for int all end up
                // here as false.
                return false;
            }
        }

        public static bool IsJuniorValsanoEligible(string ageCategory)
        {
            try
            {
                var match = Regex.Match(ageCategory, @"[A-Z]+([0-9]+)-?([0-9]*)");

                if (string.IsNullOrEmpty(match.Groups[2].Value))
                {
                    return int.Parse(match.Groups[1].Value) < 15;
                }

                return int.Parse(match.Groups[2].Value) < 15;
            }
            catch
            {
                return false;
            }
        }
    }
}
