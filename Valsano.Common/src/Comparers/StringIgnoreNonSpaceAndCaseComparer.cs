/*
 * Equality comparer that counts two strings as equal when they differ only in case or diacritic
 * marks, using an invariant-culture comparison.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Valsano.Common.Comparers
{
    public class StringIgnoreNonSpaceAndCaseComparer : IEqualityComparer<string>
    {
        public bool Equals(string a, string b) =>
            string.Compare(
                    a,
                    b,
                    CultureInfo.InvariantCulture,
                    CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace)
                == 0;

        /// <summary>
        /// A value XORed with itself is 0, so every non-null string hashes to 0 and strings that
        /// Equals matches always share a bucket; a null argument throws here.
        /// </summary>
        public int GetHashCode(string point) => point.GetHashCode() ^ point.GetHashCode();
    }
}
