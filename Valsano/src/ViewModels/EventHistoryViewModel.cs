/*
 * Marks which entries of an event's run history the signed-in user ran at or volunteered at, then
 * lets the user pick one entry to return with. EventHistory and ShortName must be set before
 * activation. Runs are matched to entries by RunNumber and volunteering by Date, each limited to
 * the event with this ShortName. Picking an entry stores its run number in the session manager and
 * then navigates back.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;

namespace Valsano.ViewModels
{
    public class EventHistoryViewModel : Screen
    {
        private IList<ValsanoEventHistorySummary> _eventHistory;
        private ValsanoEventHistorySummary _selectedEventHistory;

        private readonly INavigator _navigationService;
        
        private readonly IValsanoSessionManager _valsanoSessionManager;

        public IList<ValsanoEventHistorySummary> EventHistory
        {
            get => _eventHistory;
            set
            {
                _eventHistory = value;
                NotifyOfPropertyChange(() => EventHistory);
            }
        }

        public ValsanoEventHistorySummary SelectedEventHistory
        {
            get => _selectedEventHistory;
            set
            {
                _selectedEventHistory = value;
                NotifyOfPropertyChange(() => SelectedEventHistory);
            }
        }

        public string ShortName { get; set; }

        public EventHistoryViewModel(
            INavigator navigationService,
            IValsanoSessionManager valsanoSessionManager)
        {
            _navigationService = navigationService;
            _valsanoSessionManager = valsanoSessionManager;

            DisplayName = "History";
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // With nobody signed in no flags are touched. Flags are only ever set to true, never
            // cleared.
            if (_valsanoSessionManager.SignedInValsanoner != null)
            {
                foreach (var run in _valsanoSessionManager.SignedInValsanoner.AllValsanos
                             .Where(x => x.ShortName == ShortName))
                {
                    // Only the first entry with a matching RunNumber is marked, and runs with no
                    // matching entry are skipped.
                    var eventHistory = EventHistory.FirstOrDefault(x => x.RunNumber == run.RunNumber);

                    if (eventHistory != null)
                    {
                        eventHistory.UserRanAtThisEvent = true;
                    }
                }

                foreach (var volunteer in _valsanoSessionManager.SignedInValsanoner.VolunteerSummariesDetailed
                             .Where(x => x.EventShortName == ShortName))
                {
                    // Volunteering carries no run number, so the entry is found by Date instead.
                    var eventHistory = EventHistory.FirstOrDefault(x => x.Date == volunteer.Date);

                    if (eventHistory != null)
                    {
                        eventHistory.UserVolunteeredAtThisEvent = true;
                    }
                }
            }

            return base.OnActivateAsync(cancellationToken);
        }

        public async Task EventHistorySelected()
        {
            if (SelectedEventHistory == null)
            {
                return;
            }

            var selectedEvent = SelectedEventHistory;

            // The selection is cleared so the list no longer shows the row as selected, and the
            // copy supplies the run number.
            SelectedEventHistory = null;

            // The run number is stored before GoBack so it is already in place when navigation
            // takes place.
            _valsanoSessionManager.SelectedEventNumber = selectedEvent.RunNumber;

            await _navigationService.GoBack(true);
        }
    }
}
