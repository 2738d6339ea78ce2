/*
 * Volunteering tab of a profile, fed by ProfileUpdateMessage events from the event aggregator. It
 * subscribes on construction and unsubscribes in Close. A message with no profile puts the tab
 * into its loading state. A message with a profile replaces the list, leaving it empty when no
 * data is available, and ends loading. Refresh only publishes a RefreshProfileMessage, so the list
 * changes only when an update message is handled or Filter re-sorts it.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Messages;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.ViewModels
{
    public class ProfileVolunteerViewModel : TabViewModel, IHandle<ProfileUpdateMessage>
    {
        IList<ValsanonerVolunteerSummary> _volunteerSummaries;
        ValsanonerVolunteerSummary _selectedVolunteerSummary;
        bool _isLoading;

        public IList<ValsanonerVolunteerSummary> VolunteerSummaries
        {
            get => _volunteerSummaries; set
            {
                _volunteerSummaries = value;
                NotifyOfPropertyChange(() => VolunteerSummaries);
            }
        }

        public bool IsLoading
        {
            get => _isLoading; set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
                NotifyOfPropertyChange(() => NoData);
            }
        }

        /// <summary>
        /// Any() needs a non-null list; the constructor and every assignment in this class supply
        /// one.
        /// </summary>
        public bool NoData => !IsLoading && !VolunteerSummaries.Any();

        public ValsanonerVolunteerSummary SelectedVolunteerSummary
        {
            get => _selectedVolunteerSummary; set
            {
                _selectedVolunteerSummary = value;
                NotifyOfPropertyChange(() => SelectedVolunteerSummary);
            }
        }

        public ICommand RefreshCommand { get; set; }

        readonly IEventAggregator _events;
        readonly IDialogProvider _dialogProvider;

        public ProfileVolunteerViewModel(IEventAggregator events, IDialogProvider dialogProvider)
        {
            _events = events;
            _events.SubscribeOnPublishedThread(this);
            _dialogProvider = dialogProvider;
            DisplayName = "Volunteering tab";
            Icon = "volunteer.png";

            RefreshCommand = new Command(async () => await _events.PublishOnUIThreadAsync(new RefreshProfileMessage()));

            // Starts empty so NoData can be evaluated before the first update message arrives.
            VolunteerSummaries = new List<ValsanonerVolunteerSummary>();
        }

        /// <summary>
        /// Unsubscribing stops update messages from reaching the tab after it closes.
        /// </summary>
        public override void Close()
        {
            _events.Unsubscribe(this);
        }

        /// <summary>
        /// Each handled profile replaces the list with a new copy, so later sorting does not
        /// reorder the profile's own collection.
        /// </summary>
        public Task HandleAsync(ProfileUpdateMessage message, CancellationToken cancellationToken)
        {
            if (message.Profile == null)
            {
                IsLoading = true;
                return Task.CompletedTask;
            }

            if (message.Profile.DataAvailable)
            {
                VolunteerSummaries = new List<ValsanonerVolunteerSummary>(message.Profile.Data.VolunteerSummaries);
            }
            else
            {
                VolunteerSummaries = new List<ValsanonerVolunteerSummary>();
            }

            IsLoading = false;

            return Task.CompletedTask;
        }

        public async Task Filter()
        {
            var selection = await _dialogProvider.ShowAlert("Sort", new List<string> { "Times" });

            // Sorts by Times, highest first; any other answer keeps the current order.
            if (selection == "Times")
                VolunteerSummaries = VolunteerSummaries.OrderByDescending(x => x.Times).ToList();
        }

        public void SelectionChanged()
        {
            SelectedVolunteerSummary = null;
        }
    }
}
