using Valsano.Common;
using Valsano.Core.Models;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using Valsano.Data;

namespace Valsano.Core.Builders
{
    /// <summary>
    /// Scores one user-defined challenge: each item in the challenge is matched against the user's
    /// run results and volunteer entries, and the outcome is one display row per item plus the date
    /// the latest matched item was done.
    /// </summary>
    internal class CombinedCustomChallengeBuilder : IValsanoCustomChallengeBuilder
    {
        /// <summary>
        /// Location lookup by event name. It supplies the country and sub-region for the region
        /// filter and for InRegion items, and the course tags for NumberOfLaps items.
        /// </summary>
        private readonly IValsanoLocationManager _valsanoLocationManager;

        public CombinedCustomChallengeBuilder(IValsanoLocationManager valsanoLocationManager)
        {
            _valsanoLocationManager = valsanoLocationManager;
        }

        /// <summary>
        /// Items are handled in their listed order, and each item claims at most one event entry:
        /// the first in list order that fits and has not yet been claimed under the same key in the
        /// used map. Because claims persist across items, an earlier item can take the entry a
        /// later item would have matched. Each match also writes an Achievement onto the matched
        /// entry, so the entries passed in are changed as a side effect.
        /// </summary>
        public ValsanoChallenge Build(ChallengeData challengeData, CustomChallenge customChallenge)
        {
            try
            {
                // Gets one entry per challenge item, in item order, whether or not the item
                // matched. An unmatched entry keeps Centre unset.
                var items = new List<ValsanoChallengeItem>();

                //go through these results and see if we are the ones that completed it.
                DateTime completionDate = DateTime.MinValue;

                //go to each event and see if we are the runner that completed it.
                Dictionary<string, HashSet<string>> used = new Dictionary<string, HashSet<string>>();

                // Splits the challenge's country filter into country ids and sub-region ids, which
                // the event filter below tests against.
                var (countryCodes, regionCodes) = ChallengeHelper.GetRegions(customChallenge.CountryFilter);

                // Keeps an entry only when its location can be found. An entry with an unknown
                // location is dropped even when the filter is empty. With a non-empty filter, the
                // entry's country or its sub-region must be listed.
                var events = challengeData.GetValsanosAndVolunteersForCustomChallenge(customChallenge.LimitToEventTypes)
                    .Where(x =>
                    {
                        var location = _valsanoLocationManager.GetLocation(x.EventName);
                        if (location == null)
                        {
                            return false;
                        }

                        return customChallenge.CountryFilter.Count == 0 || countryCodes.Contains(location.ValsanoCountry.Id) ||
                               (location.SubRegion != null && regionCodes.Contains(location.SubRegion.Id));
                    }).ToList();

                // Groups the filtered entries by short name. The name-based item types pick from
                // these groups, so each distinct event name is claimed once rather than once per
                // visit. Within a group, entries keep their order from the filtered list.
                var eventsByName =  events.GroupBy(x => x.EventShortName).ToDictionary(x => x.Key, x => x.ToList());


                // For each item the steps run in a fixed order: make sure its used set exists,
                // build the display row, run the type-specific match, then add the row.
                foreach (var item in customChallenge.Items)
                {
                    // Lap, role and position items get prefixed keys, so a lap item with value "3"
                    // uses "NOL3". This keeps their claims apart from other types that share the
                    // same raw value.
                    if (item.Type == ChallengeItemType.NumberOfLaps && !used.ContainsKey($"NOL{item.Value}"))
                    {
                        used.Add($"NOL{item.Value}", new HashSet<string>());
                    }
                    else if (item.Type == ChallengeItemType.VolunteerRole && !used.ContainsKey($"VR{item.Value}"))
                    {
                        used.Add($"VR{item.Value}", new HashSet<string>());
                    } else if (item.Type == ChallengeItemType.PositionEquals ||
                               item.Type == ChallengeItemType.PositionAbove)
                    {
                        if (!used.ContainsKey($"POS{item.Value}"))
                        {
                            used.Add($"POS{item.Value}", new HashSet<string>());
                        }
                    } else if (!used.ContainsKey(item.Value))
                    {
                        used.Add(item.Value, new HashSet<string>());
                    }

                    // Left shows the item title. Centre is filled in only when a match is found.
                    var result = new ValsanoChallengeItem
                    {
                        Left = item.Title,
                        ItemType = item.Type,
                        Value = item.Value
                    };

                    // The value is compared with the day and month formatted with the invariant
                    // culture, so "25/12" matches that day in any year. Claims use event name plus
                    // date, so the same day at two different events counts as two separate
                    // entries.
                    if (item.Type == ChallengeItemType.DateEquals)
                    {
                        var ev = events.FirstOrDefault(x => x.EventDate.ToString("dd/MM", CultureInfo.InvariantCulture) == item.Value &&
                                                            !used[item.Value].Contains($"{x.EventName}{x.EventDate}"));
                        if (ev != null)
                        {
                            result.Centre = $"{ev.EventShortName}\n{ev.EventDate:dd MMM yyyy}";
                            // Keeps the latest matched date. The same comparison is repeated in
                            // every branch below.
                            completionDate = ev.EventDate > completionDate ? ev.EventDate : completionDate;
                            used[item.Value].Add($"{ev.EventName}{ev.EventDate}");
                            // Tags the matched entry with the challenge name and item title.
                            ev.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.EventNumberEquals)
                    {
                            // The value must equal the text form of RunNumber exactly. A value
                            // such as "050" will not match run 50.
                            var ev = events.FirstOrDefault(x => x.RunNumber.ToString() == item.Value &&
                                                                !used[item.Value].
                                                                    Contains($"{x.EventName}{x.EventDate}"));
                            if (ev != null)
                            {
                                result.Centre = $"{ev.EventShortName}\n{ev.EventDate:dd MMM yyyy}";
                                completionDate = ev.EventDate > completionDate ? ev.EventDate : completionDate;
                                used[item.Value].Add($"{ev.EventName}{ev.EventDate}");
                                ev.AddAchievement(new Achievement()
                                {
                                    Name = customChallenge.Name, Value = item.Title
                                });
                            }
                    }
                    else if (item.Type == ChallengeItemType.InRegion)
                    {
                        // Both start at zero. A regionId of 0 means "anywhere in the country" in
                        // the checks below.
                        var countryCode = 0;
                        var regionId = 0;

                        // The value is "country" or "country-region". For example, "12-34" gives
                        // country 12 and region 34, and "12" gives country 12 and region 0. Text
                        // that is not a number makes int.Parse throw, which reaches the catch
                        // below.
                        var values = item.Value.Split('-');
                        countryCode = int.Parse(values[0]);

                        if (values.Length > 1)
                        {
                            regionId = int.Parse(values[1]);
                        }

                        var country = _valsanoLocationManager.Countries.FirstOrDefault(x=>x.Id == countryCode);
                        // The item can only match when the country is known and the region, if one
                        // is given, is listed among that country's sub-regions. Otherwise the row
                        // stays unmatched.
                        if (country != null && (regionId == 0 || (country.SubRegions != null && country.SubRegions.Any(x => x.Id == regionId))))
                        {
                            //This is a region we can use is it one we have completed?
                            var ev = events.FirstOrDefault(x =>
                            {
                                // The location is looked up again for each candidate. An entry
                                // with no location cannot match.
                                var location = _valsanoLocationManager.GetLocation(x.EventName);
                                if (location == null)
                                {
                                    return false;
                                }
                                // Claims here are by event name, so each venue counts once per
                                // region item value. When a region is required, an entry with no
                                // sub-region fails because the null id never equals it.
                                return !used[item.Value].Contains(x.EventName) && location.ValsanoCountry.Id == countryCode && 
                                       (regionId == 0 || location.SubRegion?.Id == regionId);
                            });

                            if (ev != null)
                            {
                                result.Centre = $"{ev.EventShortName}\n{ev.EventDate:dd MMM yyyy}";
                                completionDate = ev.EventDate > completionDate ? ev.EventDate : completionDate;
                                used[item.Value].Add(ev.EventName);
                                // The achievement records the event's short name rather than the
                                // item title.
                                ev.AddAchievement(new Achievement()
                                {
                                    Name = customChallenge.Name, Value = ev.EventShortName
                                });
                            }
                        }
                    }
                    else if (item.Type == ChallengeItemType.NameIsIn)
                    {
                        // The test is reversed here: the item value is the text that must contain
                        // the event's short name, ignoring case under the current culture. A value
                        // of "Alpha, Beta" would match an event named "Beta". FirstOrDefault on
                        // the dictionary returns a default pair with a null Value when nothing
                        // fits, which the null check below relies on.
                        var ev = eventsByName.FirstOrDefault(x => !used[item.Value].Contains(x.Key) && item.Value.Contains(x.Key, StringComparison.CurrentCultureIgnoreCase));

                        if (ev.Value != null)
                        {
                            // Uses the first entry of the group for the date shown and for the
                            // achievement. The group is claimed by short name.
                            var shortName = ev.Value.First();
                            result.Centre = $"{shortName.EventShortName}\n{shortName.EventDate:dd MMM yyyy}";
                            completionDate = shortName.EventDate > completionDate ? shortName.EventDate : completionDate;
                            used[item.Value].Add(shortName.EventShortName);
                            shortName.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.NameEndsWith)
                    {
                        // Matches short names ending with the value, ignoring case. Each name can
                        // be claimed once per value.
                        var ev = eventsByName.FirstOrDefault(x => !used[item.Value].Contains(x.Key) &&  x.Key.EndsWith(item.Value, StringComparison.CurrentCultureIgnoreCase));

                        if (ev.Value != null)
                        {
                            var shortName = ev.Value.First();
                            result.Centre = $"{shortName.EventShortName}\n{shortName.EventDate:dd MMM yyyy}";
                            completionDate = shortName.EventDate > completionDate ? shortName.EventDate : completionDate;
                            used[item.Value].Add(shortName.EventShortName);
                            shortName.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.NameEquals)
                    {
                        // Finds the group whose short name equals the value. The group is not
                        // excluded once used; instead, the dates within it are claimed one by one.
                        var ev = eventsByName.FirstOrDefault(x => x.Key.Equals(item.Value, StringComparison.CurrentCultureIgnoreCase));
                        

                        if (ev.Value != null)
                        {
                            // Claims are by date alone, so repeated items naming the same event
                            // need that many different run dates there. For example, three
                            // "Riverside" items need three Riverside dates.
                            var exactEvent = ev.Value.FirstOrDefault(x => !used[item.Value].Contains($"{x.EventDate}"));
                            if (exactEvent != null)
                            {
                                result.Centre = $"{exactEvent.EventShortName}\n{exactEvent.EventDate:dd MMM yyyy}";
                                completionDate = exactEvent.EventDate > completionDate ? exactEvent.EventDate : completionDate;
                                used[item.Value].Add($"{exactEvent.EventDate}");
                                exactEvent.AddAchievement(new Achievement()
                                {
                                    Name = customChallenge.Name, Value = item.Title
                                });
                            }
                        }
                    }
                    else if (item.Type == ChallengeItemType.AnyEvent)
                    {
                        // Takes any event name not yet claimed under this value. Repeated "any
                        // event" items with the same value therefore each need a different event.
                        var ev = eventsByName.FirstOrDefault(x => !used[item.Value].Contains(x.Key));

                        if (ev.Value != null)
                        {
                            var shortName = ev.Value.First();
                            result.Centre = $"{shortName.EventShortName}\n{shortName.EventDate:dd MMM yyyy}";
                            completionDate = shortName.EventDate > completionDate ? shortName.EventDate : completionDate;
                            // A null short name is stored as an empty string.
                            used[item.Value].Add(shortName.EventShortName ?? "");
                            shortName.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.TimeFasterThan)
                    {
                        // The comparison is strict, so a time exactly equal to the limit does not
                        // count. The value is parsed again for each candidate.
                        var ev = events.FirstOrDefault(x => !used[item.Value].Contains($"{x.EventName}{x.EventDate}") && x.Time < TimeParser.ParseTimeString(item.Value));

                        if (ev != null)
                        {
                            result.Centre = $"{ev.EventShortName}\n{ev.EventDate:dd MMM yyyy}";
                            completionDate = ev.EventDate > completionDate ? ev.EventDate : completionDate;
                            used[item.Value].Add($"{ev.EventName}{ev.EventDate}");
                            ev.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.NameContains)
                    {
                        // Matches short names that contain the value, ignoring case. Each name can
                        // be claimed once per value.
                        var ev = eventsByName.FirstOrDefault(x => !used[item.Value].Contains(x.Key) && x.Key.Contains(item.Value, StringComparison.CurrentCultureIgnoreCase));

                        if (ev.Value != null)
                        {
                            var shortName = ev.Value.First();
                            result.Centre = $"{shortName.EventShortName}\n{shortName.EventDate:dd MMM yyyy}";
                            completionDate = shortName.EventDate > completionDate ? shortName.EventDate : completionDate;
                            used[item.Value].Add(shortName.EventShortName);
                            shortName.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.NameStartsWith)
                    {
                        // Matches short names that start with the value, ignoring case. Each name
                        // can be claimed once per value.
                        var ev = eventsByName.FirstOrDefault(x => !used[item.Value].Contains(x.Key) && x.Key.StartsWith(item.Value, StringComparison.CurrentCultureIgnoreCase));

                        if (ev.Value != null)
                        {
                            var shortName = ev.Value.First();
                            result.Centre = $"{shortName.EventShortName}\n{shortName.EventDate:dd MMM yyyy}";
                            completionDate = shortName.EventDate > completionDate ? shortName.EventDate : completionDate;
                            used[item.Value].Add(shortName.EventShortName);
                            shortName.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.TimeEquals)
                    {
                        // Each "*" in the value becomes a single-digit wildcard. For example,
                        // "2*:0*" becomes "2[0-9]:0[0-9]".
                        var pattern = item.Value.Replace("*", "[0-9]");
                        var ev = events.FirstOrDefault(x =>
                        {
                            // Skips entries already claimed under this value, by event name plus
                            // date.
                            var usedForItem = used[item.Value];
                            if (usedForItem.Contains($"{x.EventName}{x.EventDate}"))
                            {
                                return false;
                            }

                            // The time is written as total minutes and two-digit seconds, so
                            // 1:05:12 becomes "65:12". The pattern is not anchored, so it may
                            // match only part of that text; for example, "5:0*" also matches
                            // "25:07".
                            return Regex.IsMatch($"{(int)x.Time.TotalMinutes}:{x.Time.Seconds:D2}", pattern);
                        });

                        if (ev != null)
                        {
                            result.Centre = $"{ev.EventShortName}\n{ev.EventDate:dd MMM yyyy}";
                            completionDate = ev.EventDate > completionDate ? ev.EventDate : completionDate;
                            used[item.Value].Add($"{ev.EventName}{ev.EventDate}");
                            ev.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.NumberOfLaps)
                    {
                        //This is a Course, have we completed it before?
                        var ev = events.FirstOrDefault(x =>
                        {
                            // Looks up the course's location. Entries whose location cannot be
                            // found are skipped.
                            var location = _valsanoLocationManager.GetLocation(x.EventName);
                            if (location == null)
                            {
                                return false;
                            }
                            // The course must carry a tag whose id is "Laps-" followed by the
                            // value. Claims are by event name, so each course counts once per lap
                            // value.
                            return !used[$"NOL{item.Value}"].Contains(x.EventName) && 
                                   location.Tags.Any(x=>x.Id == $"Laps-{item.Value}");
                        });

                        if (ev != null)
                        {
                            result.Centre = $"{ev.EventShortName}\n{ev.EventDate:dd MMM yyyy}";
                            completionDate = ev.EventDate > completionDate ? ev.EventDate : completionDate;
                            used[$"NOL{item.Value}"].Add(ev.EventName);
                            ev.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.VolunteerRole)
                    {
                        // The value must be a numeric role id. The search runs over the volunteer
                        // list directly rather than the filtered events, so the region filter and
                        // event-type limit are not applied here.
                        var roleId = int.Parse(item.Value);
                        var ev = challengeData.Volunteers.FirstOrDefault(x =>
                            !used[$"VR{item.Value}"].Contains($"{x.EventName}{x.EventDate}") &&
                            x.VolunteerSummary.RoleId == roleId);
                        
                        if (ev != null)
                        {
                            result.Centre = $"{ev.EventShortName}\n{ev.EventDate:dd MMM yyyy}";
                            completionDate = ev.EventDate > completionDate ? ev.EventDate : completionDate;
                            used[$"VR{item.Value}"].Add($"{ev.EventName}{ev.EventDate}");
                            // The achievement records the role name from the volunteer entry
                            // instead of the item title.
                            ev.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = ev.VolunteerSummary.RoleName
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.PositionEquals)
                    {
                        // Requires the overall position to equal the value exactly. Claims use the
                        // shared POS key for that value.
                        var position = int.Parse(item.Value);
                        var ev = events.FirstOrDefault(x =>
                        {
                            return !used[$"POS{item.Value}"].Contains($"{x.EventName}{x.EventDate}") &&
                                   x.OverallPosition == position;
                        });

                        if (ev != null)
                        {
                            result.Centre = $"{ev.EventShortName}\n{ev.EventDate:dd MMM yyyy}";
                            completionDate = ev.EventDate > completionDate ? ev.EventDate : completionDate;
                            used[$"POS{item.Value}"].Add($"{ev.EventName}{ev.EventDate}");
                            ev.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }
                    else if (item.Type == ChallengeItemType.PositionAbove)
                    {
                        // The comparison is strict: a value of 10 accepts positions 1 to 9. Claims
                        // use the same POS set as PositionEquals.
                        var position = int.Parse(item.Value);
                        var ev = events.FirstOrDefault(x =>
                        {
                            return !used[$"POS{item.Value}"].Contains($"{x.EventName}{x.EventDate}") &&
                                   x.OverallPosition < position;
                        });

                        if (ev != null)
                        {
                            result.Centre = $"{ev.EventShortName}\n{ev.EventDate:dd MMM yyyy}";
                            completionDate = ev.EventDate > completionDate ? ev.EventDate : completionDate;
                            used[$"POS{item.Value}"].Add($"{ev.EventName}{ev.EventDate}");
                            ev.AddAchievement(new Achievement()
                            {
                                Name = customChallenge.Name, Value = item.Title
                            });
                        }
                    }

                    // Added even when unmatched, so the output row count equals the item count.
                    items.Add(result);
                }

                // Combines the rows and completion date with the challenge's own details. The
                // country filter is passed through as the region filters.
                return new ValsanoChallenge
                {
                    Items = items,
                    Id = customChallenge.Id,
                    IsCustom = true,
                    IsSubscribed = customChallenge.IsSubscribed,
                    LastSyncDate = customChallenge.LastSyncDate,
                    Privacy = customChallenge.Privacy,
                    Name = customChallenge.Name,
                    Description = customChallenge.Description,
                    CompletionDate = completionDate,
                    RegionFilters = customChallenge.CountryFilter
                };
            }
            catch (Exception e)
            {
                // Reports the exception to App Center crash tracking, then rethrows it with its
                // original stack so the caller still sees the failure.
                Crashes.TrackError(e);
                throw;
            }
        }
    }
}
