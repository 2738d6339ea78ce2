/*
 * Builds a friends activity feed and keeps a cache of each person's runs and volunteer records,
 * keyed by barcode and refreshed from the API only when stale. GetFriendsFeed loads the saved
 * feed, calls GetValsanoner for each friend whose entries need refreshing, turns each result into
 * at most eight Event items and saves the feed back. GetValsanoner reads the cached record, asks
 * ShouldFetchActivities and ShouldFetchAllActivities whether to request everything or only recent
 * activity, merges the reply into the cached lists and writes the cache. Exceptions inside their
 * main try blocks become empty results instead of being thrown.
 */
namespace Valsano.Core.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Valsano.Core.Api;
    using Valsano.Common;
    using Valsano.Data;
    using Valsano.Core.Models.Responses;
    using Valsano.Website;

    public class FeedManager : IFeedManager
    {
        private readonly IValsanoUserManager valsanoUserManager;
        private readonly IValsanoWebsite valsanoWebsite;
        private readonly IStorage storage;
        private readonly IValsanoLocationManager valsanoLocationManager;
        /// <summary>
        /// Only used to flag each friend's events with whether their barcode is a supporter.
        /// </summary>
        private readonly ISupporterManager patreonManager;
        private readonly IValsanoApi valsanoApi;
        private readonly ICacheManager cacheManager;
        private readonly IValsanoSessionManager valsanoSessionManager;

        public FeedManager(
            IValsanoUserManager valsanoUserManager, 
            IValsanoWebsite valsanoWebsite,
            IStorage storage, 
            IValsanoLocationManager valsanoLocationManager, 
            ISupporterManager patreonManager,
            IValsanoApi valsanoApi, 
            ICacheManager cacheManager, 
            IValsanoSessionManager valsanoSessionManager)
        {
            this.valsanoUserManager = valsanoUserManager;
            this.valsanoWebsite = valsanoWebsite;
            this.storage = storage;
            this.valsanoLocationManager = valsanoLocationManager;
            this.patreonManager = patreonManager;
            this.valsanoApi = valsanoApi;
            this.cacheManager = cacheManager;
            this.valsanoSessionManager = valsanoSessionManager;
        }

        /// <summary>
        /// Returns an empty FriendsFeed whenever LoadJson throws, for any reason.
        /// </summary>
        public FriendsFeed GetSavedFriendsFeed()
        {
            try
            {
                return this.storage.LoadJson<FriendsFeed>(Filename.FriendsFeed);
            }
            catch
            {
                return new FriendsFeed();
            }
        }

        /// <summary>
        /// On cancellation or a caught exception, Success stays true and Data is an empty list.
        /// Success is false only when one friend's fetch fails; that response carries the error and
        /// no Data.
        /// </summary>
        public async Task<ValsanoApiResponse<IList<Event>>> GetFriendsFeed(CancellationToken cancellationToken)
        {
            var feedResponse = new ValsanoApiResponse<IList<Event>> { Success = true };

            try
            {
                var feed = this.GetSavedFriendsFeed();
                var friends = this.valsanoUserManager.Users.Where(x => x.IsActive || x.IsIncludedInFeed);

                // Drops saved entries whose barcode is no longer a friend, so removed friends
                // leave the feed.
                feed.Items = feed.Items.Where(x => friends.Any(y => y.Barcode == x.Key)).ToDictionary(x => x.Key, y => y.Value);

                // The shared LastUpdatedDate moves forward only if every friend was fetched in
                // this pass; if any friend was skipped as fresh, the old date is kept.
                var updateLastUpdated = true;

                foreach (var friend in friends)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        feedResponse.Data = new List<Event>();
                        return feedResponse;
                    }

                    // A friend already in the feed is skipped while the feed as a whole is under
                    // five minutes old; a friend with no entry is always fetched. Example: last
                    // updated 10:00 UTC, now 10:03 gives a skip, 10:06 gives a fetch.
                    if (feed.Items.ContainsKey(friend.Barcode))
                    {
                        if (DateTime.UtcNow < feed.LastUpdatedDate.AddMinutes(5))
                        {
                            updateLastUpdated = false;
                            continue;
                        }
                    }

                    var response = await this.GetValsanoner(friend.Barcode);
                    var isSupporter = this.patreonManager.IsPatreon(friend.Barcode);

                    if (response.Success)
                    {
                        this.valsanoUserManager.UpdateUserNameIfChanged(friend.Name, response.Data.Name, friend.Barcode);

                        // Takes up to eight from each of the four lists, converts them to Event
                        // items and keeps the eight latest by date. GetValsanoner stores
                        // AllValsanos and VolunteerSummariesDetailed newest first, so their first
                        // eight are their latest.
                        var items = response.Data.AllValsanos.Take(8)
                            .Select(x => this.UpdateEventShortName(x))
                            .Select(x => Event.FromValsano(x, friend.Name, friend.Barcode, isSupporter))
                            .Concat(response.Data.VolunteerSummariesDetailed.Take(8).Select(x => Event.FromVolunteer(x, friend.Name, friend.Barcode, isSupporter)))
                            .Concat(response.Data.FreedomRunSummaries.Take(8).Select(x => Event.FromFreedom(x, friend.Name, friend.Barcode, isSupporter)))
                            .Concat(response.Data.NotValsanoSummaries.Take(8).Select(x => Event.FromNotValsano(x, friend.Name, friend.Barcode, isSupporter)))
                            .OrderByDescending(x => x.Date)
                            .Take(8)
                            .ToList();

                        feed.Items[friend.Barcode] = items;
                    }
                    else
                    {
                        // One failed friend ends the whole pass; items fetched earlier in it are
                        // not saved.
                        feedResponse.Error = response.Error;
                        feedResponse.Success = false;
                        return feedResponse;
                    }
                }

                if (updateLastUpdated)
                {
                    feed.LastUpdatedDate = DateTime.UtcNow;
                }
            
                this.storage.SaveJson(feed, Filename.FriendsFeed);
                    
                // Flattens every friend's items into one list, newest first, with equal dates
                // ordered by location.
                feedResponse.Data = feed.Items.SelectMany(x => x.Value)
                .OrderByDescending(x => x.Date)
                .ThenBy(x => x.Location)
                .ToList();

                return feedResponse;
            }
            catch
            {
                feedResponse.Data = new List<Event>();
                return feedResponse;
            }
        }

        /// <summary>
        /// Answers from the cache when no refresh is due. When a fetch fails, Success is false and
        /// CacheAvailable says whether Data holds older cached data.
        /// </summary>
        public async Task<ValsanoApiResponse<ValsanonerDetailed>> GetValsanoner(string barcode)
        {
            var cacheExists = true;
            var fullRefresh = false;
            var valsanoner = this.cacheManager.GetItem<CachedValsanoner>(barcode);

            if (valsanoner == null)
            {
                cacheExists = false;
                valsanoner = new CachedValsanoner();
            }
            
            valsanoner.Valsanoner.Id = barcode;

            Task<ValsanoApiResponse<GetActivitiesResponse>> getMainActivitiesTask = null;

            var tasks = new List<Task>();

            if (this.ShouldFetchActivities(valsanoner))
            {
                // The lists are kept newest first, so the first entry is the latest activity of
                // that kind.
                var lastVolunteer = valsanoner.Valsanoner.VolunteerSummariesDetailed.FirstOrDefault();
                var volunteerUpdateDate = lastVolunteer != null ? lastVolunteer.Date : DateTime.MinValue;

                var lastValsano = valsanoner.Valsanoner.AllValsanos.FirstOrDefault();
                var valsanoUpdateDate = lastValsano != null ? lastValsano.Date : DateTime.MinValue;

                fullRefresh = this.ShouldFetchAllActivities(valsanoner);
                // An incremental fetch starts one day before the later of the latest volunteer
                // date and the latest run date, so that boundary day is fetched again and merged
                // by date. Example: last volunteer on the 10th and last run on the 12th give a
                // start of the 11th. With no records the date stays DateTime.MinValue, which is
                // also what a full refresh uses.
                var updateDate = fullRefresh ? DateTime.MinValue : volunteerUpdateDate > valsanoUpdateDate ? volunteerUpdateDate == DateTime.MinValue ? volunteerUpdateDate : volunteerUpdateDate.AddDays(-1) : valsanoUpdateDate == DateTime.MinValue ? valsanoUpdateDate : valsanoUpdateDate.AddDays(-1);

                getMainActivitiesTask = this.valsanoApi.GetActivities(barcode, updateDate);
                tasks.Add(getMainActivitiesTask);
            }

            await Task.WhenAll(tasks);

            try
            {
                // A new wrapper is built, but Valsanoner is the same object as the cached one, so
                // the merges below change it in place.
                var cachedValsanoner = new CachedValsanoner { Valsanoner = valsanoner.Valsanoner, LastActivitiesUpdateDate = valsanoner.LastActivitiesUpdateDate, LastFullActivitiesUpdateDate = valsanoner.LastFullActivitiesUpdateDate };

                if (getMainActivitiesTask != null && getMainActivitiesTask.Result.Success)
                {
                    if (fullRefresh)
                    {
                        // A full refresh replaces all three lists outright.
                        cachedValsanoner.Valsanoner.VolunteerSummariesDetailed = getMainActivitiesTask.Result.Data.Volunteers.OrderByDescending(x => x.Date).ToList();
                        cachedValsanoner.Valsanoner.VolunteerSummaries = getMainActivitiesTask.Result.Data.VolunteerRoles.Select(this.MapVolunteerRole).OrderByDescending(x => x.Times).ToList();
                        cachedValsanoner.Valsanoner.AllValsanos = getMainActivitiesTask.Result.Data.Runs.Select(this.MapRunResult).OrderByDescending(x => x.Date).ToList();
                        cachedValsanoner.LastFullActivitiesUpdateDate = DateTime.UtcNow;
                    }
                    else
                    {
                        // Incremental merge: a cached entry with the same date as a fetched one is
                        // removed, the fetched entries are added and the list is resorted.
                        // Example: cached 12th and 5th, fetched 12th and 19th give 19th, 12th
                        // (fetched copy), 5th.
                        if (getMainActivitiesTask.Result.Data.Volunteers.Any())
                        {
                            var mergedVolunteers = cachedValsanoner.Valsanoner.VolunteerSummariesDetailed.ToList();

                            foreach (var item in getMainActivitiesTask.Result.Data.Volunteers)
                            {
                                var index = mergedVolunteers.FindIndex(x => x.Date == item.Date);
                                if (index >= 0)
                                {
                                    mergedVolunteers.RemoveAt(index);
                                }
                            }

                            mergedVolunteers.AddRange(getMainActivitiesTask.Result.Data.Volunteers);

                            cachedValsanoner.Valsanoner.VolunteerSummariesDetailed = mergedVolunteers.OrderByDescending(x => x.Date).ToList();
                        }

                        // Role counts are replaced, not merged, even on an incremental fetch.
                        cachedValsanoner.Valsanoner.VolunteerSummaries = getMainActivitiesTask.Result.Data.VolunteerRoles.Select(this.MapVolunteerRole).OrderByDescending(x => x.Times).ToList();

                        if (getMainActivitiesTask.Result.Data.Runs.Any())
                        {
                            var mergedRuns = cachedValsanoner.Valsanoner.AllValsanos.ToList();

                            foreach (var item in getMainActivitiesTask.Result.Data.Runs)
                            {
                                var index = mergedRuns.FindIndex(x => x.Date == item.Date);
                                if (index >= 0)
                                {
                                    mergedRuns.RemoveAt(index);
                                }
                            }

                            mergedRuns.AddRange(getMainActivitiesTask.Result.Data.Runs.Select(this.MapRunResult));
                    
                            cachedValsanoner.Valsanoner.AllValsanos = mergedRuns.OrderByDescending(x => x.Date).ToList();
                        }
                    }

                    
                    cachedValsanoner.Valsanoner.Name = getMainActivitiesTask.Result.Data.Name;
                    cachedValsanoner.Valsanoner.HomeEventId = getMainActivitiesTask.Result.Data.HomeEventId;
                    cachedValsanoner.Valsanoner.VolunteerCredits = getMainActivitiesTask.Result.Data.VolunteerCredits;
                    cachedValsanoner.Valsanoner.ActivitiesChanged();

                    cachedValsanoner.LastActivitiesUpdateDate = DateTime.UtcNow;
                }

                var success = getMainActivitiesTask == null || getMainActivitiesTask.Result.Success;

                // A failed first fetch is not cached, so no empty record is stored. An existing
                // record is saved again after a failed fetch with its update dates unchanged, so
                // the next call retries.
                if (cacheExists || success)
                {
                    cacheExists = true;
                    this.cacheManager.SaveItem(barcode, cachedValsanoner);
                    if (this.valsanoUserManager.ActiveUser?.Barcode == barcode)
                    {
                        this.valsanoSessionManager.NewSession(cachedValsanoner.Valsanoner);
                    }
                }

                return new ValsanoApiResponse<ValsanonerDetailed>
                {
                    Success = success,
                    Data = cachedValsanoner.Valsanoner,
                    Error = !success ? getMainActivitiesTask.Result.Error : string.Empty,
                    CacheAvailable = cacheExists,
                };
            }
            catch
            {
                // Any exception after the fetch yields a new empty response.
                return new ValsanoApiResponse<ValsanonerDetailed>();
            }
        }
        
        /// <summary>
        /// A never-fetched record is always stale. On Saturday, Sunday or any country's
        /// special-event day, while today's volunteer or run entry is missing, it refreshes every
        /// 10 minutes from 09:00 to 14:59 local time and every 60 minutes otherwise. In all other
        /// cases a record goes stale after one day. Days and hours use local time; intervals
        /// compare against the stored UTC timestamp.
        /// </summary>
        private bool ShouldFetchActivities(CachedValsanoner valsanoner)
        {
            if (valsanoner.LastActivitiesUpdateDate == DateTime.MinValue)
            {
                return true;
            }

            var isMainEventDayOrTomorrow = DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday || this.valsanoLocationManager.Countries.Any(x => x.SpecialEvents.Any(y => y.Date.Date == DateTime.Now.Date));

            if (isMainEventDayOrTomorrow)
            {
                var firstDetailedVolunteer = valsanoner.Valsanoner.VolunteerSummariesDetailed.FirstOrDefault();
                var firstValsanoResult = valsanoner.Valsanoner.AllValsanos.FirstOrDefault();

                // True when either latest entry is missing or not dated today, so both must be
                // present for the frequent checks to stop.
                var hasntAlreadyUpdatedForToday = firstDetailedVolunteer == null || firstDetailedVolunteer.Date.Date != DateTime.Now.Date || firstValsanoResult == null || firstValsanoResult.Date.Date != DateTime.Now.Date;

                if (hasntAlreadyUpdatedForToday)
                {
                    // Hour <= 14 covers up to 14:59; the two flags are exact opposites.
                    var isMainEventTime = DateTime.Now.Hour >= 9 && DateTime.Now.Hour <= 14;
                    var isNotMainEventTime = DateTime.Now.Hour < 9 || DateTime.Now.Hour > 14;

                    if (isNotMainEventTime && valsanoner.LastActivitiesUpdateDate.AddMinutes(60) < DateTime.UtcNow)
                    {
                        return true;
                    }

                    if (isMainEventTime && valsanoner.LastActivitiesUpdateDate.AddMinutes(10) < DateTime.UtcNow)
                    {
                        return true;
                    }
                }
            }

            // Example: last fetched Monday 08:00 UTC becomes stale after Tuesday 08:00 UTC.
            var olderThanDayOld = valsanoner.LastActivitiesUpdateDate.AddDays(1) < DateTime.UtcNow;
            return olderThanDayOld;
        }

        /// <summary>
        /// A full refresh is due weekly; one never done has DateTime.MinValue and is always due.
        /// </summary>
        private bool ShouldFetchAllActivities(CachedValsanoner valsanoner)
        {
            return valsanoner.LastFullActivitiesUpdateDate.AddDays(7) < DateTime.UtcNow;
        }

        /// <summary>
        /// Event ids with no known location get "Unknown" and "unknown" as names. Age grade is
        /// rounded to two places, and any series other than Adult maps to JuniorValsano.
        /// </summary>
        private ValsanonerRecentSummary MapRunResult(ResultSummary result)
        {
            var location = this.valsanoLocationManager.GetLocation(result.EventId);

            return new ValsanonerRecentSummary
            {
                EventId = result.EventId, 
                ShortName = location?.ShortName ?? "Unknown", 
                Name = location?.Name ?? "unknown", 
                RunNumber = result.RunNumber, 
                IsAssisted = result.IsAssisted, 
                Date = result.Date, 
                OverallPosition = result.Position, 
                GenderPosition = result.GenderPosition, 
                Time = result.Time, 
                AgeGrade = (float)Math.Round(result.AgeGrade, 2), 
                AgeCategory = result.AgeCategory, 
                EventType = result.Series == Series.Adult ? EventType.Valsano : EventType.JuniorValsano,
                IsFirstTimer = result.IsFirstTimer, 
                TotalAthletes = result.TotalAthletes, 
                TotalVolunteers = result.TotalVolunteers
            };
        }

        private ValsanonerVolunteerSummary MapVolunteerRole(VolunteerRole volunteerRole)
        {
            return new ValsanonerVolunteerSummary
            {
                Role = volunteerRole.Name, 
                Times = volunteerRole.Count
            };
        }

        /// <summary>
        /// Looks the location up by full name and, when one matches, overwrites the short name on
        /// the passed object, which is then returned; otherwise the old short name stays.
        /// </summary>
        private ValsanonerRecentSummary UpdateEventShortName(ValsanonerRecentSummary summary)
        {
            var newLocation = this.valsanoLocationManager.GetLocation(summary.Name);

            summary.ShortName = newLocation?.ShortName ?? summary.ShortName;

            return summary;
        }
    }
}
