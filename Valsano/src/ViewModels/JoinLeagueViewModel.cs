/*
 * Lets the user type or paste a private league code and join that league. JoinLeague rejects a
 * code that is not exactly 12 characters and a code already present in the league manager's list.
 * Otherwise it sends the active athlete's barcode and name with the authenticated user id. On
 * success it adds a summary to the league manager and navigates back; on failure it shows the API
 * error as a toast.
 */
using Caliburn.Micro;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.ViewModels
{
    public class JoinLeagueViewModel : Screen
    {
        /// <summary>
        /// Only the length is checked; the characters themselves are not validated before the API
        /// call.
        /// </summary>
        private const int LeagueCodeLength = 12;

        private string _code;
        private bool _isLoading;
        private readonly INavigator _navigator;
        private readonly IValsanoApi _valsanoApi;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly IToastProvider _toastProvider;
        private readonly IDialogProvider _dialogProvider;
        private readonly ILeagueManager _leagueManager;

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                NotifyOfPropertyChange(() => Code);
            }
        }
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
            }
        }
        public ICommand HelpCommand { get; set; }

        public JoinLeagueViewModel(
            INavigator navigator,
            IValsanoApi valsanoApi,
            IValsanoUserManager valsanoUserManager,
            IToastProvider toastProvider,
            IDialogProvider dialogProvider,
            ILeagueManager leagueManager)
        {
            _navigator = navigator;
            _valsanoApi = valsanoApi;
            _valsanoUserManager = valsanoUserManager;
            _toastProvider = toastProvider;
            _dialogProvider = dialogProvider;
            _leagueManager = leagueManager;

            this.DisplayName = "Join League";
            this.HelpCommand = new Microsoft.Maui.Controls.Command(() => _navigator.NavigateToLeaguesHelp());
        }
        public async Task Paste()
        {
            if (Clipboard.HasText)
            {
                // Replaces Code with the clipboard text exactly as copied, so surrounding spaces
                // or line breaks count toward the 12-character check.
                Code = await Clipboard.GetTextAsync();
            }
        }
        public async Task JoinLeague()
        {
            // Example: "ABC" fails the length test; twelve spaces have length 12 but fail
            // IsNullOrWhiteSpace.
            if (string.IsNullOrWhiteSpace(Code) || Code.Length != LeagueCodeLength)
            {
                await _dialogProvider.ShowAlert("Alert", "League code must be 12 characters long", "Ok");
                return;
            }

            // Uses exact string equality between league ids and the code as typed, so the same
            // code in different letter case passes this check.
            if (_leagueManager.Leagues.Any(x => x.Id == Code))
            {
                await _dialogProvider.ShowAlert("Alert", "You are already a member of this league", "Ok");
                return;
            }

            this.IsLoading = true;

            var response = await _valsanoApi.JoinLeague(new JoinLeagueRequest
            {
                AthleteBarcode = _valsanoUserManager.ActiveUser.Barcode,
                AthleteName = _valsanoUserManager.ActiveUser.Name,
                UserId = _valsanoUserManager.AuthenticatedUser.Id
            }, Code);

            if (response.Success)
            {
                // The stored summary is built from the server's response, not from the typed code.
                _leagueManager.AddLeague(new LeagueSummary
                {
                    Id = response.Data.Id,
                    Name = response.Data.Name,
                    StartDate = response.Data.StartDate,
                    TotalGameWeeks = response.Data.TotalGameWeeks
                });
                await _navigator.GoBack(true);
            }
            else
            {
                _toastProvider.Show(response.Error, true);
            }

            // Reached on both branches; on success this happens after GoBack has completed.
            this.IsLoading = false;
        }
    }
}
