/*
 * Signs a user in through the CI API with the entered email and password, then stores the returned
 * tokens in the user manager. It then syncs challenges for the authenticated user, and either goes
 * back or undoes the sign-in and shows a toast. IsLoading is raised at the start of SignIn and
 * lowered on each normal return. The other methods only open web pages in the system's preferred
 * browser.
 */
using System.Windows.Input;
using Microsoft.Maui;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;

namespace Valsano.ViewModels
{
    /// <summary>
    /// Signs in to the app's own account, then syncs challenges. The sign-in only stands if that
    /// sync succeeds.
    /// </summary>
    public class SignInViewModel : Caliburn.Micro.Screen
    {
        /// <summary>
        /// SignIn reads these fields directly, not through the properties, and passes them on
        /// unchecked, so empty or null input is left to the API to reject.
        /// </summary>
        private string _email;
        private string _password;
        /// <summary>
        /// Set to true for the duration of SignIn's network calls.
        /// </summary>
        private bool _isLoading;

        private readonly IValsanoUserManager _userManager;
        private readonly ICIApi _ciApi;
        private readonly IToastProvider _toastProvider;
        private readonly INavigator _navigator;
        private readonly IValsanoApi _valsanoApi;
        /// <summary>
        /// Used only after the tokens are stored, because it syncs against AuthenticatedUser.Id.
        /// </summary>
        private readonly IValsanoChallengeManager _challengeManager;

        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                NotifyOfPropertyChange(() => Email);
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                NotifyOfPropertyChange(() => Password);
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

        public ICommand ForgottenPasswordCommand { get; }

        public SignInViewModel(
            IValsanoUserManager valsanoUserManager,
            ICIApi cIApi,
            IToastProvider toastProvider,
            INavigator navigator,
            IValsanoApi valsanoApi,
            IValsanoChallengeManager challengeManager)
        {
            _userManager = valsanoUserManager;
            _ciApi = cIApi;
            _toastProvider = toastProvider;
            _navigator = navigator;
            _valsanoApi = valsanoApi;
            _challengeManager = challengeManager;

            // Wraps ForgottenPassword as a bindable command.
            ForgottenPasswordCommand = new Command(async () =>
            {
                await ForgottenPassword();
            });
            DisplayName = "Sign In";
        }

        public async Task SignIn()
        {
            // Every exit path below resets IsLoading to false.
            IsLoading = true;
          
            // A failed response carries the error text shown in the toast, and nothing is stored
            // for it.
            var signInResponse = await _ciApi.SignIn(_email, _password);
            if (!signInResponse.Success)
            {
                _toastProvider.Show(signInResponse.Error, true);
                IsLoading = false;
                return;
            }

            // Tokens are stored first, because the challenge sync needs AuthenticatedUser.
            await _userManager.SignUserIn(signInResponse.Data.AccessToken, signInResponse.Data.RefreshToken, signInResponse.Data.IdToken, signInResponse.Data.Expiry);

            // If the challenge sync fails, the user is signed out again, so a half-finished
            // sign-in is never left behind.
            var syncResponse = await _challengeManager.SyncChallenges(_userManager.AuthenticatedUser.Id, true);
            if (syncResponse.Success)
            {
                // Going back reactivates the previous screen. The settings screen re-reads the
                // sign-in status on activation, so its header switches to "Log Out".
                await _navigator.GoBack(true);
            }
            else
            {
                // The toast shows the sync result's error text.
                _toastProvider.Show(syncResponse.Error, true);
                await _userManager.SignUserOut();
            }

            // Reached after both a successful and a failed challenge sync.
            IsLoading = false;
        }

        public Task ForgottenPassword()
        {
            return Browser.OpenAsync("https://www.vendor.example/reset-password", BrowserLaunchMode.SystemPreferred);
        }

        public Task ShowPatreon()
        {
            // Like the other browser methods, it returns the launch task without awaiting it.
            return Browser.OpenAsync("https://www.patreon.com/examplecreator", BrowserLaunchMode.SystemPreferred);
        }

        public Task PatreonCreateAccount()
        {
            return Browser.OpenAsync("https://www.patreon.com/posts/111912230", BrowserLaunchMode.SystemPreferred);
        }
    }
}
