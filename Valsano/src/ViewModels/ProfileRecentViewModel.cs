/*
 * Shows a profile tab listing a runner's activities, built from profile data that arrives in
 * ProfileUpdateMessage events. HandleAsync stores the profile in _valsanoner and calls
 * GetActivitiesForEventType, which merges or filters the profile's collections according to
 * _selectedEventType. Toolbar commands let the user pick a filter from _eventTypeMap and then
 * reorder the current list by a field suited to that filter. Tapping an activity opens an action
 * dialog that leads to results, analysis or course pages. Two flags stop activation and
 * pull-to-refresh from reloading or requesting a refresh when this class itself caused the event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Controls;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Messages;

namespace Valsano.ViewModels
{
    public class ProfileRecentViewModel : TabViewModel, IHandle<ProfileUpdateMessage>
    {
        private IList<Event> _activities;
        private Event _selectedActivity;
        private int _totalActivities;
        /// <summary>
        /// Starts at All, under which SortBy offers no options until the user picks a narrower
        /// filter.
        /// </summary>
        private EventType _selectedEventType = EventType.All;
        private bool _isLoading;

        /// <summary>
        /// The keys are both the labels shown by FilterBy and the lookup for the label the user
        /// picks; a label not found here leaves the filter unchanged.
        /// </summary>
        private readonly Dictionary<string, EventType> _eventTypeMap = new()
        {
            { "All", EventType.All },
            { "Valsanos", EventType.Valsano },
            { "Junior Valsanos", EventType.JuniorValsano },
            { "Volunteers", EventType.Volunteer },
            { "(Not)Valsanos", EventType.NotValsano },
            { "Freedom Runs", EventType.Freedom },
            { "Achievements", EventType.Challenge }
        };

        private readonly IEventAggregator _events;
        private readonly IDialogProvider _dialogProvider;
        private readonly INavigator _navigationService;
        private readonly IValsanoChallengeManager _valsanoChallengeManager;
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private string _barcode;
        private ValsanonerDetailed _valsanoner;
        /// <summary>
        /// Set by HandleAsync when it switches loading on itself, so that the next TriggerRefresh
        /// call publishes nothing; TriggerRefresh clears it again.
        /// </summary>
        private bool _preventRefreshMessage = false;
        /// <summary>
        /// Set before the selection dialog so that the OnActivateAsync after returning from a
        /// navigated page keeps the current list and its sort order; every activation resets it.
        /// </summary>
        private bool _supressReload = false;

        public IList<Event> Activities
        {
            get => _activities;
            set
            {
                _activities = value;
                NotifyOfPropertyChange(() => Activities);
                // NoData is derived from Activities, so it is announced here; the IsLoading setter
                // does not announce it.
                NotifyOfPropertyChange(() => NoData);
            }
        }

        public Event SelectedActivity
        {
            get => _selectedActivity;
            set
            {
                _selectedActivity = value;
                NotifyOfPropertyChange(() => SelectedActivity);
            }
        }

        public int TotalActivities
        {
            get => _totalActivities;
            set
            {
                _totalActivities = value;
                NotifyOfPropertyChange(() => TotalActivities);
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
            }
        }

        /// <summary>
        /// Activities must be non-null for Any; the constructor and every assignment in this class
        /// supply a list, so an empty tab with no profile yet reports true.
        /// </summary>
        public bool NoData => !IsLoading && (_valsanoner == null || !Activities.Any());

        public ProfileRecentViewModel(
            IEventAggregator events,
            IDialogProvider dialogProvider,
            INavigator navigationService,
            IValsanoChallengeManager valsanoChallengeManager,
            IValsanoLocationManager valsanoLocationManager)
        {
            _events = events;
            _dialogProvider = dialogProvider;
            _navigationService = navigationService;
            _valsanoChallengeManager = valsanoChallengeManager;
            _valsanoLocationManager = valsanoLocationManager;

            DisplayName = "Activity tab";
            Icon = "history_light.png";
            Label = "Activities";

            ToolbarItems = new List<ToolbarItem>
            {
                new ToolbarItemEx
                {
                    ThemeAwareSource = "sort",
                    Command = new Command(async () => await SortBy())
                },
                new ToolbarItemEx
                {
                    ThemeAwareSource = "filter_list",
                    Command = new Command(async () => await FilterBy())
                }
            };

            RefreshCommand = new Command(async () => await TriggerRefresh());

            // An empty list from the start lets NoData evaluate before any profile message
            // arrives.
            Activities = new List<Event>();
        }

        public ICommand RefreshCommand { get; set; }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // A normal activation rebuilds the list from the held profile and current filter,
            // which drops any sort the user applied.
            if (!_supressReload)
            {
                GetActivitiesForEventType();
            }
            _supressReload = false;
            return base.OnActivateAsync(cancellationToken);
        }

        public override void Open()
        {
            // Profile messages reach HandleAsync only between Open and Close.
            _events.SubscribeOnPublishedThread(this);
        }

        public override void Close()
        {
            _events.Unsubscribe(this);
        }

        public Task HandleAsync(ProfileUpdateMessage message, CancellationToken cancellationToken)
        {
            // The barcode is kept even when no profile comes with it; SelectionChanged passes it
            // on for result analysis.
            _barcode = message.Barcode;

            // A null profile is treated as a load in progress.
            if (message.Profile == null)
            {
                // Only when this handler turns loading on does it flag the refresh to be skipped;
                // if loading was already on, the flag is left as it was.
                if (!IsLoading)
                {
                    _preventRefreshMessage = true;
                    IsLoading = true;
                }
            }
            else
            {
                IsLoading = false;

                // A profile whose data is unavailable clears both the list and _valsanoner, so
                // NoData reports true until data arrives.
                if (message.Profile.DataAvailable)
                {
                    _valsanoner = message.Profile.Data;
                    GetActivitiesForEventType();
                }
                else
                {
                    Activities = new List<Event>();
                    _valsanoner = null;
                }
            }

            return Task.CompletedTask;
        }

        public async Task FilterBy()
        {
            var result = await _dialogProvider.ShowAlert("Filter", _eventTypeMap.Keys);
            // A dismissed dialog (null) or an unknown label changes nothing; a valid choice
            // rebuilds the list, discarding any sort.
            if (result != null && _eventTypeMap.TryGetValue(result, out var eventType))
            {
                _selectedEventType = eventType;
                GetActivitiesForEventType();
            }
        }

        public async Task SortBy()
        {
            if (_selectedEventType == EventType.All)
            {
                await _dialogProvider.ShowAlert("Sort", "Please first choose a filter to see sort options", "Ok");
                return;
            }

            // Date is always offered and other options depend on the filter; JuniorValsano, for
            // example, gets only Date.
            var options = new List<string> { "Date" };
            if (_selectedEventType == EventType.Valsano)
            {
                options.Add("Time");
                options.Add("Location");
                options.Add("Position");
                options.Add("Event Number");
                options.Add("Age Grade");
            }
            else if (_selectedEventType == EventType.NotValsano)
            {
                options.Add("Time");
                options.Add("Runs");
                options.Add("Week");
            }
            else if (_selectedEventType == EventType.Freedom)
            {
                options.Add("Time");
                options.Add("Location");
            }
            else if (_selectedEventType == EventType.Volunteer)
            {
                options.Add("Location");
                options.Add("Role");
                options.Add("Event Number");
            }
            else if (_selectedEventType == EventType.Challenge)
            {
                options.Add("Name");
            }

            // The choice is matched by its label text; null or an unmatched label leaves the order
            // as it was.
            var result = await _dialogProvider.ShowAlert("Sort", options);

            if (result == "Date")
            {
                // Date, Age Grade and Runs sort descending (newest or highest first); every other
                // option sorts ascending. Each assignment replaces the list, which raises the
                // change notifications.
                Activities = Activities.OrderByDescending(x => x.Date).ToList();
            }
            else if (result == "Time")
            {
                Activities = Activities.OrderBy(x => x.Time).ToList();
            }
            else if (result == "Location")
            {
                Activities = Activities.OrderBy(x => x.Location).ToList();
            }
            else if (result == "Position")
            {
                Activities = Activities.OrderBy(x => x.Position).ToList();
            }
            else if (result == "Event Number")
            {
                Activities = Activities.OrderBy(x => x.RunNumber).ToList();
            }
            else if (result == "Age Grade")
            {
                Activities = Activities.OrderByDescending(x => x.NumericAgeGrade).ToList();
            }
            else if (result == "Runs")
            {
                Activities = Activities.OrderByDescending(x => x.RunCount).ToList();
            }
            else if (result == "Week")
            {
                Activities = Activities.OrderBy(x => x.Week).ToList();
            }
            else if (result == "Role")
            {
                Activities = Activities.OrderBy(x => x.Role).ToList();
            }
            else if (result == "Name")
            {
                Activities = Activities.OrderBy(x => x.Name).ToList();
            }
        }

        public async Task SelectionChanged()
        {
            if (SelectedActivity == null)
            {
                return;
            }

            // Clearing the selection before the dialog lets the same item be tapped again; the
            // null guard above returns early on any call made while the selection is empty.
            var selected = SelectedActivity;
            SelectedActivity = null;

            // Only these three kinds get the action dialog; tapping any other kind does nothing.
            if (selected.EventType == EventType.Valsano || selected.EventType == EventType.JuniorValsano || selected.EventType == EventType.Volunteer)
            {
                // Set before the dialog is awaited, so even if the user picks nothing, the next
                // activation skips the reload.
                _supressReload = true;
                var result = await _dialogProvider.ShowAlert(selected.FormattedDate, new[] { "Full Results", "Result Analysis", "Event Info" });
                if (result == "Full Results")
                {
                    await _navigationService.NavigateToResults(selected.Name, selected.RunNumber);
                }
                else if (result == "Result Analysis")
                {
                    if (selected.EventType == EventType.Volunteer)
                    {
                        // Volunteer analysis uses the profile's own name together with the item's
                        // location and role. Result analysis instead passes the event name and the
                        // stored barcode.
                        await _navigationService.NavigateToVolunteerSummary(_valsanoner.Name, selected.Location, selected.RunNumber, selected.FormattedDate, selected.Role, selected.Achievements);
                    }
                    else
                    {
                        await _navigationService.NavigateToResultSummary(selected.Name, selected.RunNumber, selected.FormattedDate, _barcode, selected.Achievements);
                    }
                }
                else if (result == "Event Info")
                {
                    // The course is looked up by the event name; if no location is found, no page
                    // is opened.
                    var locationDetails = _valsanoLocationManager.GetLocation(selected.Name);
                    if (locationDetails != null)
                    {
                        await _navigationService.NavigateToCourse(locationDetails);
                    }
                }
            }
        }

        public Task ShowVolunteerEventNumberWarning()
        {
            return _dialogProvider.ShowAlert("Alert", "We don't currently have an accurate way of retrieving volunteering event numbers from valsano's database. This may result in them being reported incorrectly", "Ok");
        }

        private void GetActivitiesForEventType()
        {
            // With no profile, every filter gives an empty list, including Achievements, whose
            // items come from the challenge manager rather than the profile.
            if (_valsanoner == null)
            {
                Activities = new List<Event>();
                return;
            }

            if (_selectedEventType == EventType.All)
            {
                // All merges five sources and orders them by Date, newest first; completed
                // challenges come from _valsanoChallengeManager, not from the profile.
                Activities = _valsanoner.AllValsanos.Select(x => Event.FromValsano(x))
                    .Concat(_valsanoner.NotValsanoSummaries.Select(x => Event.FromNotValsano(x)))
                    .Concat(_valsanoner.FreedomRunSummaries.Select(x => Event.FromFreedom(x)))
                    .Concat(_valsanoner.VolunteerSummariesDetailed.Select(x => Event.FromVolunteer(x)))
                    .Concat(_valsanoChallengeManager.CompletedChallengesWithDate.Select(Event.FromChallenge))
                    .OrderByDescending(x => x.Date)
                    .ToList();
                // TotalActivities is updated only in this branch, so it holds the size of the last
                // list built under the All filter.
                TotalActivities = Activities.Count;
            }
            else if (_selectedEventType == EventType.Valsano)
            {
                // AllValsanos holds both adult and junior entries, which these two branches
                // separate by EventType.
                Activities = _valsanoner.AllValsanos
                    .Where(x => x.EventType == EventType.Valsano)
                    .Select(x => Event.FromValsano(x))
                    .ToList();
            }
            else if (_selectedEventType == EventType.JuniorValsano)
            {
                Activities = _valsanoner.AllValsanos
                    .Where(x => x.EventType == EventType.JuniorValsano)
                    .Select(x => Event.FromValsano(x))
                    .ToList();
            }
            else if (_selectedEventType == EventType.NotValsano)
            {
                Activities = _valsanoner.NotValsanoSummaries
                    .Select(x => Event.FromNotValsano(x))
                    .ToList();
            }
            else if (_selectedEventType == EventType.Freedom)
            {
                Activities = _valsanoner.FreedomRunSummaries
                    .Select(x => Event.FromFreedom(x))
                    .ToList();
            }
            else if (_selectedEventType == EventType.Challenge)
            {
                Activities = _valsanoChallengeManager.CompletedChallengesWithDate.Select(Event.FromChallenge).ToList();
            }
            else
            {
                // This branch covers Volunteer and any EventType not matched above.
                Activities = _valsanoner.VolunteerSummariesDetailed
                    .Select(x => Event.FromVolunteer(x))
                    .ToList();
            }
        }

        private Task TriggerRefresh()
        {
            // Publishes RefreshProfileMessage on the UI thread unless HandleAsync raised the flag,
            // in which case this one call is skipped and the flag cleared.
            if (!_preventRefreshMessage)
            {
                return _events.PublishOnUIThreadAsync(new RefreshProfileMessage());
            }
            _preventRefreshMessage = false;
            return Task.CompletedTask;
        }
    }
}
