/*
 * Shuffles a list in place by the Fisher–Yates method: walking n down from the end, each slot is
 * swapped with a random slot at or below it.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Core.Extensions
{
    public static class IListExtensions
    {
        public static void Shuffle<TSource> (this IList<TSource> source) {
            Random random = new Random();
            int n = source.Count;
            while (n > 1) {
                n--;
                int k = random.Next(n + 1);
                var value = source[k];
                source[k] = source[n];
                source[n] = value;
            }
        }
    }
}
