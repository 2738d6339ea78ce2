/*
 * A tab that lists a person's recent runs and volunteering as Event rows built from the Valsanos
 * and Volunteers summaries, which must be assigned before the tab activates. The filter sheet
 * picks all activities, runs only or volunteering only, and rebuilds the list. The sort sheet then
 * offers keys that suit that filter and reorders the current list. Activation always rebuilds from
 * the summaries, which drops any sort applied before.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Controls;
using Valsano.Core.Framework;
using Command = Microsoft.Maui.Controls.Command;

namespace Valsano.ViewModels
{
    public class EventRecentViewModel : TabViewModel
    {
        private Event _selectedActivity;

        public Event SelectedActivity
        {
            get { return _selectedActivity; }
            set
            {
                _selectedActivity = value;
                NotifyOfPropertyChange(() => SelectedActivity);
            }
        }

        private ObservableCollection<Event> _activities;

        public ObservableCollection<Event> Activities
        {
            get { return _activities; }
            set
            {
                _activities = value;
                NotifyOfPropertyChange(() => Activities);
                // NoData is derived from Activities, so replacing the collection must announce it
                // too.
                NotifyOfPropertyChange(() => NoData);
            }
        }

        private int _totalActivities;

        /// <summary>
        /// Set only when the All view is built, so it counts runs plus volunteering rather than the
        /// filtered rows.
        /// </summary>
        public int TotalActivities
        {
            get { return _totalActivities; }
            set
            {
                _totalActivities = value;
                NotifyOfPropertyChange(() => TotalActivities);
            }
        }

        /// <summary>
        /// True for a null or empty collection.
        /// </summary>
        public bool NoData => Activities == null || !Activities.Any();

        /// <summary>
        /// Read by GetActivitiesForEventType without null checks, so both must be set before
        /// activation or filtering, or Select throws.
        /// </summary>
        public IEnumerable<ValsanonerRecentSummary> Valsanos { get; set; }
        public IEnumerable<VolunteerSummary> Volunteers { get; set; }

        private EventType _selectedEventType = EventType.All;
        /// <summary>
        /// The keys double as the filter sheet's labels, and FilterBy maps the chosen label back to
        /// its type.
        /// </summary>
        private readonly IDictionary<string, EventType> _eventTypeMap = new Dictionary<string, EventType>
        {
            { "All", EventType.All },
            { "Valsanos", EventType.Valsano },
            { "Volunteers", EventType.Volunteer }
        };
        private readonly IDialogProvider _dialogProvider;

        public EventRecentViewModel(IDialogProvider dialogProvider)
        {
            _dialogProvider = dialogProvider;

            DisplayName = "Activity tab";
            Icon = "history_light.png";
            Label = "Activities";
            // The toolbar buttons open the sort and filter sheets below.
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
                    Command = new Command(async () => await FilterBy()),
                },
            };
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            GetActivitiesForEventType();

            return base.OnActivateAsync(cancellationToken);
        }

        public async Task SortBy()
        {
            // Only allow for sorting if a filter has been chosen
            if (_selectedEventType == EventType.All)
            {
                await _dialogProvider.ShowAlert("Sort", "Please first choose a filter to see sort options", "Ok");
                return;
            }
            // Date is offered for either filter. The runs filter adds time, position, event number
            // and age grade, and the volunteering filter adds role and event number.
            var sortOptions = new List<string>() { "Date" };
            if (_selectedEventType == EventType.Valsano)
            {
                sortOptions.Add("Time");
                sortOptions.Add("Position");
                sortOptions.Add("Event Number");
                sortOptions.Add("Age Grade");
            }
            else if (_selectedEventType == EventType.Volunteer)
            {
                sortOptions.Add("Role");
                sortOptions.Add("Event Number");
            }
            // A result that matches no label, such as a null from the sheet, leaves the list
            // unchanged.
            var selectedOption = await _dialogProvider.ShowAlert("Sort", sortOptions);
            if (selectedOption == "Date")
            {
                // Date and age grade sort newest or highest first; every other key sorts in
                // ascending order.
                Activities = new ObservableCollection<Event>(Activities.OrderByDescending(x => x.Date));
            }
            else if (selectedOption == "Time")
            {
                Activities = new ObservableCollection<Event>(Activities.OrderBy(x => x.Time));
            }
            else if (selectedOption == "Position")
            {
                Activities = new ObservableCollection<Event>(Activities.OrderBy(x => x.Position));
            }
            else if (selectedOption == "Event Number")
            {
                Activities = new ObservableCollection<Event>(Activities.OrderBy(x => x.RunNumber));
            }
            else if (selectedOption == "Age Grade")
            {
                Activities = new ObservableCollection<Event>(Activities.OrderByDescending(x => x.NumericAgeGrade));
            }
            else if (selectedOption == "Role")
            {
                Activities = new ObservableCollection<Event>(Activities.OrderBy(x => x.Role));
            }
        }

        public async Task FilterBy()
        {
            var selectedOption = await _dialogProvider.ShowAlert("Filter", _eventTypeMap.Keys);
            // Guards against a null result or an unknown label before indexing the map.
            if (selectedOption != null && _eventTypeMap.ContainsKey(selectedOption))
            {
                _selectedEventType = _eventTypeMap[selectedOption];
                GetActivitiesForEventType();
            }
        }

        public Task ShowVolunteerEventNumberWarning()
        {
            return _dialogProvider.ShowAlert(
                "Alert",
                "We don't currently have an accurate way of retrieving volunteering event numbers from valsano's database. This may result in them being reported incorrectly",
                "Ok");
        }

        private void GetActivitiesForEventType()
        {
            if (_selectedEventType == EventType.All)
            {
                // All merges both sources and orders them newest first; the single-type views keep
                // source order.
                Activities = new ObservableCollection<Event>(
                    Valsanos.Select(x => Event.FromValsano(x)).Concat(Volunteers.Select(x => Event.FromVolunteer(x)))
                        .OrderByDescending(x => x.Date));
                TotalActivities = Activities.Count;
            }
            else if (_selectedEventType == EventType.Valsano)
                Activities = new ObservableCollection<Event>(Valsanos.Select(x => Event.FromValsano(x)));
            else
                Activities = new ObservableCollection<Event>(Volunteers.Select(x => Event.FromVolunteer(x)));
        }

        public void SelectionChanged()
        {
            // Setting the selection back to null after each change means no row stays selected
            // after a tap.
            SelectedActivity = null;
        }
    }
}
