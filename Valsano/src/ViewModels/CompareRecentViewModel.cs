/*
 * Builds a side-by-side list of the recent events two people share, from profile update messages,
 * and opens map views of their combined history. While the tab is open, HandleAsync receives
 * CompareUpdateMessage instances, keeps the latest complete one in _message and turns both
 * profiles into EventComparison rows for events with the same date and location. IsLoading drives
 * the derived NoData and ProfileDataAvailable flags. ShowMap filters the profiles held in _message
 * into a ValsanonerDetailed for navigation. RefreshCommand publishes a RefreshProfileMessage
 * unless a load has just been signalled.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Messages;
using Valsano.Models;
using System.Windows.Input;

namespace Valsano.ViewModels;

public class CompareRecentViewModel : TabViewModel, IHandle<CompareUpdateMessage>
{
    private string _yourName;
    private string _theirName;
    private string _eventsTogether;
    private IList<EventComparison> _comparisons;
    private EventComparisonItem _selectedComparision;
    private bool _isLoading;
    /// <summary>
    /// Set when a loading message switches IsLoading on. The next TriggerRefresh call is then used
    /// up without publishing, so a load that is already under way is not requested a second time.
    /// </summary>
    private bool _preventRefreshMessage = false;
    /// <summary>
    /// Last message in which both profiles had data. It is cleared when a new load starts, and
    /// ShowMap and ProfileDataAvailable read it.
    /// </summary>
    private CompareUpdateMessage _message;

    public string YourName
    {
        get { return _yourName; }
        set
        {
            _yourName = value;
            NotifyOfPropertyChange(() => YourName);
        }
    }

    public string TheirName
    {
        get { return _theirName; }
        set
        {
            _theirName = value;
            NotifyOfPropertyChange(() => TheirName);
        }
    }

    public string EventsTogether
    {
        get { return _eventsTogether; }
        set
        {
            _eventsTogether = value;
            NotifyOfPropertyChange(() => EventsTogether);
        }
    }

    public IList<EventComparison> Comparisons
    {
        get { return _comparisons; }
        set
        {
            _comparisons = value;
            NotifyOfPropertyChange(() => Comparisons);
        }
    }

    public EventComparisonItem SelectedComparison
    {
        get { return _selectedComparision; }
        set
        {
            _selectedComparision = value;
            NotifyOfPropertyChange(() => SelectedComparison);
        }
    }

    public bool IsLoading
    {
        get { return _isLoading; }
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
            // NoData and ProfileDataAvailable have no setters and are computed from IsLoading, so
            // they must be re-notified here for bindings to update.
            NotifyOfPropertyChange(() => NoData);
            NotifyOfPropertyChange(() => ProfileDataAvailable);
        }
    }
    /// <summary>
    /// Calls Any() on Comparisons, so Comparisons has to stay non-null. The constructor and both
    /// branches of HandleAsync assign it a list.
    /// </summary>
    public bool NoData { get => !IsLoading && !Comparisons.Any(); }

    public bool ProfileDataAvailable { get => !IsLoading && _message != null; }

    public ICommand RefreshCommand { get; set; }

    private readonly IEventAggregator _events;
    private readonly INavigator _navigationService;
    private readonly IDialogProvider _dialogProvider;

    public CompareRecentViewModel(IEventAggregator events, INavigator navigationService, IDialogProvider dialogProvider)
    {
        _events = events;
        _navigationService = navigationService;
        _dialogProvider = dialogProvider;
        DisplayName = "Compare recent tab";
        Icon = "history_light.png";
        Label = "Activities";

        // TriggerRefresh returns a Task that is already complete when the refresh is suppressed,
        // so the awaited lambda finishes at once in that case.
        RefreshCommand = new Command(async () => await TriggerRefresh());

        // Starts as an empty list so NoData can be evaluated before the first message arrives.
        Comparisons = [];
    }

    public override void Open()
    {
        // The handler runs on the thread that publishes the message. Subscribing only between Open
        // and Close means the tab ignores updates while it is closed.
        _events.SubscribeOnPublishedThread(this);
    }

    public override void Close()
    {
        _events.Unsubscribe(this);
    }

    public Task HandleAsync(CompareUpdateMessage message, CancellationToken cancellationToken)
    {
        // A loading message drops the stored profiles, so ProfileDataAvailable turns false and
        // ShowMap has no stale data. The refresh guard is armed only on the switch from not
        // loading to loading.
        if (message.IsLoading)
        {
            _message = null;
            if (!IsLoading)
            {
                _preventRefreshMessage = true;
                IsLoading = true;
            }
        }
        else
        {
            // If either profile lacks data, the list is emptied and _message keeps its current
            // value, which is null after a preceding loading message.
            if (message.YourProfile.DataAvailable && message.TheirProfile.DataAvailable)
            {
                var comparisons = new List<EventComparison>();

                _message = message;
                ValsanonerDetailed yourProfile = message.YourProfile.Data;
                ValsanonerDetailed theirProfile = message.TheirProfile.Data;

                YourName = yourProfile.Name;
                TheirName = theirProfile.Name;

                // Runs and volunteer entries are merged into one stream and grouped by date plus
                // location. Volunteer entries whose EventShortName is "UNSET" are left out. Each
                // group therefore holds everything one person did at one event on one day.
                var yourGroupedEvents = yourProfile.AllValsanos.Select(x => Event.FromValsano(x))
                    .Concat(yourProfile.VolunteerSummariesDetailed.Where(x => x.EventShortName != "UNSET").Select(x => Event.FromVolunteer(x)))
                                          .GroupBy(x => new { x.Date, x.Location })
                                          .OrderByDescending(x => x.Key.Date)
                                          .ToList();

                var theirGroupedEvents = theirProfile.AllValsanos.Select(x => Event.FromValsano(x))
                    .Concat(theirProfile.VolunteerSummariesDetailed.Where(x => x.EventShortName != "UNSET")
                                                                   .Select(x => Event.FromVolunteer(x)))
                                          .GroupBy(x => new { x.Date, x.Location })
                                          .OrderByDescending(x => x.Key.Date)
                                          .ToList();

                foreach (var teamEvents in yourGroupedEvents)
                {
                    // A row is produced only when the other person has a group with the same
                    // location and date. Events only one of them attended are skipped.
                    var compareValsano = theirGroupedEvents.FirstOrDefault(x => x.Key.Location == teamEvents.Key.Location && x.Key.Date == teamEvents.Key.Date);
                    if (compareValsano != null)
                    {
                        // A group may hold both a run and an EventType.Volunteer entry. The run takes
                        // priority for display, and the second argument records whether a volunteer
                        // entry was also present.
                        var yourValsano = teamEvents.FirstOrDefault(x => x.EventType == EventType.Valsano || x.EventType == EventType.JuniorValsano);
                        var yourEvent = teamEvents.FirstOrDefault(x => x.EventType == EventType.Volunteer);
                        var theirValsano = compareValsano.FirstOrDefault(x => x.EventType == EventType.Valsano || x.EventType == EventType.JuniorValsano);
                        var theirEvent = compareValsano.FirstOrDefault(x => x.EventType == EventType.Volunteer);

                        var runNo = 0;

                        // The event number is the smallest positive RunNumber across both groups.
                        // For example, entries numbered 0 and 150 give "150". If no entry is
                        // positive, runNo stays 0 and the row shows "Unknown".
                        var allvalsanos = teamEvents.Where(x => x.RunNumber > 0).Concat(compareValsano.Where(x => x.RunNumber > 0));
                        if (allvalsanos.Any())
                        {
                            runNo = allvalsanos.Min(x => x.RunNumber);
                        }

                        comparisons.Add(new EventComparison
                        {
                            EventDate = teamEvents.First().FormattedDate,
                            EventShortName = teamEvents.First().Location,
                            EventNumber = runNo > 0 ? runNo.ToString() : "Unknown",
                            Yours = EventComparisonItem.FromEvent(yourValsano ?? yourEvent, yourEvent != null),
                            Theirs = EventComparisonItem.FromEvent(theirValsano ?? theirEvent, theirEvent != null)
                        });
                    }
                }

                // For example, three matches give "3 events together" and one gives "1 event
                // together".
                EventsTogether = $"{comparisons.Count} event{(comparisons.Count > 1 ? "s" : string.Empty)} together";
                // Comparisons is assigned before IsLoading is set to false below. Its setter does
                // not notify NoData, so NoData is re-read only through the IsLoading notification.
                Comparisons = comparisons;
            }
            else
            {
                Comparisons = new List<EventComparison>();
            }
            // Runs for both the data and no-data branches. This ends the loading state and
            // refreshes the derived flags.
            IsLoading = false;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Clears the selection right after a row is chosen, so no row stays highlighted.
    /// </summary>
    public void ComparisonSelected()
    {
        SelectedComparison = null;
    }

    public async Task ShowMap()
    {
        var options = new string[]
        {
            "Events we've done together",
            "Events we've both done",
            "Events either of us has done",
            "Events only I have done",
            "Events only they have done"
        };

        // The chosen option text is compared with each entry in options. A result that matches
        // none of them, such as a dismissed dialog, leads to no navigation.
        var result = await _dialogProvider.ShowAlert("Maps", options);

        if (result == options[0])
        {
            // Matches on the same date and the same event name. A run counts as mutual if the
            // other person either ran or volunteered there that day. mutualVolunteers below
            // applies the same rule to your volunteer entries.
            var mutualValsanos = _message.YourProfile.Data.AllValsanos.Where(x => _message.TheirProfile.Data.AllValsanos.Any(y => y.Date == x.Date && y.Name == x.Name) ||
                                                                                  _message.TheirProfile.Data.VolunteerSummariesDetailed.Any(y => y.Date == x.Date && y.EventName == x.Name)).ToList();

            var mutualVolunteers = _message.YourProfile.Data.VolunteerSummariesDetailed.Where(x => _message.TheirProfile.Data.AllValsanos.Any(y => y.Date == x.Date && y.Name == x.EventName) ||
                                                                                                    _message.TheirProfile.Data.VolunteerSummariesDetailed.Any(y => y.Date == x.Date && y.EventName == x.EventName)).ToList();

            await _navigationService.NavigateToMap(new ValsanonerDetailed
            {
                AllValsanos = mutualValsanos,
                VolunteerSummariesDetailed = mutualVolunteers
            });
        }
        else if (result == options[1])
        {
            // Only one entry per event name is kept, so dates are ignored here. An event counts as
            // shared if both people ever attended it, in either role.
            var yourDistinctRuns = _message.YourProfile.Data.AllValsanos.DistinctBy(x => x.Name).ToList();
            var theirDistinctRuns = _message.TheirProfile.Data.AllValsanos.DistinctBy(x => x.Name).ToList();

            var yourdistinctVolunteers = _message.YourProfile.Data.VolunteerSummariesDetailed.DistinctBy(x => x.EventName).ToList();
            var theirDistinctVolunteers = _message.TheirProfile.Data.VolunteerSummariesDetailed.DistinctBy(x => x.EventName).ToList();

            var mutualValsanos = yourDistinctRuns.Where(x => theirDistinctRuns.Any(y => y.Name == x.Name) ||
                                                                                  theirDistinctVolunteers.Any(y => y.EventName == x.Name)).ToList();

            var mutualVolunteers = yourdistinctVolunteers.Where(x => theirDistinctRuns.Any(y => y.Name == x.EventName) ||
                                                                                                    theirDistinctVolunteers.Any(y => y.EventName == x.EventName)).ToList();

            await _navigationService.NavigateToMap(new ValsanonerDetailed
            {
                AllValsanos = mutualValsanos,
                VolunteerSummariesDetailed = mutualVolunteers
            });
        }
        else if (result == options[2])
        {
            // Plain concatenation, so an event both people attended appears once per person.
            await _navigationService.NavigateToMap(new ValsanonerDetailed
            {
                AllValsanos = _message.YourProfile.Data.AllValsanos.Concat(_message.TheirProfile.Data.AllValsanos).ToList(),
                VolunteerSummariesDetailed = _message.YourProfile.Data.VolunteerSummariesDetailed.Concat(_message.TheirProfile.Data.VolunteerSummariesDetailed).ToList()
            });
        }
        else if (result == options[3])
        {
            // Your runs are excluded by ShortName against their runs only, and your volunteer
            // entries against their volunteer entries only. An event you ran where they only
            // volunteered still appears.
            await _navigationService.NavigateToMap(new ValsanonerDetailed
            {
                AllValsanos = _message.YourProfile.Data.AllValsanos.Where(x => !_message.TheirProfile.Data.AllValsanos.Any(y => y.ShortName == x.ShortName)).ToList(),
                VolunteerSummariesDetailed = _message.YourProfile.Data.VolunteerSummariesDetailed.Where(x => !_message.TheirProfile.Data.VolunteerSummariesDetailed.Any(y => y.EventShortName == x.EventShortName)).ToList()
            });
        }
        else if (result == options[4])
        {
            // Mirror of the previous branch with the two profiles swapped.
            await _navigationService.NavigateToMap(new ValsanonerDetailed
            {
                AllValsanos = _message.TheirProfile.Data.AllValsanos.Where(x => !_message.YourProfile.Data.AllValsanos.Any(y => y.ShortName == x.ShortName)).ToList(),
                VolunteerSummariesDetailed = _message.TheirProfile.Data.VolunteerSummariesDetailed.Where(x => !_message.YourProfile.Data.VolunteerSummariesDetailed.Any(y => y.EventShortName == x.EventShortName)).ToList()
            });
        }
    }

    private Task TriggerRefresh()
    {
        // Only one call is suppressed per armed flag. The flag is reset, so the following call
        // publishes normally.
        if (!_preventRefreshMessage)
        {
            return _events.PublishOnUIThreadAsync(new RefreshProfileMessage());
        }
        else
        {
            _preventRefreshMessage = false;
        }

        return Task.CompletedTask;
    }
}
