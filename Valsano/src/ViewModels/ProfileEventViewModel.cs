/*
 * Shows a profile's per-event history as a sortable list, filled from profile update messages on
 * the event aggregator. While the tab is open, each ProfileUpdateMessage either puts it into a
 * loading state (null profile) or rebuilds the list by merging run summaries with volunteer
 * records grouped by event. The refresh command publishes a RefreshProfileMessage, except on the
 * first call after loading starts, which only clears a flag. Picking an item navigates to that
 * event with the stored profile data. Open must be called before messages are received, and Close
 * stops them.
 */
using System.Windows.Input;
using Valsano.Common;
using Valsano.Controls;
using Valsano.Core.Framework;
using Valsano.Messages;
using Caliburn.Micro;
using Microsoft.Maui.Controls;

namespace Valsano.ViewModels
{
    public class ProfileEventViewModel : TabViewModel, IHandle<ProfileUpdateMessage>
    {
        #region Fields
        private IList<ValsanonerEventSummary> _eventSummaries;
        private ValsanonerEventSummary _selectedEventSummary;
        private bool _isLoading;
        /// <summary>
        /// Profile data from the last message that had data, passed on when navigating; a later
        /// message without data leaves it unchanged.
        /// </summary>
        private ValsanonerDetailed _valsanoner;
        /// <summary>
        /// Set when a null profile starts the loading state, so the next TriggerRefresh call
        /// publishes nothing and only resets it.
        /// </summary>
        private bool _preventRefreshMessage;
        private readonly IEventAggregator _events;
        private readonly INavigator _navigationService;
        private readonly IDialogProvider _dialogProvider;
        #endregion
        #region Properties - Data

        public IList<ValsanonerEventSummary> EventSummaries
        {
            get { return _eventSummaries; }
            set 
            { 
                _eventSummaries = value; 
                NotifyOfPropertyChange(() => EventSummaries);
            }
        }

        public ValsanonerEventSummary SelectedEventSummary
        {
            get { return _selectedEventSummary; }
            set 
            { 
                _selectedEventSummary = value;
                NotifyOfPropertyChange(() => SelectedEventSummary);
            }
        }
        
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
                // NoData is computed from IsLoading, so it is re-announced here; a change to
                // EventSummaries alone does not re-announce it.
                NotifyOfPropertyChange(() => NoData);
            }
        }

        /// <summary>
        /// EventSummaries must never be null here, because Any() is called on it.
        /// </summary>
        public bool NoData => !IsLoading && !EventSummaries.Any();

        public ICommand RefreshCommand { get; set; }
        #endregion
        public ProfileEventViewModel(IEventAggregator events, INavigator navigationService, IDialogProvider dialogProvider)
        {
            this._events = events;
            this._navigationService = navigationService;
            this._dialogProvider = dialogProvider;

            this.DisplayName = "Events tab";
            this.Icon = "directions_run_light.png";
            this.Label = "Events";
            this.ToolbarItems = new List<ToolbarItem>()
            {
                new ToolbarItemEx()
                {
                    ThemeAwareSource = "sort",
                    Command = new Command(async () => await this.SortBy())
                }
            };

            this.RefreshCommand = new Command(async () => await this.TriggerRefresh());
            // Starts as an empty list so NoData can be evaluated before any message arrives.
            this.EventSummaries = new List<ValsanonerEventSummary>();
        }

        public override void Open()
        {
            // Messages are handled only between Open and Close.
            this._events.SubscribeOnPublishedThread(this);
        }

        public override void Close()
        {
            this._events.Unsubscribe(this);
        }

        public Task HandleAsync(ProfileUpdateMessage message, CancellationToken cancellationToken)
        {
            if (message.Profile == null)
            {
                // First time load no data, set loading.
                if (!this.IsLoading)
                {
                    this._preventRefreshMessage = true;
                    this.IsLoading = true;
                }

                return Task.CompletedTask;
            }

            if (message.Profile.DataAvailable)
            {
                // This is a new list, but it holds the profile's own summary objects, so the
                // Volunteers and LastVisitedDate writes below change those objects.
                var summaries = new List<ValsanonerEventSummary>(message.Profile.Data.EventSummaries);
                // Each event's volunteer records either update the matching run summary or become
                // a new Volunteer-type entry.
                foreach (var volunteer in new List<VolunteerSummary>(message.Profile.Data.VolunteerSummariesDetailed).GroupBy(x => x.EventShortName))
                {
                    var summary = summaries.FirstOrDefault(x => x.ShortName == volunteer.First().EventShortName);
                    if (summary != null)
                    {
                        var last = volunteer.Max(x => x.Date);
                        summary.Volunteers = volunteer.Count();
                        // Keeps the later of the run date and the latest volunteer date.
                        summary.LastVisitedDate = last > summary.LastVisitedDate ? last : summary.LastVisitedDate;
                    }
                    else
                    {
                        summaries.Add(new ValsanonerEventSummary()
                        {
                            ShortName = volunteer.First().EventShortName,
                            Name = volunteer.First().EventName,
                            LastVisitedDate = volunteer.Max(x => x.Date),
                            Volunteers = volunteer.Count(),
                            EventType = Common.EventType.Volunteer
                        });
                    }
                }

                // Orders by total visits, then by volunteer count, then by short name; for
                // example, 3 runs plus 2 volunteers and 4 runs plus 1 volunteer both total 5, and
                // the first comes earlier.
                this.EventSummaries = summaries.OrderByDescending(x => x.Runs + x.Volunteers).ThenByDescending(x => x.Volunteers).ThenBy(x => x.ShortName).ToList();
                this._valsanoner = message.Profile.Data;
            }
            else
            {
                // A profile without data empties the list but still ends loading below.
                this.EventSummaries = new List<ValsanonerEventSummary>();
            }

            this.IsLoading = false;
            return Task.CompletedTask;
        }

        public async Task SortBy()
        {
            // Any value that matches none of these labels leaves the order unchanged.
            string sortBy = await _dialogProvider.ShowAlert("Sort", new List<string>() { "Alphabetic", "Most Visited", "Most Runs", "Most Volunteers", "Best Time", "Best Position", "Best Gender Position", "Last Visited" });
            if (sortBy == "Alphabetic")
            {
                this.EventSummaries = this.EventSummaries.OrderBy(x => x.ShortName).ToList();
            }
            else if (sortBy == "Most Visited")
            {
                this.EventSummaries = this.EventSummaries.OrderByDescending(x => x.Runs + x.Volunteers).ThenBy(x => x.ShortName).ToList();
            }
            else if (sortBy == "Most Runs")
            {
                this.EventSummaries = this.EventSummaries.OrderByDescending(x => x.Runs).ThenBy(x => x.ShortName).ToList();
            }
            else if (sortBy == "Most Volunteers")
            {
                this.EventSummaries = this.EventSummaries.OrderByDescending(x => x.Volunteers).ThenBy(x => x.ShortName).ToList();
            }
            else if (sortBy == "Best Time")
            {
                // OrderBy on a bool puts false first, so events with a recorded time come before
                // events whose time is zero, and the timed ones follow in ascending time.
                this.EventSummaries = this.EventSummaries.OrderBy(x => x.Time == TimeSpan.Zero).ThenBy(x => x.Time).ToList();
            }
            else if (sortBy == "Best Position")
            {
                // Events with zero time still go last; the rest follow in ascending best overall
                // position.
                this.EventSummaries = this.EventSummaries.OrderBy(x => x.Time == TimeSpan.Zero).ThenBy(x => x.BestOverallPosition).ToList();
            }
            else if (sortBy == "Best Gender Position")
            {
                this.EventSummaries = this.EventSummaries.OrderBy(x => x.Time == TimeSpan.Zero).ThenBy(x => x.BestGenderPosition).ToList();
            }
            else if (sortBy == "Last Visited")
            {
                // There is no tie-breaker, so entries with equal dates keep their current relative
                // order, since LINQ ordering is stable.
                this.EventSummaries = this.EventSummaries.OrderByDescending(x => x.LastVisitedDate).ToList();
            }
        }

        public async Task SelectionChanged()
        {
            if (this.SelectedEventSummary == null) { return; }
            var selectedEventSummary = this.SelectedEventSummary;
            // The selection is cleared before navigating, so the same event can be chosen again.
            this.SelectedEventSummary = null;

            // Items exist only after a message with data, and that message also set _valsanoner.
            await this._navigationService.NavigateToEvent(_valsanoner, selectedEventSummary.ShortName);
        }

        private Task TriggerRefresh()
        {
            if (!this._preventRefreshMessage)
            {
                return this._events.PublishOnUIThreadAsync(new RefreshProfileMessage());
            }
            else
            {
                this._preventRefreshMessage = false;
                return Task.CompletedTask;
            }
        }
    }
}
