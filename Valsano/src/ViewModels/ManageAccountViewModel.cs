/*
 * Lets the signed-in user edit or delete their account. Activation copies email, username, names
 * and initials from the user manager's AuthenticatedUser into bindable properties. UpdateAccount
 * and DeleteAccount send their request and, on a 401, refresh tokens through the user manager and
 * resend once; a failure shows an error toast. A successful update fetches fresh tokens and signs
 * the user in again with them, and a successful delete signs the user out and navigates back.
 * IsLoading is true while a request runs and is cleared before each return that follows one.
 */
using System.Net;

using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;
using Valsano.Core.Models.Responses;

namespace Valsano.ViewModels;

public class ManageAccountViewModel : Screen
{
    private string _email;
    private string _username;
    private string _firstName;
    private string _lastName;
    private string _avatarText;
    private bool _isLoading;

    /// <summary>
    /// Displayed but not sent: MakeUpdateAccountRequest carries only Username, FirstName and
    /// LastName, so a changed Email has no effect on the request.
    /// </summary>
    public string Email
    {
        get => _email;
        set
        {
            _email = value;
            NotifyOfPropertyChange(() => Email);
        }
    }

    public string Username
    {
        get => _username;
        set
        {
            _username = value;
            NotifyOfPropertyChange(() => Username);
        }
    }

    public string FirstName
    {
        get => _firstName;
        set
        {
            _firstName = value;
            NotifyOfPropertyChange(() => FirstName);
        }
    }

    public string LastName
    {
        get => _lastName;
        set
        {
            _lastName = value;
            NotifyOfPropertyChange(() => LastName);
        }
    }

    public string AvatarText
    {
        get => _avatarText;
        set
        {
            _avatarText = value;
            NotifyOfPropertyChange(() => AvatarText);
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

    private readonly IValsanoUserManager _userManager;
    private readonly ICIApi _ciApi;
    private readonly IToastProvider _toastProvider;
    private readonly IDialogProvider _dialogProvider;
    private readonly INavigator _navigator;

    public ManageAccountViewModel(IValsanoUserManager userManager,
        ICIApi ciApi,
        IToastProvider toastProvider,
        IDialogProvider dialogProvider,
        INavigator navigator)
    {
        _userManager = userManager;
        _ciApi = ciApi;
        _toastProvider = toastProvider;
        _dialogProvider = dialogProvider;
        _navigator = navigator;

        DisplayName = "Manage Account";
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        Email = _userManager.AuthenticatedUser.Email;
        Username = _userManager.AuthenticatedUser.Username;
        FirstName = _userManager.AuthenticatedUser.FirstName;
        LastName = _userManager.AuthenticatedUser.LastName;
        AvatarText = _userManager.GetInitials();

        return base.OnActivateAsync(cancellationToken);
    }

    public async Task UpdateAccount()
    {
        IsLoading = true;

        var response = await MakeUpdateAccountRequest();

        // There is only one retry; the second response is not checked for 401 again, and any
        // failure falls through to the error toast below.
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            await _userManager.RefreshTokens();

            response = await MakeUpdateAccountRequest();
        }

        if (!response.Success)
        {
            _toastProvider.Show(response.Error, true);

            IsLoading = false;

            return;
        }

        // The update has already succeeded at this point. New tokens are fetched with the stored
        // refresh token and, if that works, the user is signed in again with them. The success
        // toast follows whether or not this refresh succeeded.
        var refreshResponse = await _ciApi.RefreshTokens(_userManager.AuthenticatedUser.Tokens.RefreshToken);

        if (refreshResponse.Success)
        {
            await _userManager.SignUserIn(
                    refreshResponse.Data.AccessToken,
                    refreshResponse.Data.RefreshToken,
                    refreshResponse.Data.IdToken,
                    refreshResponse.Data.Expiry
                );
        }

        _toastProvider.Show("Account updated", false);

        IsLoading = false;
    }

    public async Task DeleteAccount()
    {
        // Nothing happens unless ShowAlert returns true, and the busy flag is set only after that
        // confirmation.
        if (await _dialogProvider.ShowAlert("Alert", "Deleting your account is permenant and cannot be undone. Are you sure you want to continue?", "No", "Yes"))
        {
            IsLoading = true;

            var response = await MakeDeleteAccountRequest();

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                await _userManager.RefreshTokens();

                response = await MakeDeleteAccountRequest();
            }

            if (!response.Success)
            {
                _toastProvider.Show(response.Error, true);

                IsLoading = false;

                return;
            }

            // Local sign-out runs before IsLoading is cleared and before navigating back, so the
            // previous screen is reached with no user signed in.
            await _userManager.SignUserOut();

            IsLoading = false;

            _toastProvider.Show("Account deleted", false);

            await _navigator.GoBack(true);
        }
    }

    /// <summary>
    /// The request is built on each call, so a retry reads AuthenticatedUser and GetAccessToken
    /// again after RefreshTokens instead of reusing the first request's token.
    /// </summary>
    Task<ValsanoApiResponse<object>> MakeUpdateAccountRequest()
    {
        return _ciApi.UpdateAccount(_userManager.AuthenticatedUser.Id, new UpdateUserRequest
        {
            Username = Username,
            FirstName = FirstName,
            LastName = LastName,
        }, _userManager.AuthenticatedUser.GetAccessToken());
    }

    Task<ValsanoApiResponse<object>> MakeDeleteAccountRequest()
    {
        return _ciApi.DeleteAccount(_userManager.AuthenticatedUser.Id, _userManager.AuthenticatedUser.GetAccessToken());
    }
}
