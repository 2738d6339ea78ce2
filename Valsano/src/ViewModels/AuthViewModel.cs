/*
 * Creates or renames the user profile. Login checks the typed name, then asks the user manager to
 * run either an update call or a create call against the API. It navigates back on success or
 * shows the error as a toast. IsLoading is true while the request runs.
 */
using Caliburn.Micro;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;

namespace Valsano.ViewModels;

public class AuthViewModel : Screen
{
    private const int MaxNameLength = 60;

    private string _name;
    private bool _isLoading;

    private readonly INavigator _navigationService;
    private readonly IValsanoUserManager _valsanoUserManager;
    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoApi _valsanoApi;

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
            NotifyOfPropertyChange(() => Name);
        }
    }

    public bool IsLoading
    {
        get
        {
            return _isLoading;
        }
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
        }
    }

    public IToastProvider ToastProvider { get; private set; }

    public AuthViewModel(INavigator navigationService,
        IValsanoUserManager valsanoUserManager,
        IToastProvider toastProvider,
        IDialogProvider dialogProvider,
        IValsanoApi valsanoApi)
    {
        _navigationService = navigationService;
        _valsanoUserManager = valsanoUserManager;
        _dialogProvider = dialogProvider;
        _valsanoApi = valsanoApi;

        ToastProvider = toastProvider;

        DisplayName = "Create Profile";
    }

    public async Task Login()
    {
        // A whitespace-only name, or one of 61 characters or more, is refused with an alert, and
        // IsLoading is never set.
        if (string.IsNullOrWhiteSpace(Name) || Name.Length > MaxNameLength)
        {
            await _dialogProvider.ShowAlert("Please Correct", $"Name must not be empty and cannot be longer than {MaxNameLength} characters", "Ok");
            return;
        }

        IsLoading = true;

        // The request is passed as a delegate, with the name alongside, so the manager runs it. A
        // user who is already authorised gets UpdateUser on the authenticated user's Id; otherwise
        // CreateUser makes a new user.
        var response = await _valsanoUserManager
            .CreateOrUpdateAuthenticatedUser(
                () =>
                _valsanoUserManager.UserIsAuthorised() ?
                _valsanoApi.UpdateUser(
                    _valsanoUserManager.AuthenticatedUser.Id,
                    new UpdateUserRequest()
                    {
                        Username = Name
                    })
                :
                _valsanoApi.CreateUser(
                    new CreateUserRequest()
                    {
                        Username = Name
                    }),
                Name
                );

        if (response.Success)
        {
            await _navigationService.GoBack(true);
        }
        else
        {
            ToastProvider.Show(response.Error, true);
        }

        // IsLoading is reset after both outcomes, so a failed attempt leaves the form usable for a
        // retry.
        IsLoading = false;
    }
}
