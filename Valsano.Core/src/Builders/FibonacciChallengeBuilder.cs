/*
 * Builds the Fibonacci challenge. It makes one item for each number in a fixed list of fourteen
 * Fibonacci numbers and fills that item's centre text with the runs whose run number equals the
 * number. Runs are grouped by run number first, so each lookup is a dictionary hit. The latest
 * matched date becomes the completion date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valsano.Common;

namespace Valsano.Core.Builders
{
    public class FibonacciChallengeBuilder : IValsanoChallengeBuilder
    {
        public ValsanoChallenge Build(IList<ValsanonerRecentSummary> valsanos, ValsanonerDetailed valsanonerDetailed)
        {
            IList<ValsanoChallengeItem> challengeItems = new List<ValsanoChallengeItem>();

            var fibonacciSequence = new[]
            {
                1, 2, 3, 5, 8, 13, 21, 34, 55, 89, 144, 233, 377, 610,
            };

            // Several runs can share a run number, so each key maps to a list; if two runs are
            // numbered 8, item 8 shows both.
            var summaryDictionary = valsanos.GroupBy(x => x.RunNumber).ToDictionary(x => x.Key, y => y.ToList());

            // MinValue stays as the completion date when no run matches any number in the
            // sequence.
            var completionDate = DateTime.MinValue;

            foreach (var fibonacciNumber in fibonacciSequence)
            {
                var challengeItem = new ValsanoChallengeItem
                {
                    Left = fibonacciNumber.ToString()
                };

                if (summaryDictionary.ContainsKey(fibonacciNumber))
                {
                    // Each run adds two lines, its short name and then its date as day/month/year,
                    // all joined by newlines.
                    challengeItem.Centre = string.Join("\n", summaryDictionary[fibonacciNumber].Select(x => $"{x.ShortName}\n({x.Date:dd/MM/yyyy})"));

                    // Can only ever be one run number per place!
                    completionDate = summaryDictionary[fibonacciNumber].First().Date > completionDate
                        ? summaryDictionary[fibonacciNumber].First().Date
                        : completionDate;
                }

                challengeItems.Add(challengeItem);
            }

            return new ValsanoChallenge
            {
                Items = challengeItems,
                ChallengeType = ValsanoChallengeType.Fibonacci,
                Name = "Fibonacci",
                Description = "Run a valsano whose event number matches the fibonacci sequence",
                Progress = $"{challengeItems.Count(x => x.IsComplete)} of {challengeItems.Count()} numbers",
                CompletionDate = completionDate,
            };
        }
    }
}
