/*
 * Builds the Primes challenge, with one item per prime below an upper bound. The bound is the run
 * number of the location looked up as "bushy", or 1000 when that lookup gives nothing.
 * GeneratePrimes produces the list by trial division. Build then matches runs to primes by run
 * number, fills each matched item's centre text, and keeps the latest matched date as the
 * completion date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.Core.Builders
{
    public class PrimesChallengeBuilder : IValsanoChallengeBuilder
    {
        private readonly IValsanoLocationManager _valsanoLocationManager;

        public PrimesChallengeBuilder(IValsanoLocationManager valsanoLocationManager) {
            _valsanoLocationManager = valsanoLocationManager;
        }

        public ValsanoChallenge Build(IList<ValsanonerRecentSummary> valsanos, ValsanonerDetailed valsanonerDetailed)
        {
            IList<ValsanoChallengeItem> challengeItems = new List<ValsanoChallengeItem>();

            // Unlikely this will ever be greater than Bushy valsano
            var bushyRunNumber = _valsanoLocationManager.GetLocation("bushy")?.Stats?.RunNumber ?? 0;
            // The bound is exclusive, so a run number of 12 gives the items 2, 3, 5, 7 and 11.
            var primes = GeneratePrimes(bushyRunNumber == 0 ? 1000 : bushyRunNumber);

            var summaryDictionary = valsanos.GroupBy(x => x.RunNumber).ToDictionary(x => x.Key, y => y.ToList());

            var completionDate = DateTime.MinValue;

            foreach (var primeNumber in primes)
            {
                var challengeItem = new ValsanoChallengeItem
                {
                    Left = primeNumber.ToString()
                };

                // Several runs can share a run number, so each matched prime lists every run with
                // that number.
                if (summaryDictionary.ContainsKey(primeNumber))
                {
                    challengeItem.Centre = string.Join("\n", summaryDictionary[primeNumber].Select(x => $"{x.ShortName}\n({x.Date:dd/MM/yyyy})"));

                    // Can only ever be one run number per place!
                    completionDate = summaryDictionary[primeNumber].First().Date > completionDate
                        ? summaryDictionary[primeNumber].First().Date
                        : completionDate;
                }

                challengeItems.Add(challengeItem);
            }

            return new ValsanoChallenge
            {
                Items = challengeItems,
                ChallengeType = ValsanoChallengeType.Primes,
                Name = "Primes",
                Description = "Run a valsano whose event number matches the prime number sequence",
                Progress = $"{challengeItems.Count(x => x.IsComplete)} of {challengeItems.Count()} numbers",
                CompletionDate = completionDate,
            };
        }

        /// <summary>
        /// Returns primes in ascending order, from 2 up to but not including upTo. Because 2 is
        /// added unconditionally, any upTo of 3 or less yields just 2.
        /// </summary>
        private IList<int> GeneratePrimes(int upTo)
        {
            var primes = new List<int> { 2 };

            for (var i = 3; i < upTo; i++)
            {
                // Even numbers above 2 are skipped without testing.
                if (i % 2 != 0)
                {
                    var sqrt = Math.Sqrt(i);
                    var isPrime = true;
                    // Trial division up to the square root is enough, because a composite i has a
                    // factor no larger than its root. For 9 the root is 3 and j = 3 divides it.
                    // For 3 the root is about 1.73, so the loop never runs and 3 is kept.
                    for (var j = 2; j <= sqrt; j++)
                    {
                        if (i % j == 0)
                        {
                            isPrime = false;
                            break;
                        }
                    }

                    if (isPrime)
                    {
                        primes.Add(i);
                    }
                }
            }

            return primes;
        }
    }
}
