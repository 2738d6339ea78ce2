/*
 * Offers support routes. OpenEmail first asks whether a query concerns the app, then either opens
 * the organiser's request page in the browser or composes a support email prefilled with device
 * and app details. OpenIssuesPage, run by IssuesCommand, opens the issues page in the browser.
 */
using Caliburn.Micro;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using System.Windows.Input;

namespace Valsano.ViewModels;

public class HelpViewModel : Screen
{
    #region Fields

    public const string Name = "Help";
    public const string Icon = "help_dark.png";

    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoUserManager _userManager;
    #endregion

    #region Properties

    public ICommand IssuesCommand { get; set; }
    #endregion

    #region Constructors
    public HelpViewModel(IDialogProvider dialogProvider,
        IValsanoUserManager userManager)
    {
        _dialogProvider = dialogProvider;
        _userManager = userManager;

        DisplayName = Name;

        IssuesCommand = new Command(async () => await OpenIssuesPage());
    }
    #endregion

    #region Api
    public async Task OpenEmail()
    {
        var isAppQuery = await _dialogProvider.ShowAlert("Notice",
            "Please note that we are not valsano. If your query is about the app please choose the \"app\" option below, otherwise choose \"valsano\" to be redirected to their website",
            "Valsano",
            "App");
        
        // A false result means the "Valsano" button, which goes to the organiser's request form
        // instead of email.
        if(!isAppQuery)
        {
            // The organiser route returns right after the browser call, so neither the email
            // notice nor the email follows.
            await Microsoft.Maui.ApplicationModel.Browser.OpenAsync(@"https://support.valsano.com/hc/en-us/requests/new", Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
            return;
        }


        // This second notice is awaited before the email is composed, and its result is not used.
        await _dialogProvider.ShowAlert("Notice",
            "Please note we are unable to respond to @btinternet addresses", "Ok");

        try
        {
            var message = new Microsoft.Maui.ApplicationModel.Communication.EmailMessage
            {
                To = new List<string> { "support@appmaker.example" }
            };
            // The body lists the app version, the platform with its OS version, and the device
            // maker and model. When a user is active it also gives that user's barcode prefixed
            // with A. All of this sits between two rows of asterisks.
            message.Body = $"************\n" +
                $"PLEASE DON'T REMOVE\n" +
                $"5k {Microsoft.Maui.ApplicationModel.AppInfo.VersionString}\n" +
                $"{Microsoft.Maui.Devices.DeviceInfo.Platform} {Microsoft.Maui.Devices.DeviceInfo.VersionString}\n" +
                $"{Microsoft.Maui.Devices.DeviceInfo.Manufacturer} {Microsoft.Maui.Devices.DeviceInfo.Model}" +
                $"{(_userManager.ActiveUser != null ? $"\nA{_userManager.ActiveUser.Barcode}" : string.Empty)}" +
                $"\n************";
            await Microsoft.Maui.ApplicationModel.Communication.Email.ComposeAsync(message);
        }
        catch
        {
            // Any exception from building or composing the email falls back to the contact page in
            // the browser; an exception from this call is not caught here.
            await Microsoft.Maui.ApplicationModel.Browser.OpenAsync(@"https://www.appmaker.example/contact-us/", Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
        }
    }
    #endregion

    #region Private
    private async Task OpenIssuesPage()
    {
        try
        {
            // Exceptions are swallowed, so a failure to open the browser leaves no message.
            await Microsoft.Maui.ApplicationModel.Browser.OpenAsync(
                @"https://www.appmaker.example/valsano/issues",
                Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
        }
        catch {  }
    }
    #endregion
}
