/*
 * Backs a screen where a signed-in user reports an item with a text message. The caller sets
 * ItemId and Type, and the view binds Message and IsLoading, whose setters raise change
 * notifications. Submit checks the trimmed text and then the sign-in, sends one report request
 * through the API, and then either shows a toast and navigates back or shows the returned error.
 */
using Caliburn.Micro;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;

namespace Valsano.ViewModels;

public class ReportViewModel : Screen
{
    private readonly IValsanoApi _valsanoApi;
    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoUserManager _userManager;
    private readonly IToastProvider _toastProvider;
    private readonly INavigator _navigator;

    public string Message
    {
        get => _message;
        set
        {
            _message = value;
            NotifyOfPropertyChange(() => Message);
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

    /// <summary>
    /// ItemId and Type are copied into the request as they stand; Submit does not check them.
    /// </summary>
    public string ItemId { get; set; }

    public string Type { get; set; }
    private string _message;
    private bool _isLoading;

    public ReportViewModel(IValsanoApi valsanoApi, 
        IDialogProvider dialogProvider, 
        IValsanoUserManager userManager,
        IToastProvider toastProvider,
        INavigator navigator)
    {
        _valsanoApi = valsanoApi;
        _dialogProvider = dialogProvider;
        _userManager = userManager;
        _toastProvider = toastProvider;
        _navigator = navigator;
        // Sets the screen title that Caliburn's Screen exposes for display.
        DisplayName = "Report Item";
    }

    /// <summary>
    /// Validates the trimmed text and shows an alert instead of sending when it is invalid.
    /// </summary>
    public async Task Submit()
    {
        var message = Message?.Trim();
        // After trimming, the length must be 1 to 1500; so "  hi  " counts 2 characters and
        // whitespace only is refused.
        if (string.IsNullOrWhiteSpace(message) || message.Length is < 1 or > 1500)
        {
            await _dialogProvider.ShowAlert("Please Correct", "Message must be between 1 and 1500 characters long", "Ok");
        }
        else if (_userManager.AuthenticatedUser == null)
        {
            await _dialogProvider.ShowAlert("Please Sign In", "You must be signed in to report an item", "Ok");
        }
        else
        {
            // IsLoading stays true across the API call and, on success, across GoBack, and is
            // reset afterwards in both outcomes.
            IsLoading = true;
            var request = new ReportReviewRequest
            {
                Type = Type, ItemId = ItemId, Message = message, UserId = _userManager.AuthenticatedUser.Id
            };
            var result = await _valsanoApi.ReportItem(request);
            if (result.Success)
            {
                _toastProvider.Show("Report submitted");
                // Leaves the screen only on success; after a failure the text stays for another
                // try.
                await _navigator.GoBack(true);
            }
            else
            {
                // Unlike the success toast, this one passes true as the second argument alongside
                // the API's error text.
                _toastProvider.Show(result.Error, true);
            }
            IsLoading = false;
        }
    }
}
