/*
 * Adds a lazy DistinctBy that yields each element whose key has not been seen before, keeping the
 * first element for each key and the source order.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Core.Extensions
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey> (this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source) {
                if (seenKeys.Add(keySelector(element))) {
                    yield return element;
                }
            }
        }
    }
}
