/*
 * Keeps a planner with one entry for each upcoming Saturday, Sunday and extra special-event day,
 * up to nine months ahead. Load builds the sorted date list and reads saved entries from storage.
 * When the user is signed in, Load replaces those entries with the server's synced copy, then
 * rebuilds Items with one entry per date, turning each filled entry back into a full item through
 * CreateItem. ChangeItem stores one entry and saves the populated set locally, and Sync pushes
 * that set to the server. CreateItem's run-number count reads _allDates, so Load must run first or
 * no earlier events are counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valsano.Common;
using Valsano.Common.Extensions;

namespace Valsano.Core.Managers
{
    public class EventPlannerManager : IEventPlannerManager
    {
        private readonly Data.IStorage _storage;
        private readonly IValsanoLocationManager _locationManager;
        private readonly Api.IValsanoApi _valsanoApi;
        private readonly IValsanoUserManager _userManager;

        /// <summary>
        /// Keyed by the date part only, so any time of day on the same date maps to the same entry.
        /// </summary>
        public Dictionary<DateTime, EventPlannerItem> Items { get; private set; } = new Dictionary<DateTime, EventPlannerItem>();
        /// <summary>
        /// Kept sorted by date ascending, because GetPreviousEventsTotal stops at the first date
        /// not before the one it is counting to.
        /// </summary>
        private List<EventDate> _allDates = new List<EventDate>();
        /// <summary>
        /// Fixed when the manager is built, at local now plus nine months; later dates are never
        /// generated, even if the instance lives long.
        /// </summary>
        private readonly DateTimeOffset _maxDate = DateTime.Now.AddMonths(9);

        public EventPlannerManager(Data.IStorage storage, IValsanoLocationManager locationManager, Api.IValsanoApi valsanoApi, IValsanoUserManager userManager)
        {
            _storage = storage;
            _locationManager = locationManager;
            _valsanoApi = valsanoApi;
            _userManager = userManager;
        }

        public void ChangeItem(EventPlannerItem replacement)
        {
            // A stamp later than DateTime.MinValue keeps the entry in GetPopulatedItems even when
            // it is not filled, so a cleared day is still saved and synced.
            replacement.UpdatedDate = DateTime.UtcNow;
            // Overwrites the generated entry for that day instead of adding a second one.
            Items[replacement.Date.Date] = replacement;
            SaveItemsToStorage();
        }

        public async Task Load(bool force)
        {
            try
            {
                if (!force && Items is not null && Items.Any())
                {
                    return;
                }

                // Read before Items is replaced, so these saved entries feed the sync request and
                // the rebuild.
                var savedItems = LoadItemsFromStorage();

                Items = new Dictionary<DateTime, EventPlannerItem>();
                _allDates = GenerateDates();

                if (_userManager.UserIsSignedIn())
                {
                    // The local entries go up. Only on success does the server's list replace
                    // them; on failure the stored copy is used unchanged.
                    var syncedItems = await _valsanoApi.SyncEventPlanner(_userManager.AuthenticatedUser.Id, new Models.Requests.SyncEventPlannerRequest
                    {
                        Items = savedItems
                    });

                    if (syncedItems.Success)
                    {
                        savedItems = syncedItems.Data.Items;
                    }
                }

                // Entries sharing a date collapse to the first one in list order, so duplicates
                // from storage or the server cannot throw on the dictionary key.
                var itemsByDate = savedItems.GroupBy(x => x.Date.Date).ToDictionary(x => x.Key, y => y.First());
                foreach (var date in _allDates)
                {
                    // Only filled entries are rebuilt. CreateItem returns null for an unknown
                    // location, and that date then falls through to a blank entry.
                    if (itemsByDate.TryGetValue(date.Date.Date, out var plannedItem) && plannedItem.IsFilled)
                    {
                        var existing = CreateItem(plannedItem.EventNumber, date, plannedItem.Notes, plannedItem.Status, plannedItem.Tags);
                        if (existing is not null)
                        {
                            Items[existing.Date.Date] = existing;
                            continue;
                        }
                    }

                    // Every generated date gets an entry, so after a full Load Items has exactly
                    // one key per date in _allDates.
                    Items[date.Date.Date] = new EventPlannerItem
                    {
                        Date = date.Date,
                        EventDate = date,
                        SpecialEventName = date.SpecialEventName
                    };
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed. Items may then hold only the dates handled
                // before the failure.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        public async Task Sync()
        {
            if (_userManager.UserIsSignedIn())
            {
                // The response is ignored here; only Load applies server data.
                await _valsanoApi.SyncEventPlanner(_userManager.AuthenticatedUser.Id, new Models.Requests.SyncEventPlannerRequest
                {
                    Items = GetPopulatedItems()
                });
            }
        }

        public EventPlannerItem CreateItem(int eventId, EventDate date, string notes, PlannerItemStatus status, List<PlannerTag> tags)
        {
            // Not attending needs no location, so no run number, cancellation or tags are worked
            // out.
            if (status == PlannerItemStatus.NotAttending)
            {
                // not attending
                return new EventPlannerItem
                {
                    EventShortName = "Not Attending",
                    Date = date.Date,
                    EventDate = date,
                    Notes = notes,
                    Status = PlannerItemStatus.NotAttending,
                    SpecialEventName = date.SpecialEventName,
                    UpdatedDate = DateTime.UtcNow
                };
            }

            var location = _locationManager.GetLocation(eventId);
            if (location is not null)
            {
                // Counts this location's events on generated dates before this one, to add to its
                // next known event number.
                var (previousEvents, showEventNumberWarning) = GetPreviousEventsTotal(date.Date, _allDates, location);
                var isCancelled = location.Cancellations.Any(x => x.Date == date.Date.Date);

                var specialEventStatus = SpecialEventStatus.Unknown;
                if (date.HasSpecialEvents)
                {
                    if (isCancelled)
                    {
                        specialEventStatus = SpecialEventStatus.Off;
                    }
                    else
                    {
                        // Takes the status recorded in the location's stats for that day, or
                        // Unknown when none is listed.
                        specialEventStatus = isCancelled ? SpecialEventStatus.Off : (location.Stats.SpecialEvents.FirstOrDefault(x => x.Date.Date == date.Date.Date)?.Status ?? SpecialEventStatus.Unknown);
                    }
                }

                // For example, a next event number of 500 with 2 counted earlier events gives 502.
                // Cancelled days, or locations without run numbers, get 0.
                var runNumber = !isCancelled && location.Stats.RunNumberAvailable
                    ? Common.EventNumberCalculator.CalculateNextEventNumber(location) + previousEvents
                    : 0;

                EventPlannerItem item = new()
                {
                    EventNumber = location.Id,
                    EventShortName = location.ShortName,
                    Date = date.Date,
                    EventDate = date,
                    RunNumber = runNumber,
                    IsCancelled = isCancelled,
                    Notes = notes,
                    SpecialEventName = date.SpecialEventName,
                    ShowEventNumberWarning = showEventNumberWarning,
                    Status = PlannerItemStatus.Planned
                };
                // Only each tag's label is kept; every copied tag gets the same DodgerBlue
                // background.
                item.Tags = tags.Select(x => new PlannerTag
                {
                    Label = x.Label,
                    BackgroundColour = System.Drawing.Color.DodgerBlue.ToHex()
                }).ToList();
                item.UpdatedDate = DateTime.UtcNow;
                item.AddCoreTags(specialEventStatus);

                return item;
            }

            // Null signals an event id the location manager does not know.
            return null;
        }

        private List<EventDate> GenerateDates()
        {
            var allDates = new Dictionary<DateTimeOffset, EventDate>();

            var date = new DateTimeOffset(DateParser.NextDayOfWeek(DateTime.Today.Date, DayOfWeek.Saturday));

            // start from the sunday if it comes first
            var nextSunday = DateParser.NextDayOfWeek(DateTime.Today.Date, DayOfWeek.Sunday);
            // If Sunday comes before the next Saturday, the list starts there so that Sunday is
            // not skipped.
            if (nextSunday < date.Date)
            {
                date = nextSunday;
            }

            // Steps Saturday +1 to Sunday, then Sunday +6 to the next Saturday, producing weekend
            // pairs up to _maxDate.
            while (date <= _maxDate)
            {
                allDates.Add(date, new EventDate
                {
                    Date = date
                });

                // alternate saturday and sunday, getting next saturday to start loop again
                date = date.DayOfWeek == DayOfWeek.Sunday
                    ? date.AddDays(6)
                    : date.AddDays(1);
            }

            // Merges special events from active countries only, marking existing dates or adding
            // new ones.
            foreach (var country in _locationManager.Countries.Where(x => x.IsActive))
            {
                foreach (var specialEvent in country.SpecialEvents)
                {
                    var specialEventDate = specialEvent.Date.Date;
                    if (specialEventDate <= _maxDate && specialEventDate.DayOfWeek != DayOfWeek.Saturday)
                    {
                        // special events happening on a saturday are excluded
                        if (allDates.ContainsKey(specialEventDate))
                        {
                            // The first country to mark a date sets "Name - ShortName". When a
                            // date already has special events, the name becomes just the later
                            // event's name without a country.
                            allDates[specialEventDate].SpecialEventName = allDates[specialEventDate].HasSpecialEvents
                                ? specialEvent.Name
                                : $"{specialEvent.Name} - {country.ShortName}";

                            allDates[specialEventDate].SpecialEvents.Add(country.Id);
                        }
                        else
                        {
                            // Special events on days not in the weekend list, such as a weekday,
                            // get their own date entry.
                            allDates.Add(specialEventDate, new EventDate
                            {
                                Date = specialEventDate,
                                SpecialEvents = new List<int> { country.Id },
                                SpecialEventName = $"{specialEvent.Name} - {country.ShortName}"
                            });
                        }
                    }
                }
            }

            // Dictionary order is not defined, so the values are sorted before use.
            return allDates.Values.OrderBy(x => x.Date).ToList();
        }

        /// <summary>
        /// Returns how many of the location's events fall on the given dates before currentDate,
        /// and whether an unknown special-event status makes that count unreliable.
        /// </summary>
        private (int numEvents, bool showEventNumberWarning) GetPreviousEventsTotal(DateTimeOffset currentDate, IEnumerable<EventDate> dates, ValsanoLocation location)
        {
            var numEvents = 0;
            var showEventNumberWarning = false;

            // junior events don't have special event numbers
            if (location.ValsanoType == EventType.JuniorValsano)
            {
                // Junior locations count only Sundays that are not cancelled. For example, two
                // earlier Sundays with one cancelled gives 1; the warning stays false.
                foreach (var date in dates)
                {
                    if (date.Date >= currentDate)
                    {
                        break;
                    }

                    var isCancelled = location.Cancellations.Any(x => x.Date == date.Date.Date);

                    if (!isCancelled)
                    {
                        if (date.Date.DayOfWeek == DayOfWeek.Sunday)
                        {
                            numEvents++;
                        }
                    }
                }

                return (numEvents, showEventNumberWarning);
            }

            foreach (var date in dates)
            {
                // break out when we reach the current date
                if (date.Date >= currentDate)
                {
                    break;
                }

                var isCancelled = location.Cancellations.Any(x => x.Date == date.Date.Date);
                // Only special events of this location's own country count toward its numbering.
                var hasSpecialEvent = date.SpecialEvents.Any(x => x == location.ValsanoCountry.Id);

                var specialEventStatus = SpecialEventStatus.Unknown;
                if (hasSpecialEvent)
                {
                    if (isCancelled)
                    {
                        specialEventStatus = SpecialEventStatus.Off;
                    }
                    else
                    {
                        // A date with no stats entry stays Unknown, which sets the warning below.
                        specialEventStatus = isCancelled ? SpecialEventStatus.Off : (location.Stats.SpecialEvents.FirstOrDefault(x => x.Date == date.Date)?.Status ?? SpecialEventStatus.Unknown);
                    }
                }

                // either regular saturday event, or special event on another day
                if (date.Date.DayOfWeek != DayOfWeek.Saturday && !hasSpecialEvent)
                {
                    // Skips Sundays and other days that have no special event for this country.
                    continue;
                }

                // if it cancelled don't add it to the total
                if (!isCancelled)
                {
                    // Cancelled days are skipped in the count but can still raise the warning
                    // below.
                    numEvents++;
                }

                // if a special event's status is unknown, show a warning as we cant accurately calculate the run number
                if (hasSpecialEvent && specialEventStatus == SpecialEventStatus.Unknown)
                {
                    showEventNumberWarning = true;
                }
            }

            return (numEvents, showEventNumberWarning);
        }

        /// <summary>
        /// An entry is populated when filled or when its UpdatedDate is later than
        /// DateTime.MinValue, as ChangeItem and CreateItem set it.
        /// </summary>
        private List<EventPlannerItem> GetPopulatedItems() => Items.Values.Where(x => x.IsFilled || x.UpdatedDate > DateTime.MinValue).ToList();

        private void SaveItemsToStorage()
        {
            try
            {
                // Save failures are ignored; the in-memory change stays, and Sync can still send
                // it.
                _storage.SaveJson(GetPopulatedItems(), Data.Filename.EventPlanner);
            }
            catch
            {
            }
        }

        private List<EventPlannerItem> LoadItemsFromStorage()
        {
            try
            {
                // A missing or null file gives an empty list, as does any load error caught below.
                return _storage.LoadJson<List<EventPlannerItem>>(Data.Filename.EventPlanner) ?? new List<EventPlannerItem>();
            }
            catch
            {
            }

            return new List<EventPlannerItem>();
        }
    }
}
