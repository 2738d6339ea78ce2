/*
 * Keeps a fixed table of countries and their yearly special events, loads the location catalogue
 * from a bundled asset, and attaches cancellations and per-event stats to each location. Load runs
 * three steps in a set order. Locations come first, because the other two steps find locations
 * through _locationsById. Cancellations come next, then stats, which can add more cancellations to
 * a location and then re-sort them. Cancellations and stats each keep a cached copy in storage,
 * which is reused until its last refresh attempt is older than its interval. Errors in those two
 * steps are reported to Crashes and swallowed, so one failing step does not stop the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Loaders;
using Valsano.Data;

namespace Valsano.Core.Managers
{
    public class ValsanoLocationManager : IValsanoLocationManager
    {
        #region Constants

        /// <summary>
        /// Minimum age, in hours, of the last cancellation refresh attempt before LoadCancellations
        /// calls the API again.
        /// </summary>
        private const int CancellationRefreshIntervalInHours = 3;
        /// <summary>
        /// Minimum age, in hours, of the last stats refresh attempt before LoadStats calls the API
        /// again.
        /// </summary>
        private const int EventStatsRefreshIntervalInHours = 6;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Cached cancellations, filled from storage on first use and replaced by a successful API
        /// response.
        /// </summary>
        private ValsanoCancellations _valsanoCancellations;
        /// <summary>
        /// Cached event stats, filled from storage on first use and replaced by a successful API
        /// response.
        /// </summary>
        private ValsanoStats<List<ValsanoEventStats>> _valsanoStats;
        /// <summary>
        /// Index of Locations keyed by location Id, built in LoadLocations without entries whose Id
        /// is 0; stays null until LoadLocations has run.
        /// </summary>
        private Dictionary<int, ValsanoLocation> _locationsById;

        private readonly IAssetLoader _assetLoader;
        private readonly IValsanoApi _valsanoApi;
        private readonly IStorage _storage;
        private readonly ILocationLoader _locationLoader;

        /// <summary>
        /// Names already reported as missing, so GetLocation sends each missing name to Analytics
        /// once per instance rather than on every lookup.
        /// </summary>
        private readonly HashSet<string> _reportedMissingEvents = new();
        /// <summary>
        /// One permit, so only one caller at a time can run the asset load in LoadLocations.
        /// </summary>
        private readonly SemaphoreSlim _lock = new(1);

        #endregion Fields

        #region Constructors

        public ValsanoLocationManager(IAssetLoader assetLoader, IValsanoApi valsanoApi, IStorage storage, ILocationLoader locationLoader)
        {
            _assetLoader = assetLoader;
            _valsanoApi = valsanoApi;
            _storage = storage;
            _locationLoader = locationLoader;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Every SpecialEvents date here is computed by GetSpecialDate when the manager is created,
        /// so each date is the next occurrence counted from that moment and does not roll forward
        /// while the instance lives. LoadStats matches stats to these entries by index, and in
        /// every two-entry list New Years Day is the second entry.
        /// </summary>
        public IList<ValsanoCountry> Countries { get; private set; } = new List<ValsanoCountry>
        {
            new ValsanoCountry
            {
                Id = 3,
                Name = "Australia",
                ShortName = "AUS",
                Url = "https://www.valsano.com.au",
                FlagSrc = "flag_aus.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(12, 25, "Christmas Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 4,
                Name = "Austria",
                ShortName = "AUT",
                Url = "https://www.valsano.co.at",
                FlagSrc = "flag_aut.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 14,
                Name = "Canada",
                ShortName = "CAN",
                Url = "https://www.valsano.ca",
                FlagSrc = "flag_can.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(7, 1, "Canada Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 23,
                Name = "Denmark",
                ShortName = "DNK",
                Url = "https://www.valsano.dk",
                FlagSrc = "flag_dnk.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(y => GetEasterDate(y).AddDays(39), "Ascension Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 30,
                Name = "Finland",
                ShortName = "FIN",
                Url = "https://www.valsano.fi",
                FlagSrc = "flag_fin.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(y => GetEasterDate(y).AddDays(39), "Ascension Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 31,
                Name = "France",
                ShortName = "FRA",
                Url = "https://www.valsano.fr",
                FlagSrc = "flag_fra.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(12, 25, "Christmas Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 32,
                Name = "Germany",
                ShortName = "DEU",
                Url = "https://www.valsano.com.de",
                FlagSrc = "flag_deu.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(10, 3, "German Unity Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 39,
                Name = "Iceland",
                ShortName = "ISL",
                Url = "https://www.valsano.is",
                FlagSrc = "flag_isl.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 42,
                Name = "Ireland",
                ShortName = "IRL",
                Url = "https://www.valsano.ie",
                FlagSrc = "flag_irl.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(12, 25, "Christmas Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 44,
                Name = "Italy",
                ShortName = "ITA",
                Url = "https://www.valsano.it",
                FlagSrc = "flag_ita.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(12, 25, "Christmas Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 46,
                Name = "Japan",
                ShortName = "JPN",
                Url = "https://www.valsano.jp",
                FlagSrc = "flag_jpn.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(5, 4, "Greenery Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 54,
                Name = "Lithuania",
                ShortName = "LTU",
                Url = "https://www.valsano.lt",
                FlagSrc = "flag_ltu.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 57,
                Name = "Malaysia",
                ShortName = "MYS",
                Url = "https://www.valsano.my",
                FlagSrc = "flag_mys.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(9, 16, "Malaysia Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 64,
                Name = "Netherlands",
                ShortName = "NLD",
                Url = "https://www.valsano.co.nl",
                FlagSrc = "flag_nld.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(y => GetEasterDate(y).AddDays(50), "Whit Monday"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 65,
                Name = "New Zealand",
                ShortName = "NZL",
                Url = "https://www.valsano.co.nz",
                FlagSrc = "flag_nzl.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(12, 25, "Christmas Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 67,
                Name = "Norway",
                ShortName = "NOR",
                Url = "https://www.valsano.no",
                FlagSrc = "flag_nor.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(y => GetEasterDate(y).AddDays(39), "Ascension Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 74,
                Name = "Poland",
                ShortName = "POL",
                Url = "https://www.valsano.pl",
                FlagSrc = "flag_pol.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(12, 26, "Second Day of Christmas"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 79,
                Name = "Russia",
                ShortName = "RUS",
                Url = "https://www.valsano.ru",
                FlagSrc = "flag_rus.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 82,
                Name = "Singapore",
                ShortName = "SGP",
                Url = "https://www.valsano.sg",
                FlagSrc = "flag_sgp.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(8, 9, "National Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 85,
                Name = "South Africa",
                ShortName = "ZAF",
                Url = "https://www.valsano.co.za",
                FlagSrc = "flag_zaf.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(4, 27, "Freedom Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 88,
                Name = "Sweden",
                ShortName = "SWE",
                Url = "https://www.valsano.se",
                FlagSrc = "flag_swe.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(y => GetEasterDate(y).AddDays(39), "Ascension Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 97,
                Name = "UK",
                ShortName = "GBR",
                Url = "https://www.valsano.org.uk",
                FlagSrc = "flag_gbr.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(12, 25, "Christmas Day"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            },
            new ValsanoCountry
            {
                Id = 98,
                Name = "USA",
                ShortName = "USA",
                Url = "https://www.valsano.us",
                FlagSrc = "flag_usa.png",
                SpecialEvents = new List<SpecialEvent>
                {
                    GetSpecialDate(GetThanksgivingDate, "Thanksgiving"),
                    GetSpecialDate(1, 1, "New Years Day")
                }
            }
        };

        /// <summary>
        /// Null until LoadLocations completes, which is also how LoadLocations tells that it has
        /// already run.
        /// </summary>
        public IDictionary<string, ValsanoLocation> Locations { get; private set; }

        /// <summary>
        /// Returns DateTime.MinValue until cancellations have been loaded, so callers can treat
        /// that value as never refreshed.
        /// </summary>
        public DateTime LastCancellationRefreshDate => _valsanoCancellations?.LastRefreshDate ?? DateTime.MinValue;

        public DateTime LastStatsRefreshDate => _valsanoStats?.LastRefreshDate ?? DateTime.MinValue;

        #endregion Properties

        #region Methods

        #region Public Methods

        /// <summary>
        /// Needs LoadLocations to have run first, because Locations is null before then and the
        /// lookup would throw.
        /// </summary>
        public ValsanoLocation GetLocation(string name)
        {
            if (Locations.TryGetValue(name, out var location))
            {
                return location;
            }

            // HashSet.Add returns false for a name already present, so a repeated lookup of the
            // same missing name returns null without sending another event.
            if (_reportedMissingEvents.Add(name))
            {
                Analytics.TrackEvent($"Missing Location - {name}");
            }

            return null;
        }

        /// <summary>
        /// Uses the Id index built by LoadLocations, so Id 0 never matches and the method needs
        /// LoadLocations to have run first.
        /// </summary>
        public ValsanoLocation GetLocation(int id)
        {
            if (!_locationsById.TryGetValue(id, out var location))
            {
                return null;
            }

            return location;
        }

        /// <summary>
        /// The order matters: cancellations and stats are attached through _locationsById, which
        /// LoadLocations builds. Stats run after cancellations because they add to and re-sort each
        /// location's Cancellations list.
        /// </summary>
        public async Task Load()
        {
            // Returns at once after the first successful load, so repeated Load calls only
            // re-check cancellations and stats.
            await LoadLocations();
            await LoadCancellations();
            await LoadStats();
        }

        public async Task LoadLocations()
        {
            // Fast path without taking the lock; the check is repeated inside the lock for callers
            // that were waiting while another caller loaded.
            if (Locations != null)
            {
                return;
            }

            try
            {
                // The matching Release is in the finally block, so the permit is returned even
                // when the asset load or parsing throws.
                await _lock.WaitAsync();

                // Check again incase this was loaded while waiting.
                if (Locations != null)
                {
                    return;
                }

                // The country list is passed to the loader along with the asset data, which links
                // locations to the countries defined above.
                var assetData = await _assetLoader.Load("events.json");
                var locations = _locationLoader.LoadLocations(assetData, Countries);
                Locations = locations;
                
                // Locations with Id 0 are left out of the Id index. ToDictionary throws if two
                // locations share the same nonzero Id.
                _locationsById = locations
                    .Where(x => x.Value.Id != 0)
                    .ToDictionary(x => x.Value.Id, y => y.Value);
            }
            finally
            {
                _lock.Release();
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Fetches cancellations at most once per refresh interval. A NotModified response only
        /// stamps the attempt time, and any other failed response leaves the cached data and
        /// attempt time unchanged, so the next Load tries again.
        /// </summary>
        private async Task LoadCancellations()
        {
            try
            {
                // Storage is read only once per instance; later calls reuse the object kept in
                // memory.
                if (_valsanoCancellations is null)
                {
                    _valsanoCancellations = LoadCancellationsFromStorage();
                }

                // The cancellations are kept in local storage, so only refresh them every 3 hours.
                if (_valsanoCancellations.LastRefreshAttemptDate < DateTime.UtcNow.Subtract(TimeSpan.FromHours(CancellationRefreshIntervalInHours)))
                {
                    // The last attempt time is sent along with the request, and the API can answer
                    // NotModified instead of sending data again.
                    var response = await _valsanoApi.GetCancellations(_valsanoCancellations.LastRefreshAttemptDate);
                    // A successful response replaces the whole cached object, including its
                    // refresh dates, with the API data.
                    if (response.Success)
                    {
                        _valsanoCancellations = response.Data;

                        //Save to storage to keep until next refresh.
                        SaveCancellationsToStorage();
                    }
                    else if (response.NotModified)
                    {
                        // Stamping the attempt time after NotModified keeps the next API call at
                        // least CancellationRefreshIntervalInHours away.
                        _valsanoCancellations.LastRefreshAttemptDate = DateTime.UtcNow;

                        //Save to storage to keep until next refresh.
                        SaveCancellationsToStorage();
                    }
                }

                // Assign cancellations to the locations.
                foreach (var cancellationGroup in _valsanoCancellations.Cancellations.GroupBy(x => x.EventNumber))
                {
                    // Cancellations are grouped by EventNumber and matched to location Ids. For
                    // example, three cancellations with EventNumber 5 become one new three-item
                    // list on the location with Id 5. Locations with no group keep the list they
                    // already had.
                    if (_locationsById.TryGetValue(cancellationGroup.Key, out var valsanoLocation))
                    {
                        valsanoLocation.Cancellations = new List<ValsanoCancellation>(cancellationGroup);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reported and swallowed so Load still goes on to LoadStats.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Uses the same refresh pattern as LoadCancellations. Each stat's special events are then
        /// lined up by index with the country's SpecialEvents. A placeholder is added when there
        /// are too few, names and dates are copied across, status is reset for events more than two
        /// months away, and an Off event not on a Saturday becomes a cancellation.
        /// </summary>
        private async Task LoadStats()
        {
            try
            {
                if (_valsanoStats is null)
                {
                    // If the storage read fails, the fallback has an empty Stats list, so the loop
                    // below simply does nothing.
                    _valsanoStats = LoadStatsFromStorage();
                }

                // The stats are kept in local storage, so only refresh them every 6 hours.
                if (_valsanoStats.LastRefreshAttemptDate < DateTime.UtcNow.Subtract(TimeSpan.FromHours(EventStatsRefreshIntervalInHours)))
                {
                    // The last attempt time is sent along with the request, and the API can answer
                    // NotModified instead of sending data again.
                    var response = await _valsanoApi.GetEventStats(_valsanoStats.LastRefreshAttemptDate);
                    if (response.Success)
                    {
                        _valsanoStats = response.Data;

                        //Save to storage to keep until next refresh.
                        SaveStatsToStorage();
                    }
                    else if (response.NotModified)
                    {
                        _valsanoStats.LastRefreshAttemptDate = DateTime.UtcNow;

                        //Save to storage to keep until next refresh.
                        SaveStatsToStorage();
                    }
                }

                // Assign stats to the locations.
                foreach (var stat in _valsanoStats.Stats)
                {
                    if (_locationsById.TryGetValue(stat.EventNumber, out var valsanoLocation))
                    {
                        // Each stat is matched to a location by EventNumber against location Ids;
                        // stats with no matching location are skipped.
                        valsanoLocation.Stats = stat;

                        // Fill in the special events missing from the stats.
                        if (valsanoLocation.Stats.SpecialEvents.Count < valsanoLocation.ValsanoCountry.SpecialEvents.Count && valsanoLocation.ValsanoCountry.SpecialEvents.Any())
                        {
                            // With no special events in the stats at all, one Unknown placeholder
                            // is made per country special event, so the counts then match exactly.
                            if (!valsanoLocation.Stats.SpecialEvents.Any())
                            {
                                // Only Status is set here; the index loop below fills in Name and
                                // Date from the country list.
                                valsanoLocation.Stats.SpecialEvents = valsanoLocation.ValsanoCountry.SpecialEvents.Select(x => new SpecialEvent()
                                {
                                    Status = SpecialEventStatus.Unknown
                                }).ToList();
                            }
                            else
                            {
                                // Country dates are all today or later when they are computed, so
                                // the smallest gap from today picks the next upcoming event.
                                // Date.Date strips the time, so the gap is counted in whole days.
                                var nextSpecialEvent = valsanoLocation.ValsanoCountry.SpecialEvents.OrderBy(x => x.Date.Date.Subtract(DateTime.Now.Date)).First();

                                // Only one placeholder is added, and this decides where it goes.
                                // With [Christmas Day, New Years Day] and one stat, an upcoming
                                // New Years Day puts the placeholder at index 0 and shifts the
                                // existing stat to index 1. Otherwise the stat stays at index 0
                                // and the placeholder becomes index 1.
                                if (nextSpecialEvent.Date.Month == 1 && nextSpecialEvent.Date.Day == 1)
                                {
                                    valsanoLocation.Stats.SpecialEvents.Insert(0, new SpecialEvent
                                    {
                                        Status = SpecialEventStatus.Unknown
                                    });
                                }
                                else
                                {
                                    valsanoLocation.Stats.SpecialEvents.Add(new SpecialEvent
                                    {
                                        Status = SpecialEventStatus.Unknown
                                    });
                                }
                            }
                        }

                        // Check the stats against our list of special dates.
                        for (int i = 0; i < valsanoLocation.ValsanoCountry.SpecialEvents.Count; i++)
                        {
                            // Guards against stats that are still shorter than the country list,
                            // which can happen because only one placeholder is added when some
                            // already exist.
                            if (valsanoLocation.Stats.SpecialEvents.Count > i)
                            {
                                // Name and Date always come from the country list, overwriting
                                // whatever the stats carried at that index.
                                valsanoLocation.Stats.SpecialEvents[i].Name = valsanoLocation.ValsanoCountry.SpecialEvents[i].Name;
                                valsanoLocation.Stats.SpecialEvents[i].Date = valsanoLocation.ValsanoCountry.SpecialEvents[i].Date;

                                // The special event is more than 2 months away, so reset its status.
                                if (DateTime.Now < valsanoLocation.Stats.SpecialEvents[i].Date.AddMonths(-2))
                                {
                                    // For example, an event dated three months ahead is still
                                    // before its date minus two months, so its status is set to
                                    // Unknown whatever the stats said.
                                    valsanoLocation.Stats.SpecialEvents[i].Status = SpecialEventStatus.Unknown;
                                }
                                else if (valsanoLocation.ValsanoType == EventType.Valsano && valsanoLocation.Stats.SpecialEvents[i].Status == SpecialEventStatus.Off)
                                {
                                    // A special event not held on a Saturday is added as a cancellation.
                                    if (valsanoLocation.Stats.SpecialEvents[i].Date.DayOfWeek != DayOfWeek.Saturday)
                                    {
                                        // Skips the event when the location already has a
                                        // cancellation on that calendar day, so repeated LoadStats
                                        // runs do not add duplicates.
                                        if (!valsanoLocation.Cancellations.Any(x => x.Date == valsanoLocation.Stats.SpecialEvents[i].Date.Date))
                                        {
                                            // For example, a Christmas Day that falls on a
                                            // Wednesday, marked Off and within two months, adds a
                                            // cancellation for that day. An Off event that falls
                                            // on a Saturday adds nothing.
                                            valsanoLocation.Cancellations.Add(new ValsanoCancellation
                                            {
                                                Date = valsanoLocation.Stats.SpecialEvents[i].Date.Date,
                                                Reason = "Not holding a special event"
                                            });
                                        }
                                    }
                                }
                            }
                        }

                        // Sort cancellations for sanity
                        valsanoLocation.Cancellations = valsanoLocation.Cancellations.OrderBy(x => x.Date).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Any storage error, including a missing file, yields an empty ValsanoCancellations, and
        /// the refresh check then decides whether to fetch.
        /// </summary>
        private ValsanoCancellations LoadCancellationsFromStorage()
        {
            try
            {
                return _storage.Load<ValsanoCancellations>(Filename.Cancellations);
            }
            catch
            {
                // Unlike the stats fallback below, no collection is set here, so the loop in
                // LoadCancellations relies on ValsanoCancellations' own defaults.
                return new ValsanoCancellations();
            }
        }

        private void SaveCancellationsToStorage()
        {
            try
            {
                // Failures are swallowed; the in-memory copy is still used for the rest of the
                // session.
                _storage.Save(_valsanoCancellations, Filename.Cancellations);
            }
            catch
            {
                // Don't worry if the save failed, we're only keeping the data to improve performance so if we can't save it, we can refresh it again next time.
            }
        }
        /// <summary>
        /// Any storage error yields an empty stats object with an empty Stats list, so LoadStats
        /// can still run its loop.
        /// </summary>
        private ValsanoStats<List<ValsanoEventStats>> LoadStatsFromStorage()
        {
            try
            {
                return _storage.Load<ValsanoStats<List<ValsanoEventStats>>>(Filename.Stats);
            }
            catch
            {
                return new ValsanoStats<List<ValsanoEventStats>>()
                {
                    Stats = new List<ValsanoEventStats>()
                };
            }
        }

        private void SaveStatsToStorage()
        {
            try
            {
                // Failures are swallowed; the in-memory copy is still used for the rest of the
                // session.
                _storage.Save(_valsanoStats, Filename.Stats);
            }
            catch
            {
                // Don't worry if the save failed, we're only keeping the data to improve performance so if we can't save it, we can refresh it again next time.
            }
        }

        /// <summary>
        /// Create the next date for the allocated date. If our current date is past that in this year, we'll
        /// use next years date, otherwise it'll be this year.
        /// </summary>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static SpecialEvent GetSpecialDate(int month, int day, string name)
        {
            // Uses the local clock, so the year chosen follows the device's local date.
            var now = DateTime.Now;
            // The date is moved to next year only once it has passed. For example, on 26 December
            // Christmas (12, 25) gets next year, while on 25 December itself it stays in this
            // year. A month of 7 with today in August also gives next year.
            var year = now.Month > month || (now.Month == month && now.Day > day) ? now.Year + 1 : now.Year;

            return new SpecialEvent()
            {
                Name = name,
                Date = new DateTimeOffset(year, month, day, 0, 0, 0, (new DateTimeOffset()).Offset), // Just get zero because we don't need to correct for time of day.
            };
        }

        /// <summary>
        /// Create the next date for a holiday whose date depends on the year. If our current date is past
        /// this year's date, we'll use next years date.
        /// </summary>
        private static SpecialEvent GetSpecialDate(Func<int, DateTime> dateForYear, string name)
        {
            // Computes this year's date first and uses next year's only if today is already later,
            // so on the holiday itself the current year is kept.
            var now = DateTime.Now;
            var date = dateForYear(now.Year);
            // Compares date parts only, so the time of day on either side has no effect.
            if (now.Date > date.Date)
            {
                date = dateForYear(now.Year + 1);
            }

            return new SpecialEvent()
            {
                Name = name,
                Date = new DateTimeOffset(date.Year, date.Month, date.Day, 0, 0, 0, (new DateTimeOffset()).Offset),
            };
        }

        /// <summary>
        /// Gregorian Easter Sunday for the given year.
        /// </summary>
        private static DateTime GetEasterDate(int year)
        {
            // Integer arithmetic throughout; every division truncates, and the final month and day
            // come from one combined value.
            int a = year % 19, b = year / 100, c = year % 100, d = b / 4, e = b % 4;
            int f = (b + 8) / 25, g = (b - f + 1) / 3;
            int h = (19 * a + b - d - g + 15) % 30;
            int i = c / 4, k = c % 4;
            int l = (32 + 2 * e + 2 * i - h - k) % 7;
            int m = (a + 11 * h + 22 * l) / 451;
            // For example, with h = 4, l = 5 and m = 0 the combined value is 123, so month = 123 /
            // 31 = 3 and day = 123 % 31 + 1 = 31, giving March 31. Adding 39 days to this Sunday
            // lands on a Thursday and adding 50 lands on a Monday, which the country table relies
            // on.
            int month = (h + l - 7 * m + 114) / 31;
            int day = ((h + l - 7 * m + 114) % 31) + 1;
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Fourth Thursday of November for the given year.
        /// </summary>
        private static DateTime GetThanksgivingDate(int year)
        {
            // Starts from the first of November and steps forward to the first Thursday.
            var first = new DateTime(year, 11, 1);
            // Adding 7 before the modulo keeps the result between 0 and 6. For example, if the
            // first is a Friday (5), the offset is (4 - 5 + 7) % 7 = 6, so the first Thursday is
            // the 7th.
            var offset = ((int)DayOfWeek.Thursday - (int)first.DayOfWeek + 7) % 7;
            // Three more weeks after the first Thursday gives the fourth; in the example above
            // that is the 28th.
            return first.AddDays(offset + 21);
        }

        #endregion Private Methods

        #endregion Methods
    }
}
