/*
 * Lists the age grade records of one event, numbered and coloured for the app's saved users, and
 * lets the user act on a picked row. Activation only raises IsLoading while Results is empty.
 * LoadFastestAthletes, reached through RefreshCommand, does the fetch for EventId and lowers
 * IsLoading again. Each returned row gets a one-based Position and a background colour before the
 * list is published. ResultSelected clears the selection, offers Profile and sometimes Compare,
 * and then navigates.
 */
using Caliburn.Micro;
using System.Windows.Input;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Microsoft.Maui.Graphics;

namespace Valsano.ViewModels
{
    public class EventAgeGradeRecordsViewModel : Screen
    {
        private IList<AgeGradeSummary> _results;
        private AgeGradeSummary _selectedResult;
        private bool _isLoading;
        private bool _noData;

        private readonly IValsanoApi _valsanoApi;
        private readonly IToastProvider _toastProvider;
        private readonly IDialogProvider _dialogProvider;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly INavigator _navigator;

        public IList<AgeGradeSummary> Results
        {
            get => _results;
            set
            {
                _results = value;
                NotifyOfPropertyChange(() => Results);
            }
        }

        public AgeGradeSummary SelectedResult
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
        /// Sent unchanged to GetAgeGradeRecordsForEvent, and stays 0 if never assigned.
        /// </summary>
        public int EventId { get; set; }

        public EventAgeGradeRecordsViewModel(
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

            DisplayName = "Age Grade Records";
            // An empty list, not null, lets ShouldRefresh call Any before any load.
            Results = new List<AgeGradeSummary>();

            RefreshCommand = new Command(async () => await LoadFastestAthletes());
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (ShouldRefresh())
            {
                // Activation only flags loading. For example, Results is empty on first
                // activation, so IsLoading stays true until LoadFastestAthletes ends.
                IsLoading = true;
            }

            return base.OnActivateAsync(cancellationToken);
        }

        public async Task LoadFastestAthletes()
        {
            // Resetting both values first hides old rows and an old empty-state flag during the
            // request.
            NoData = false;
            Results = new List<AgeGradeSummary>();

            var response = await _valsanoApi.GetAgeGradeRecordsForEvent(EventId);

            if (response.Success)
            {
                for (var i = 0; i < response.Data.Count; i++)
                {
                    // Position follows the order the API returns, so the first row is 1 and the
                    // fifth row is 5.
                    response.Data[i].Position = i + 1;

                    // The active user is tested first, so that user's row is pink even if the same
                    // barcode also appears in Users. A saved user who is not active gets light
                    // blue, and every other row gets transparent with alpha included. With no
                    // active user, ActiveUser?.Barcode is null.
                    response.Data[i].BackgroundColour = response.Data[i].AthleteId == _valsanoUserManager.ActiveUser?.Barcode
                        ? Colors.Pink.ToHex()
                        : _valsanoUserManager.Users.Any(x => x.Barcode == response.Data[i].AthleteId && !x.IsActive)
                            ? Colors.LightBlue.ToHex()
                            : Colors.Transparent.ToArgbHex(true);
                }

                // Assigning a new list raises one Results notification instead of one per edit.
                Results = new List<AgeGradeSummary>(response.Data);
            }
            else
            {
                _toastProvider.Show(response.Error, true);
            }

            // A failed call leaves Results as the empty list from above, so NoData ends true after
            // the toast as well as after an empty success.
            NoData = !Results.Any();

            IsLoading = false;
        }

        public async Task ResultSelected()
        {
            if (SelectedResult == null)
            {
                return;
            }

            // The picked row is copied and the selection cleared before the awaited dialog, so the
            // method works on the copy from here on.
            var result = SelectedResult;

            SelectedResult = null;

            var options = new List<string>
        {
            "Profile"
        };

            // Compare needs an active user whose Barcode differs from the athlete's. Picking the
            // active user's own row yields only Profile.
            if (_valsanoUserManager.ActiveUser != null && _valsanoUserManager.ActiveUser.Barcode != result.AthleteId)
            {
                options.Add("Compare");
            }

            var action = await _dialogProvider.ShowAlert(result.AthleteName, options);

            // Any answer other than these two labels, such as a dismissal, does nothing.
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
