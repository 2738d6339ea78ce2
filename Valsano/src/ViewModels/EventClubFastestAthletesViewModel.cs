/*
 * Lists the results of one club at one event, numbered and coloured for the app's saved users, and
 * lets the user open a profile or a comparison from a picked row. Activation only raises IsLoading
 * when Results is empty. LoadFastestAthletes, bound to RefreshCommand, requests the results for
 * EventId and GroupId, annotates each row, publishes the list and lowers IsLoading.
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
    public class EventClubFastestAthletesViewModel : Screen
    {
        private IList<AthleteResult> _results;
        private AthleteResult _selectedResult;
        private bool _isLoading;
        private bool _noData;

        private readonly IValsanoApi _valsanoApi;
        private readonly IToastProvider _toastProvider;
        private readonly IDialogProvider _dialogProvider;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly INavigator _navigator;

        public IList<AthleteResult> Results
        {
            get => _results;
            set
            {
                _results = value;
                NotifyOfPropertyChange(() => Results);
            }
        }

        public AthleteResult SelectedResult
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
        /// EventId and GroupId are passed together to GetClubResultsForEvent. If unset, they reach
        /// it as 0 and null.
        /// </summary>
        public int EventId { get; set; }
        public string GroupId { get; set; }

        public EventClubFastestAthletesViewModel(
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

            DisplayName = "Club Results";
            // Begins as an empty list so ShouldRefresh can call Any before the first load.
            Results = new List<AthleteResult>();

            RefreshCommand = new Command(async () => await LoadFastestAthletes());
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (ShouldRefresh())
            {
                // Nothing is fetched here. On first activation Results is empty, so the screen
                // stays flagged as loading until LoadFastestAthletes completes.
                IsLoading = true;
            }

            return base.OnActivateAsync(cancellationToken);
        }

        public async Task LoadFastestAthletes()
        {
            // Both values are reset before the request so no earlier rows or empty-state flag
            // remain visible during it.
            NoData = false;
            Results = new List<AthleteResult>();

            var response = await _valsanoApi.GetClubResultsForEvent(EventId, GroupId);

            if (response.Success)
            {
                for (var i = 0; i < response.Data.Count; i++)
                {
                    // The rank is the row's one-based index in the returned order, so the first
                    // row returned gets 1.
                    response.Data[i].Position = i + 1;

                    // The active user is checked before Users, so the active user's own row is
                    // pink even though that user may also be saved. Other saved users that are not
                    // active get light blue, and every other row is transparent, written with its
                    // alpha channel.
                    response.Data[i].BackgroundColour = response.Data[i].AthleteId == _valsanoUserManager.ActiveUser?.Barcode
                        ? Colors.Pink.ToHex()
                        : _valsanoUserManager.Users.Any(x => x.Barcode == response.Data[i].AthleteId && !x.IsActive)
                            ? Colors.LightBlue.ToHex()
                            : Colors.Transparent.ToArgbHex(true);
                }

                // A fresh list gives a single Results change notification.
                Results = new List<AthleteResult>(response.Data);
            }
            else
            {
                _toastProvider.Show(response.Error, true);
            }

            // After a failure Results is still the empty list assigned above, so NoData turns true
            // alongside the toast.
            NoData = !Results.Any();

            IsLoading = false;
        }

        public async Task ResultSelected()
        {
            if (SelectedResult == null)
            {
                return;
            }

            // The row is copied and the selection set to null before the awaited alert, and the
            // copy is what the rest of the method uses.
            var result = SelectedResult;

            SelectedResult = null;

            var options = new List<string>
        {
            "Profile"
        };

            // Compare is added only for a signed-in active user looking at someone else. When
            // ActiveUser.Barcode equals AthleteId, only Profile is shown.
            if (_valsanoUserManager.ActiveUser != null && _valsanoUserManager.ActiveUser.Barcode != result.AthleteId)
            {
                options.Add("Compare");
            }

            var action = await _dialogProvider.ShowAlert(result.AthleteName, options);

            // A dismissal or any other returned text matches neither branch, so nothing happens.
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
