/*
 * Builds the Regionnaire challenge, with one item per country known to the location manager,
 * listed by short name. Runs are kept only if their name resolves to a known location, then
 * grouped by that location's country name. Each country's item shows one entry per distinct run
 * short name. The completion date is the latest of the first-listed run dates across the countries
 * that have runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Valsano.Common;
using Valsano.Core.Managers;
using Valsano.Core.Extensions;

namespace Valsano.Core.Builders
{
    public class RegionnaireChallengeBuilder : IValsanoChallengeBuilder
    {
        private readonly IValsanoLocationManager _valsanoLocationManager;

        public RegionnaireChallengeBuilder(IValsanoLocationManager valsanoLocationManager) {
            _valsanoLocationManager = valsanoLocationManager;
        }

        public ValsanoChallenge Build(IList<ValsanonerRecentSummary> valsanos, ValsanonerDetailed valsanonerDetailed)
        {
            var challengeItems = new List<ValsanoChallengeItem>();

            // Several locations can share a country, so countries are deduplicated by name,
            // keeping the first object seen, before being ordered and keyed by short name.
            var allCountries = _valsanoLocationManager.Locations.Values
                                                      .Select(x => x.ValsanoCountry)
                                                      .GroupBy(x => x.Name)
                                                      .Select(x => x.First())
                                                      .OrderBy(x => x.ShortName)
                                                      .ToDictionary(x => x.ShortName, y => y);

            // Runs whose name the location manager cannot resolve are dropped here, so they count
            // toward no country.
            var summaryDictionary = valsanos
                .Where(x => _valsanoLocationManager.GetLocation(x.Name) != null)
                .GroupBy(x => _valsanoLocationManager.Locations[x.Name].ValsanoCountry.Name)
                .ToDictionary(x => x.Key, x => x.Select(y => y));

            var completionDate = DateTime.MinValue;

            foreach (var country in allCountries.Values)
            {
                var challengeItem = new ValsanoChallengeItem
                {
                    Left = country.ShortName
                };

                // Countries are matched by full name, while items are labelled with the short
                // name.
                if (summaryDictionary.ContainsKey(country.Name))
                {
                    // Only the first run at each distinct short name is shown, so repeat visits to
                    // one location add a single entry carrying that first run's date.
                    var distinctSummaries = summaryDictionary[country.Name].DistinctBy(x => x.ShortName);
                    challengeItem.Centre = string.Join("\n", distinctSummaries.Select(x => $"{x.ShortName}\n({x.Date:dd/MM/yyyy})"));

                    // Uses the first run listed for each country, so the result depends on the
                    // order of the valsanos passed in.
                    completionDate = summaryDictionary[country.Name].First().Date > completionDate
                        ? summaryDictionary[country.Name].First().Date
                        : completionDate;
                }

                challengeItems.Add(challengeItem);
            }

            return new ValsanoChallenge
            {
                Items = challengeItems,
                ChallengeType = ValsanoChallengeType.Regionnaire,
                Name = "Regionnaire",
                Description = "Run a valsano in every country",
                Progress = $"{challengeItems.Count(x => x.IsComplete)} of {challengeItems.Count()} countries",
                CompletionDate = completionDate,
            };
        }
    }
}
