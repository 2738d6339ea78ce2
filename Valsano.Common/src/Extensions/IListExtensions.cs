/*
 * In-place Fisher–Yates shuffle for any IList: it walks from the last index down to 0 and swaps
 * each slot with a randomly chosen slot at or before it.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Common.Extensions
{
    public static class IListExtensions
    {
        public static void Shuffle<TSource>(this IList<TSource> source)
        {
            var r = new Random();

            for (int i = source.Count - 1; i >= 0; i--)
            {
                // The upper bound of Next is exclusive, so j ranges from 0 to i inclusive.
                int j = r.Next(0, i + 1);

                var temp = source[j];
                source[j] = source[i];
                source[i] = temp;
            }
        }
    }
}
