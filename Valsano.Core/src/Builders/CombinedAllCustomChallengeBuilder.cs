/*
 * Builds a user-defined challenge by filtering the location manager's locations with the custom
 * challenge's criteria, then marking which of those locations the user has attended. Each matching
 * location becomes a NameEquals item. Attended ones get the date of the first event in their group
 * and an achievement named after the custom challenge, and they feed the completion date, which is
 * the latest such date. Identity, privacy, subscription and region filter settings are copied from
 * the custom challenge, and any exception is reported to Crashes before being rethrown.
 */
using Microsoft.AppCenter.Crashes;
using Valsano.Common;
using Valsano.Core.Managers;
using Valsano.Core.Models;
using ValsanoLocation = Valsano.Common.ValsanoLocation;

namespace Valsano.Core.Builders
{
    // Implementation for IValsanoChallengeBuilder for challenges inside a ValsanoCustomChallenge
    public class CombinedAllCustomChallengeBuilder : IValsanoCustomChallengeBuilder
    {
        private readonly IValsanoLocationManager _valsanoLocationManager;

        public CombinedAllCustomChallengeBuilder(IValsanoLocationManager valsanoLocationManager)
        {
            _valsanoLocationManager = valsanoLocationManager;
        }

        // Builds a “Custom” challenge from the supplied challenge data.
        public ValsanoChallenge Build(ChallengeData challengeData, CustomChallenge customChallenge)
        {
            try
            {
                List<ValsanoChallengeItem> items = [];
                var challengecomplete = DateTime.MinValue;

                // These filter queries are deferred and are re-evaluated for every location tested
                // in the Where below.
                var numberoflaps = customChallenge.Items.Where(x => { return x.Type == ChallengeItemType.NumberOfLaps; });

                var nameStartsWith = customChallenge.Items.Where(x => { return x.Type == ChallengeItemType.NameStartsWith; });
                var nameIsIn = customChallenge.Items.Where(x => { return x.Type == ChallengeItemType.NameIsIn; });
                var nameEndsWith = customChallenge.Items.Where(x => { return x.Type == ChallengeItemType.NameEndsWith; });
                var nameContains = customChallenge.Items.Where(x => { return x.Type == ChallengeItemType.NameContains; });

                // Values are "region" or "region-subregion": "3-7" gives (3, 7), while "3" gives
                // (3, 0), and a subregion of 0 later matches any subregion of region 3. A
                // non-numeric part makes int.Parse throw, which reaches the catch.
                var regions = customChallenge.Items.Where(x => { return x.Type == ChallengeItemType.InRegion; }).Select(y =>
                {
                    var subregionId = 0;
                    var regionandsubregion = y.Value.Split('-');
                    var regionId = int.Parse(regionandsubregion[0]);
                    if (regionandsubregion.Length > 1)
                    {
                        subregionId = int.Parse(regionandsubregion[1]);
                    }

                    return (regionId, subregionId);
                });

                // For laps, a tag id must equal "Laps-" plus the filter value, such as "Laps-2".
                // For NameIsIn, the filter value must contain the short name, the reverse of
                // NameContains. Sorting by key fixes the item order.
                var matches = _valsanoLocationManager.Locations
                .Where(x =>
                {
                    // Only available locations of type Valsano are kept. Filters of the
                    // same type are ORed together, and the different types are ANDed.
                    return !x.Value.Unavailable && x.Value.ValsanoType == EventType.Valsano &&
                    (!numberoflaps.Any() || x.Value.Tags.Any(y => { return numberoflaps.Any(z => { return y.Id == "Laps-" + z.Value; }); })) &&
                    (!nameStartsWith.Any() || nameStartsWith.Any(y => { return x.Value.ShortName.StartsWith(y.Value, StringComparison.CurrentCultureIgnoreCase); }))
                    && (!nameIsIn.Any() || nameIsIn.Any(y => { return y.Value.Contains(x.Value.ShortName, StringComparison.CurrentCultureIgnoreCase); }))
                    && (!nameEndsWith.Any() || nameEndsWith.Any(y => { return x.Value.ShortName.EndsWith(y.Value, StringComparison.CurrentCultureIgnoreCase); }))
                    && (!nameContains.Any() || nameContains.Any(y => { return x.Value.ShortName.Contains(y.Value, StringComparison.CurrentCultureIgnoreCase); }))
                    && (!regions.Any() || regions.Any(y => { return y.regionId == x.Value.ValsanoCountry.Id && (y.subregionId == 0 || x.Value.SubRegion?.Id == y.subregionId); }));
                })
                .OrderBy(x => { return x.Key; });

                Dictionary<string, List<ChallengeEvent>> grouped;

                var valsanos = challengeData.GetValsanosAndVolunteersForCustomChallenge(customChallenge.LimitToEventTypes);

                // Groups are keyed by lowercased EventName and compared ordinally, so a location
                // counts as attended only when its dictionary key equals that lowercased name
                // exactly.
                grouped = valsanos
                    .GroupBy(x => { return x.EventName.ToLower(); })
                    .ToDictionary(x => { return x.Key; }, y => { return y.ToList(); });

                foreach (KeyValuePair<string, ValsanoLocation> match in matches)
                {
                    ValsanoChallengeItem challengeItem = new()
                    {
                        Left = match.Value.ShortName,
                        ItemType = ChallengeItemType.NameEquals,
                        Value = match.Value.ShortName
                    };

                    // Unattended locations still become items with no Centre, so the challenge
                    // lists every matching location.
                    if (grouped.ContainsKey(match.Key))
                    {
                        // First() is the first event in the group's source order; it supplies the
                        // shown date, the completion candidate and the achievement.
                        challengeItem.Centre = $"{grouped[match.Key].First().EventDate:dd MMM yyyy}";

                        challengecomplete = grouped[match.Key].First().EventDate > challengecomplete ? grouped[match.Key].First().EventDate : challengecomplete;

                        grouped[match.Key].First().AddAchievement(new Achievement()
                        {
                            Name = customChallenge.Name,
                            Value = grouped[match.Key].First().EventShortName
                        });
                    }
                    items.Add(challengeItem);
                }

                return new ValsanoChallenge()
                {
                    Items = items,
                    Id = customChallenge.Id,
                    IsCustom = true,
                    IsSubscribed = customChallenge.IsSubscribed,
                    LastSyncDate = customChallenge.LastSyncDate,
                    Privacy = customChallenge.Privacy,
                    Name = customChallenge.Name,
                    Description = customChallenge.Description,
                    CompletionDate = challengecomplete,
                    RegionFilters = customChallenge.CountryFilter
                };
            }
            catch (Exception e)
            {
                // Reports the failure, then rethrows so callers still see the original exception.
                Crashes.TrackError(e);
                throw;
            }
        }
    }
}
