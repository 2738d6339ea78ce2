/*
 * Lists the age category records of one location and lets the user act on a picked row.
 * LoadFastestAthletes fetches the records for Location.Id, stamps each one with the location's
 * ValsanoType, and publishes the outcome through Results, NoData and IsLoading. Activation only
 * raises IsLoading while no records are held. The fetch runs through RefreshCommand or a direct
 * call, and that fetch is what lowers IsLoading again. ResultSelected turns a picked row into an
 * alert and navigates to the page the user chooses.
 */
using Caliburn.Micro;
using System.Windows.Input;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;

namespace Valsano.ViewModels
{
    public class EventAgeCategoryRecordsViewModel : Screen
    {
        private IList<AgeCategoryRecord> _results;
        private AgeCategoryRecord _selectedResult;
        private bool _isLoading;
        private bool _noData;

        private readonly IValsanoApi _valsanoApi;
        private readonly IToastProvider _toastProvider;
        private readonly IDialogProvider _dialogProvider;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly INavigator _navigator;

        public IList<AgeCategoryRecord> Results
        {
            get => _results;
            set
            {
                _results = value;
                NotifyOfPropertyChange(() => Results);
            }
        }

        public AgeCategoryRecord SelectedResult
        {
            get => _selectedResult;
            set
            {
                _selectedResult = value;
                NotifyOfPropertyChange(() => SelectedResult);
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

        public bool NoData
        {
            get => _noData;
            set
            {
                _noData = value;
                NotifyOfPropertyChange(() => NoData);
            }
        }

        public ICommand RefreshCommand { get; private set; }
        /// <summary>
        /// Must be set before LoadFastestAthletes runs; its Id drives the request and its
        /// ValsanoType is stamped on every record.
        /// </summary>
        public ValsanoLocation Location { get; set; }

        public EventAgeCategoryRecordsViewModel(
            IValsanoApi valsanoApi,
            IToastProvider toastProvider,
            IDialogProvider dialogProvider,
            IValsanoUserManager valsanoUserManager,
            INavigator navigator)
        {
            _valsanoApi = valsanoApi;
            _toastProvider = toastProvider;
            _dialogProvider = dialogProvider;
            _valsanoUserManager = valsanoUserManager;
            _navigator = navigator;

            DisplayName = "Age Category Records";
            // Starts as an empty list rather than null, so ShouldRefresh can call Any on it before
            // the first load.
            Results = new List<AgeCategoryRecord>();

            RefreshCommand = new Command(async () => await LoadFastestAthletes());
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // No fetch happens here. On first activation Results is empty, so IsLoading is set to
            // true and stays true until LoadFastestAthletes finishes.
            if (ShouldRefresh())
            {
                IsLoading = true;
            }

            return base.OnActivateAsync(cancellationToken);
        }

        public async Task LoadFastestAthletes()
        {
            // NoData and Results are cleared first so that stale rows and an old empty-state flag
            // do not show while the request is pending.
            NoData = false;
            Results = new List<AgeCategoryRecord>();
            
            var response = await _valsanoApi.GetAgeCategoryRecordsForEvent(Location.Id);

            if (response.Success)
            {
                for (var i = 0; i < response.Data.Count; i++)
                {
                    response.Data[i].EventType = Location.ValsanoType;
                }

                // The whole list is replaced rather than edited in place, so a single change
                // notification for Results covers the new data.
                Results = new List<AgeCategoryRecord>(response.Data);
            }
            else
            {
                _toastProvider.Show(response.Error, true);
            }

            // On failure Results is still the empty list set above. NoData therefore becomes true
            // after the toast, just as it does when the call succeeds with no records.
            NoData = !Results.Any();

            IsLoading = false;
        }

        public async Task ResultSelected()
        {
            if (SelectedResult == null)
            {
                return;
            }
            
            // The row is copied and the selection cleared before the dialog, so the rest of the
            // method works on the copy.
            var result = SelectedResult;

            SelectedResult = null;

            var options = new List<string>
            {
                "Profile"
            };

            // Compare is offered only when an active user exists and is not this athlete. For
            // example, an active user whose Barcode equals result.AthleteId is offered Profile
            // alone.
            if (_valsanoUserManager.ActiveUser != null && _valsanoUserManager.ActiveUser.Barcode != result.AthleteId)
            {
                options.Add("Compare");
            }

            var action = await _dialogProvider.ShowAlert(result.AthleteName, options);

            // Any other answer from the alert, such as a dismissal, leads to no navigation.
            if (action == "Profile")
            {
                await _navigator.NavigateToProfile(result.AthleteName, result.AthleteId);
            }
            else if (action == "Compare")
            {
                await _navigator.NavigateToCompare(result.AthleteId);
            }
        }

        private bool ShouldRefresh()
        {
            return !Results.Any();
        }
    }
}
