/*
 * Backs the settings screen, which covers the stored barcode user, units of measure, the
 * brightness option for the barcode and the 5k account sign-in state. It also shows when each
 * cached data set was last refreshed. Commands built in the constructor send taps to private async
 * handlers, and the sign-out, barcode change and delete-account actions ask for confirmation
 * first. Units and brightness are written straight into the settings manager's Settings object and
 * saved by OnDeactivateAsync when the screen is left. The sign-in labels are recomputed on every
 * activation and after signing out.
 */
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;

namespace Valsano.ViewModels
{
    public class SettingsViewModel : Caliburn.Micro.Screen
    {
        /// <summary>
        /// Also used as the screen's DisplayName.
        /// </summary>
        public const string Name = "Settings";
        public const string Icon = "settings_dark.png";

        private string _barcodeText;
        private string _unitsOfMeasure;
        private string _fiveKSignInStatusHeader;
        private string _fiveiveKSignInStatusDetail;
        private bool _hasBarcode;
        private bool _canManage5KAccount;

        private readonly IDialogProvider _dialogProvider;
        private readonly INavigator _navigationService;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly IValsanoSettingsManager _valsanoSettingsManager;
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private readonly IValsanoSessionManager _valsanoSessionManager;
        private readonly ICacheManager _cacheManager;
        private readonly ISupporterManager _patreonManager;
        private readonly IStatsManager _statsManager;

        public string BarcodeText
        {
            get => _barcodeText;
            set
            {
                _barcodeText = value;
                NotifyOfPropertyChange(() => BarcodeText);
            }
        }

        public string UnitsOfMeasure
        {
            get => _unitsOfMeasure;
            set
            {
                _unitsOfMeasure = value;
                NotifyOfPropertyChange(() => UnitsOfMeasure);
            }
        }

        public string FiveKSignInStatusHeader
        {
            get => _fiveKSignInStatusHeader;
            set
            {
                _fiveKSignInStatusHeader = value;
                NotifyOfPropertyChange(() => FiveKSignInStatusHeader);
            }
        }

        public string FiveKSignInStatusDetail
        {
            get => _fiveiveKSignInStatusDetail;
            set
            {
                _fiveiveKSignInStatusDetail = value;
                NotifyOfPropertyChange(() => FiveKSignInStatusDetail);
            }
        }

        /// <summary>
        /// Has no backing field: it reads and writes the settings object directly, and the change
        /// is saved when the screen deactivates.
        /// </summary>
        public bool IncreaseBrightnessForBarcode
        {
            get => _valsanoSettingsManager.Settings.IncreaseBrightnessForBarcode;
            set
            {
                _valsanoSettingsManager.Settings.IncreaseBrightnessForBarcode = value;
                NotifyOfPropertyChange(() => IncreaseBrightnessForBarcode);
            }
        }

        public bool HasBarcode
        {
            get => _hasBarcode;
            set
            {
                _hasBarcode = value;
                NotifyOfPropertyChange(() => HasBarcode);
            }
        }

        public bool CanManage5KAccount
        {
            get => _canManage5KAccount;
            set
            {
                _canManage5KAccount = value;
                NotifyOfPropertyChange(() => CanManage5KAccount);
            }
        }

        /// <summary>
        /// Each of the four refresh times is formatted day-first with a 24-hour clock, and this
        /// class raises no change notification for any of them.
        /// </summary>
        public string LastCancellationRefresh => _valsanoLocationManager.LastCancellationRefreshDate.ToString("dd/MM/yyyy HH:mm:ss");

        public string LastEventStatsRefresh => _valsanoLocationManager.LastStatsRefreshDate.ToString("dd/MM/yyyy HH:mm:ss");

        public string LastGeneralStatsRefresh => _statsManager.LastRefreshDate.ToString("dd/MM/yyyy HH:mm:ss");

        public string LastSupportersRefresh => _patreonManager.LastSupportersRefreshDate.ToString("dd/MM/yyyy HH:mm:ss");

        public ICommand BarcodeCommand { get; set; }

        public ICommand UnitsOfMeasureCommand { get; set; }

        public ICommand FiveKProfileSignInOutCommand { get; set; }

        public ICommand FiveKProfileManageCommand { get; set; }

        public ICommand ValsanoProfileEditCommand { get; set; }

        public ICommand ValsanoProfileDeleteCommand { get; set; }

        public SettingsViewModel(
            IDialogProvider dialogProvider,
            INavigator navigationService,
            IValsanoUserManager valsanoUserManager,
            IValsanoSettingsManager valsanoSettingsManager,
            IValsanoLocationManager valsanoLocationManager,
            IValsanoSessionManager valsanoSessionManager,
            ICacheManager cacheManager,
            ISupporterManager patreonManager,
            IStatsManager statsManager)
        {
            _dialogProvider = dialogProvider;
            _navigationService = navigationService;
            _valsanoUserManager = valsanoUserManager;
            _valsanoSettingsManager = valsanoSettingsManager;
            _valsanoLocationManager = valsanoLocationManager;
            _valsanoSessionManager = valsanoSessionManager;
            _cacheManager = cacheManager;
            _patreonManager = patreonManager;
            _statsManager = statsManager;

            DisplayName = Name;

            BarcodeCommand = new Command(async () =>
            {
                await RemoveBarcode();
            });

            FiveKProfileSignInOutCommand = new Command(async () =>
            {
                await SignInOrOutOfFiveKAccount();
            });

            UnitsOfMeasureCommand = new Command(async () =>
            {
                await UnitsOfMeasurePressed();
            });

            FiveKProfileManageCommand = new Command(async () =>
            {
                await _navigationService.NavigateToManageAccount();
            });

            ValsanoProfileEditCommand = new Command(async () =>
            {
                await Browser.OpenAsync("https://www.valsano.com/signin", BrowserLaunchMode.SystemPreferred);
            });

            ValsanoProfileDeleteCommand = new Command(async () =>
            {
                await DeleteAccount();
            });

            // Barcode state is computed once here; after a barcode removal the screen navigates
            // back instead of updating it.
            HasBarcode = _valsanoUserManager.ActiveUser != null;
            // For example, an active user with barcode 1234 shows "A1234 | Tap to change".
            BarcodeText = HasBarcode ? "A" + _valsanoUserManager.ActiveUser.Barcode + " | Tap to change" : "No barcode entered";
            UnitsOfMeasure = _valsanoSettingsManager.Settings.UnitsOfMeasure.ToString();
            // Assigns the setting to itself, so its only effect is raising the change
            // notification.
            IncreaseBrightnessForBarcode = _valsanoSettingsManager.Settings.IncreaseBrightnessForBarcode;
        }

        /// <summary>
        /// Refreshes the sign-in labels on each activation because signing in happens on a separate
        /// screen.
        /// </summary>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            SetSignInStatus();
            return base.OnActivateAsync(cancellationToken);
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Saves the units and brightness changes made on this screen.
            _valsanoSettingsManager.Save();
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        /// <summary>
        /// Does nothing without a barcode user; otherwise it removes the cache entry keyed by that
        /// user's barcode.
        /// </summary>
        public async Task ClearCache()
        {
            if (!HasBarcode)
            {
                return;
            }

            _cacheManager.DeleteItem(_valsanoUserManager.ActiveUser.Barcode);

            await _dialogProvider.ShowAlert("Cache cleared", "Refresh your feed to resync your data", "Ok");
        }

        private async Task RemoveBarcode()
        {
            if (_valsanoUserManager.ActiveUser == null)
            {
                return;
            }

            var result = await _dialogProvider.ShowAlert("Switch Barcode", "Are you sure that you want to change your barcode?", "No", "Yes");
            if (result)
            {
                // The barcode is read once so that the same value keys both the user removal and
                // the cache deletion.
                var barcode = _valsanoUserManager.ActiveUser.Barcode;
                _valsanoUserManager.RemoveUser(barcode);
                _cacheManager.DeleteItem(barcode);
                // The session is cleared before navigating back, so the previous screen does not
                // work with the removed user's state.
                _valsanoSessionManager.ClearSession();
                await _navigationService.GoBack(true);
            }
        }

        private async Task SignInOrOutOfFiveKAccount()
        {
            if (_valsanoUserManager.UserIsSignedIn())
            {
                var result = await _dialogProvider.ShowAlert("Sign Out", "Are you sure that you want to sign out?", "No", "Yes");
                if (result)
                {
                    await _valsanoUserManager.SignUserOut();
                    SetSignInStatus();
                }
            }
            else
            {
                await _navigationService.NavigateToSignIn();
            }
        }

        private async Task UnitsOfMeasurePressed()
        {
            // The options are the enum names, so the answer is mapped back by comparing it with
            // Metric's name, and any other valid answer becomes Imperial.
            var options = new List<string> { Valsano.Common.UnitsOfMeasure.Metric.ToString(), Valsano.Common.UnitsOfMeasure.Imperial.ToString() };
            var result = await _dialogProvider.ShowAlert("Units Of Measure", options);
            // A null answer or "Cancel" leaves both the shown value and the stored setting
            // unchanged.
            if (result == null || result == "Cancel")
            {
                return;
            }

            UnitsOfMeasure = result;
            _valsanoSettingsManager.Settings.UnitsOfMeasure = result == Valsano.Common.UnitsOfMeasure.Metric.ToString() ? Valsano.Common.UnitsOfMeasure.Metric : Valsano.Common.UnitsOfMeasure.Imperial;
        }

        private async Task DeleteAccount()
        {
            // After confirmation this only opens the support request form in the system browser;
            // no account data is changed here.
            var result = await _dialogProvider.ShowAlert("Delete Account", "You can delete your account by opening a support request with valsano. Press ok to open the form", "Cancel", "Ok");
            if (result)
            {
                await Browser.OpenAsync("https://support.valsano.com/hc/en-us/requests/new", BrowserLaunchMode.SystemPreferred);
            }
        }

        /// <summary>
        /// Header, detail and the manage-account flag are all derived from the same signed-in
        /// check, so they stay consistent after a sign-out.
        /// </summary>
        private void SetSignInStatus()
        {
            FiveKSignInStatusHeader = _valsanoUserManager.UserIsSignedIn() ? "Log Out" : "Log In";
            FiveKSignInStatusDetail = _valsanoUserManager.UserIsSignedIn() ? "Log out of your 5k account" : "Log in to your 5k account";
            CanManage5KAccount = _valsanoUserManager.UserIsSignedIn();
        }
    }
}
