/*
 * Backs the About screen: the constructor reads the app version and builds a supporter string
 * once, and the public methods are actions that open the store rating page, open one of two web
 * pages in the system browser, or open the platform share sheet.
 */
using Caliburn.Micro;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Valsano.Common.Extensions;
using Valsano.Core.Managers;
using Valsano.Framework;

namespace Valsano.ViewModels;

public class AboutViewModel : Screen
{
    public const string Name = "About";
    public const string Icon = "info_dark.png";

    private readonly IAppRating _appRating;
    private readonly ISupporterManager _patreonManager;

    public string VersionNumber { get; set; }
    public string Supporters { get; set; }

    public AboutViewModel(IAppRating appRating,
        ISupporterManager patreonManager)
    {
        _appRating = appRating;
        _patreonManager = patreonManager;

        DisplayName = Name;
        VersionNumber = AppInfo.VersionString;

        // Supporter names are read from the manager only at construction and passed through
        // Shuffle before joining, so their order can differ between instances; an empty list gives
        // an empty string.
        var supporters = _patreonManager.Patreons.Select(x => x.Name).ToList();
        supporters.Shuffle();
        Supporters = string.Join(", ", supporters);
    }

    public void OpenStore()
    {
        _appRating.ShowAppStoreRatingPage();
    }

    public void OpenPatreon()
    {
        try
        {
            // The returned task is discarded, so the method returns before the browser opens, and
            // the catch only sees exceptions raised before the call returns.
            _ = Browser.Default.OpenAsync(
                "https://www.patreon.com/examplerunnerapp",
                BrowserLaunchMode.SystemPreferred);
        }
        catch
        {
        }
    }

    public void OpenX()
    {
        try
        {
            _ = Browser.Default.OpenAsync(
                "https://x.com/BelteDex",
                BrowserLaunchMode.SystemPreferred);
        }
        catch
        {
        }
    }

    public void OpenShare()
    {
        var request = new ShareTextRequest()
        {
            Uri = "https://www.beltedex.com/valsano",
            Title = "Get the 5K app"
        };

        Share.Default.RequestAsync(request);
    }
}
