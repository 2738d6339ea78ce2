/*
 * Builds a weekly event schedule for one location on a Caliburn.Micro screen and acts on the row
 * the user picks. Activation only marks loading when no cached list exists. RefreshCommand runs
 * LoadEventPlanner, which fetches volunteer rosters from the website, merges them with generated
 * weekly dates and country special events, and publishes rows with run numbers and status tags.
 * ItemSelected shows a dialog for the picked row and either adds its date to the event planner or
 * opens the volunteer roster. _useCache and Items together decide whether a load is skipped.
 */
using System.Windows.Input;
using Valsano.Common;
using Caliburn.Micro;
using Valsano.Core.Framework;
using Valsano.Website;
using Valsano.Models;
using System.ComponentModel;
using Valsano.Core.Managers;

namespace Valsano.ViewModels;

public class EventScheduleViewModel : Screen
{
    private List<EventScheduleItem> _items;
    public List<EventScheduleItem> Items
    {
        get
        {
            return _items;
        }
        set
        {
            _items = value;
            NotifyOfPropertyChange(() => Items);
        }
    }

    private EventScheduleItem _selectedItem;
    public EventScheduleItem SelectedItem
    {
        get
        {
            return _selectedItem;
        }
        set
        {
            _selectedItem = value;
            NotifyOfPropertyChange(() => SelectedItem);
        }
    }

    private bool _isLoading;
    public bool IsLoading
    {
        get
        {
            return _isLoading;
        }
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
            NotifyOfPropertyChange(() => NoData);
        }
    }
    
    private bool _noData;
    public bool NoData
    {
        get
        {
            return _noData;
        }
        set
        {
            _noData = value;
            NotifyOfPropertyChange(() => NoData);
        }
    }

    public ICommand RefreshCommand { get; set; }
    public ValsanoLocation Location { get; set; }

    /// <summary>
    /// Fixed once, at construction, to six months after that moment, so the date range does not
    /// move forward while this instance lives.
    /// </summary>
    private readonly DateTimeOffset _maxDate = DateTime.Now.AddMonths(6);
    private readonly IValsanoWebsite _valsanoWebsite;
    private readonly IToastProvider _toastProvider;
    private readonly INavigator _navigator;
    private readonly IDialogProvider _dialogProvider;
    private readonly IEventPlannerManager _eventPlannerManager;
    /// <summary>
    /// Set only by a successful load; ItemSelected passes it on when opening a volunteer roster.
    /// </summary>
    private string _eventEmail;
    /// <summary>
    /// Set to true on activation and cleared when a load is skipped, so caching suppresses at most
    /// one load per activation.
    /// </summary>
    private bool _useCache;

    public EventScheduleViewModel(IValsanoWebsite valsanoWebsite, IToastProvider toastProvider, INavigator navigator,
        IDialogProvider dialogProvider, IEventPlannerManager eventPlannerManager)
    {
        _valsanoWebsite = valsanoWebsite;
        _toastProvider = toastProvider;
        _navigator = navigator;
        _dialogProvider = dialogProvider;
        _eventPlannerManager = eventPlannerManager;
        DisplayName = "Event Schedule";
        RefreshCommand = new Command(async () => await LoadEventPlanner());
    }

    /// <summary>
    /// Activation does not fetch anything itself; it only shows the loading state when the next
    /// LoadEventPlanner call will really fetch.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _useCache = true;
        if (ShouldRefresh())
        {
            IsLoading = true;
        }

        return base.OnActivateAsync(cancellationToken);
    }

    public async Task LoadEventPlanner()
    {
        // Skipping clears the cache flag, so the call after this one fetches. For example,
        // reactivating with rows already present skips the first load, and a later user refresh
        // reloads.
        if (!ShouldRefresh())
        {
            IsLoading = false;
            _useCache = false;
            return;
        }

        // Old rows are cleared before the fetch so they are not shown while loading. From now on
        // Items is never null, so ShouldRefresh depends only on the flag.
        Items = new List<EventScheduleItem>();
        var result = await _valsanoWebsite.GetValsanoVolunteerPositions(Location.Name, Location.ValsanoCountry.Url);
        // Short-circuiting means result.Data is read only when the request succeeded; a blank
        // email or an empty roster list is also treated as no data.
        if (!result.Success || string.IsNullOrWhiteSpace(result.Data.EmailAddress) ||
            !result.Data.Rosters.Any())
        {
            NoData = true;
            _toastProvider.Show(result.Error, true);
        }
        else
        {
            NoData = false;
            _eventEmail = result.Data.EmailAddress;
            var items = new List<EventScheduleItem>();

            // With run numbers, rows come from generated dates matched to rosters by calendar
            // date. Without them, rows are the rosters as returned, with run number 0 and no tags
            // or special event details.
            if (Location.Stats.RunNumberAvailable)
            {
                var dates = GenerateDates();
                // The number advances only past non-cancelled dates. For example, if the next
                // number is 120 and the dates are A (cancelled), B and C, then A gets 0, B gets
                // 120 and C gets 121.
                var runNumber = EventNumberCalculator.CalculateNextEventNumber(Location);
                var showEventNumberWarning = false;
                foreach (var date in dates)
                {
                    var roster = result.Data.Rosters.FirstOrDefault(x => x.Date == date.Date.Date);
                    if (roster is null)
                    {
                        // A date with no roster gets an empty one for that date, so IsCancelled
                        // can still match it against the location's cancellations.
                        roster = new ValsanoVolunteerRoster();
                        roster.Date = date.Date.Date;
                    }

                    var cancelled = IsCancelled(roster);
                    var specialEventStatus = SpecialEventStatus.Off;
                    // A cancelled date counts as Off. Otherwise the status recorded for that date
                    // in the location stats is used, and On is the default when none is recorded.
                    if (date.HasSpecialEvents)
                    {
                        specialEventStatus = cancelled
                            ? specialEventStatus = SpecialEventStatus.Off
                            : Location.Stats.SpecialEvents.FirstOrDefault(x => x.Date == date.Date)?.Status ??
                              SpecialEventStatus.On;
                    }

                    var item = new EventScheduleItem
                    {
                        Date = date.Date.Date,
                        RunNumber = cancelled
                            ? 0
                            : runNumber,
                        IsCancelled = cancelled,
                        VolunteerRoster = roster,
                        SpecialEventName = date.SpecialEventName,
                        ShowEventNumberWarning = showEventNumberWarning
                    };
                    // Cancelled rows get a red "cancelled" tag, special dates still On get a grey
                    // "pending" tag, and all others get a green "scheduled" tag.
                    item.Tags.Add(new Tag
                    {
                        Label = item.IsCancelled
                            ? "cancelled"
                            : date.HasSpecialEvents && specialEventStatus == SpecialEventStatus.On
                                ? "pending"
                                : "scheduled",
                        BackgroundColour = item.IsCancelled
                            ? Colors.Red
                            : date.HasSpecialEvents && specialEventStatus == SpecialEventStatus.On
                                ? Colors.Gray
                                : Colors.Green,
                    });
                    if (date.HasSpecialEvents)
                    {
                        item.Tags.Add(new Tag
                        {
                            Label = "special",
                            BackgroundColour = Colors.Orange
                        });
                    }

                    items.Add(item);
                    if (!cancelled)
                    {
                        runNumber += 1;
                    }
                    // The flag is set only after the row is built, so the warning shows on every
                    // row after the first special date that is still On, but not on that date
                    // itself.
                    if (date.HasSpecialEvents && specialEventStatus == SpecialEventStatus.On)
                    {
                        showEventNumberWarning = true;
                    }
                }
            }
            else
            {
                foreach (var roster in result.Data.Rosters)
                {
                    items.Add(new EventScheduleItem
                    {
                        Date = roster.Date,
                        RunNumber = 0,
                        IsCancelled = IsCancelled(roster),
                        VolunteerRoster = roster
                    });
                }
            }
            
            Items = items;
        }

        IsLoading = false;
    }

    public async Task ItemSelected()
    {
        if (SelectedItem == null)
        {
            return;
        }

        // The selection is cleared before the dialog; a call that arrives with no selection
        // returns at once.
        var selected = SelectedItem;
        SelectedItem = null;

        var availableButtons = new List<string>();
        if (selected.VolunteerRosterAvailable)
        {
            availableButtons.Add("Volunteer Roster");
        }
        availableButtons.Add("Add To Planner");

        var result = await _dialogProvider.ShowAlert(DateParser.ToDateRelativeToWeekend(selected.Date), availableButtons);
        if (result == "Add To Planner")
        {
            EventPlannerItem eventItem;
            // The planner is looked up by calendar date. A date missing from its items is not
            // added and only causes a failure toast. A filled entry needs confirmation first, and
            // a false answer leaves the planner unchanged.
            if (_eventPlannerManager.Items.TryGetValue(selected.Date.Date, out eventItem))
            {
                if (eventItem.IsFilled)
                {
                    var doIt = await _dialogProvider.ShowAlert("Conflict", $"There is already a planned event for this date - {eventItem.EventShortName}. Would you like to replace it?", "No", "Yes");
                    if (!doIt)
                    {
                        return;
                    }
                }

                // The new entry reuses the existing entry's date for this location, with Planned
                // status and no tags. It is then stored and synced.
                var newItem = _eventPlannerManager.CreateItem(Location.Id, eventItem.EventDate, null, PlannerItemStatus.Planned, new List<PlannerTag>());
                if (newItem is not null)
                {
                    _eventPlannerManager.ChangeItem(newItem);
                    _eventPlannerManager.Sync();
                    _toastProvider.Show("Event added to planner", false);
                }
                else
                {
                    _toastProvider.Show("Failed to add event to planner", true);
                }
            }
            else
            {
                _toastProvider.Show("Failed to add event to planner", true);
            }
        }
        else if (result == "Volunteer Roster")
        {
            await _navigator.NavigateToVolunteer(_eventEmail, selected.VolunteerRoster, Location.ShortName);
        }
    }

    public Task ShowRunNumberWarning()
    {
        return _dialogProvider.ShowAlert("Event Number", $"This event number might change if an earlier special event does not take place", "OK");
    }
    
    /// <summary>
    /// A fetch happens unless the cache flag is set and rows already exist.
    /// </summary>
    private bool ShouldRefresh()
    {
        return !_useCache || Items == null;
    }

    private List<EventDate> GenerateDates()
    {
        // Keying by date prevents duplicate dates when special events are merged in.
        var list = new Dictionary<DateTimeOffset, EventDate>();
        var isJunior = Location.ValsanoType == EventType.JuniorValsano;
        // The first date is the next Sunday for the junior type and the next Saturday otherwise.
        // Each later date is seven days on.
        var deadline = isJunior
            ? DateParser.NextDayOfWeek(DateTime.Today.Date, DayOfWeek.Sunday)
            : DateParser.NextDayOfWeek(DateTime.Today.Date, DayOfWeek.Saturday);
        var country = Location.ValsanoCountry;
        while (deadline <= _maxDate)
        {
            list.Add(deadline, new EventDate { Date = deadline });
            deadline = deadline.AddDays(7);
        }

        if (isJunior)
        {
            // The junior type returns its weekly dates only, with no country special events.
            return list.Values.ToList();
        }

        // Special events after the six-month limit are dropped. One that falls on an existing date
        // marks that date only when it is not a Saturday, and any other one adds a new date.
        foreach (var specialEvent in country.SpecialEvents)
        {
            if (specialEvent.Date > _maxDate)
            {
                continue;
            }

            if (list.ContainsKey(specialEvent.Date))
            {
                if (specialEvent.Date.DayOfWeek != DayOfWeek.Saturday)
                {
                    list[specialEvent.Date].SpecialEvents.Add(country.Id);
                    list[specialEvent.Date].SpecialEventName = specialEvent.Name;
                }
            }
            else
            {
                list.Add(specialEvent.Date, new EventDate
                {
                    Date = specialEvent.Date, SpecialEvents = new List<int> { country.Id }, SpecialEventName = specialEvent.Name
                });
            }
        }

        // Added special dates break date order, so the values are sorted before they are returned.
        return list.Values.OrderBy(x => x.Date).ToList();
    }

    private bool IsCancelled(ValsanoVolunteerRoster roster)
    {
        // A date is cancelled when the location lists a cancellation for it, or when every roster
        // position holds the same non-blank volunteer name.
        if (Location.Cancellations.Any(x => x.Date == roster.Date))
        {
            return true;
        }

        // An empty roster has no positions, so only the location's cancellation list can mark it
        // cancelled.
        if (roster.Positions.Any() && !String.IsNullOrWhiteSpace(roster.Positions.First().VolunteerName) &&
            roster.Positions.All(x => x.VolunteerName == roster.Positions.First().VolunteerName))
        {
            return true;
        }

        return false;
    }
}
