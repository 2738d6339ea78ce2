/*
 * Acts as a menu for one location's statistics pages, each reached through the navigator with
 * Location or Location.Id. Location must be set before activation, because activation copies its
 * ShortName into the title. Club results also need at least one saved club.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;

namespace Valsano.ViewModels
{
    public class EventDetailedStatisticsViewModel : Screen
    {
        private readonly INavigator _navigator;
        private readonly IValsanoSettingsManager _settingsManager;
        private readonly IDialogProvider _dialogProvider;

        public ValsanoLocation Location { get; set; }

        public EventDetailedStatisticsViewModel(
            INavigator navigator,
            IValsanoSettingsManager settingsManager,
            IDialogProvider dialogProvider)
        {
            _navigator = navigator;
            _settingsManager = settingsManager;
            _dialogProvider = dialogProvider;

            // The title stays empty until activation, when Location is known.
            DisplayName = string.Empty;
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            DisplayName = Location.ShortName;

            return base.OnActivateAsync(cancellationToken);
        }

        public Task NavigateToFastestAthletes()
        {
            return _navigator.NavigateToFastestAthletes(Location.Id);
        }

        public Task NavigateToAgeCategoryRecords()
        {
            return _navigator.NavigateToEventAgeCategoryRecords(Location);
        }

        public Task NavigateToAgeGradedRecords()
        {
            return _navigator.NavigateToEventAgeGradeRecords(Location.Id);
        }

        public Task NavigateToClubResults()
        {
            // With no clubs saved, an alert is shown instead; if clubs exist but none is marked
            // active, the first saved club is used.
            if (_settingsManager.Settings.ValsanoClubs.Any())
            {
                // OrderByDescending puts clubs with IsActive true first, and equal keys keep their
                // saved order. For example, with A inactive and B active, B is used; with neither
                // active, A is used.
                return _navigator.NavigateToEventClubFastestAthletes(Location.Id,
                    _settingsManager.Settings.ValsanoClubs.OrderByDescending(x => x.IsActive).First().Id);
            }

            return _dialogProvider.ShowAlert("Alert", "Add a club on the clubs page to see results", "Ok");
        }
    }
}
