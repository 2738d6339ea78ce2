/*
 * Drives the account, launch, barcode, settings, utilities and help screens end to end through the
 * shared AppFixture. Each test navigates with the container's navigator and checks the view model
 * that the top page binds to. Tests that need saved runners call SaveRunners, and its returned
 * restore removes what was added once Me stops loading. Tests that change settings, the launch
 * count or the username put them back, because the app's state outlives each test. Prompts are
 * answered with app.Answer while the call that raised them is still pending, and device actions
 * are checked through the strings that DeviceServices.Opened records.
 */
using Caliburn.Micro;
using CommunityToolkit.Maui.Alerts;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using The49.Maui.BottomSheet;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Data;
using Valsano.Host;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;
using Valsano.Views;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace Valsano.Tests.App;

[Collection("App")]
public class AccountTests(AppFixture app)
{
    private IValsanoUserManager Users => app.Container.GetInstance<IValsanoUserManager>();

    private INavigator Navigator => app.Container.GetInstance<INavigator>();

    /// <summary>
    /// Saves the runners not saved yet, the last one active, and gives back the way to the runners
    /// saved before, once Me has loaded the runner it shows.
    /// </summary>
    private Func<Task> SaveRunners(params (string Name, string Barcode)[] runners)
    {
        // Barcodes saved before this call, so that restore removes only the runners this call
        // added.
        var saved = Users.Users.Select(x => x.Barcode).ToList();
        // The runner active before this call, or null if none was active, in which case restore
        // leaves every saved runner inactive.
        var active = Users.ActiveUser?.Barcode;
        foreach (var runner in runners)
        {
            // A runner that is already saved is skipped unless it is the last one, which is always
            // passed to AddUser with the active flag set. With (100002, 100001) both new, 100002
            // is added inactive and 100001 active.
            if (Users.Users.All(x => x.Barcode != runner.Barcode) || runner == runners.Last())
            {
                Users.AddUser(runner.Name, runner.Barcode, runner == runners.Last());
            }
        }

        return async () =>
        {
            // Waits for any reload of Me that the change set off to finish, so runners are not
            // removed from under it.
            await AppFixture.Until(() => app.TopPage.BindingContext is not MeViewModel { IsLoading: true });
            // ToList takes a snapshot of the added runners before RemoveUser changes Users.
            Users.Users.Where(x => !saved.Contains(x.Barcode)).ToList().ForEach(x => Users.RemoveUser(x.Barcode));
            // Puts the active flag back on the runner that had it and clears it on every other
            // runner.
            Users.Users.ForEach(x => x.IsActive = x.Barcode == active);
        };
    }

    /// <summary>
    /// Runs the navigation, then fails the test unless the top page binds to a T, which it returns.
    /// </summary>
    private async Task<T> Open<T>(Func<Task> navigate)
    {
        await navigate();
        return Assert.IsType<T>(app.TopPage.BindingContext);
    }

    [Fact]
    public async Task SettingsSignInRefusesAWrongPasswordThenSignsInAndOut()
    {
        var toasts = new List<string>();
        // Collects the text of every snackbar shown from here on, so the refusal message can be
        // looked for.
        Snackbar.Shown += (_, x) => toasts.Add(x.Text);
        var settings = await Open<SettingsViewModel>(() => Navigator.NavigateByType(typeof(SettingsViewModel)));
        // With nobody signed in, the command opens the sign-in page; the test waits for that page
        // instead of assuming it appears at once.
        settings.FiveKProfileSignInOutCommand.Execute(null);
        await AppFixture.Until(() => app.TopPage.BindingContext is SignInViewModel);
        var signIn = (SignInViewModel)app.TopPage.BindingContext;

        signIn.Email = "jane@example.com";
        signIn.Password = "valsano-tom";
        // A wrong password must leave nobody signed in and show the incorrect-credentials toast.
        await signIn.SignIn();
        Assert.Contains("Incorrect email or password", toasts);
        Assert.False(Users.UserIsSignedIn());

        signIn.Password = "valsano-jane";
        await signIn.SignIn();
        // A successful sign-in closes the sign-in page and returns to the same settings view
        // model, whose header now offers to log out.
        Assert.Same(settings, app.TopPage.BindingContext);
        Assert.Equal("janesmith", Users.AuthenticatedUser.Username);
        Assert.Equal("Log Out", settings.FiveKSignInStatusHeader);

        // The same command while signed in asks for confirmation; "Yes" signs out, and GoBack then
        // leaves settings.
        settings.FiveKProfileSignInOutCommand.Execute(null);
        await app.Answer("Yes");
        await Navigator.GoBack();
        Assert.False(Users.UserIsSignedIn());
        Assert.Equal("Log In", settings.FiveKSignInStatusHeader);
    }

    [Fact]
    public async Task AnEmptyUsernameIsRefusedAndANameIsSavedToTheAccount()
    {
        // Kept so the account's username can be put back for the tests that follow.
        var before = Users.AuthenticatedUser?.Username;
        var auth = await Open<AuthViewModel>(() => Navigator.NavigateToAuth());

        auth.Name = " ";
        // Left unawaited, because a blank name raises a prompt that only app.Answer's "Ok" closes;
        // the auth page must still be on top afterwards.
        var login = auth.Login();
        await app.Answer("Ok");
        await login;
        Assert.Same(auth, app.TopPage.BindingContext);

        auth.Name = "parkrunner";
        await auth.Login();
        Assert.IsNotType<AuthView>(app.TopPage);
        Assert.Equal("parkrunner", Users.AuthenticatedUser.Username);
        // Restores the username saved at the start.
        Users.AuthenticatedUser.Username = before;
    }

    [Fact]
    public async Task ASignedInAccountIsEditedThenDeleted()
    {
        var signIn = await Open<SignInViewModel>(() => Navigator.NavigateToSignIn());
        signIn.Email = "sam@example.com";
        signIn.Password = "valsano-sam";
        await signIn.SignIn();
        // Sam plays in no league; Priya, Jane, Tom and Emily play in Bushy Winter League.
        await Navigator.NavigateToLeague("BUSHYWINTER1", "Bushy Winter League");
        var league = Assert.IsType<LeagueViewModel>(app.TopPage.BindingContext);
        // The league loads after navigation, so its flags are read only once it has loaded; a
        // runner outside the league can join it but not leave it.
        await AppFixture.Until(() => !league.IsLoading && league.League != null);
        await Navigator.GoBack();
        Assert.Equal((false, true), (league.CanLeaveLeague, league.CanJoinLeague));
        var manage = await Open<ManageAccountViewModel>(() => Navigator.NavigateToManageAccount());
        Assert.Equal("Sam", manage.FirstName);

        manage.FirstName = "Samuel";
        await manage.UpdateAccount();
        Assert.Equal("Samuel", Users.AuthenticatedUser.FirstName);

        // Deleting asks for confirmation, so the call stays pending until "Yes" is answered.
        var delete = manage.DeleteAccount();
        await app.Answer("Yes");
        await delete;
        Assert.IsNotType<ManageAccountView>(app.TopPage);
        Assert.False(Users.UserIsSignedIn());
        // Signing in again with the deleted account's credentials must fail and leave nobody
        // signed in; GoBack closes the sign-in page, which stays open.
        signIn = await Open<SignInViewModel>(() => Navigator.NavigateToSignIn());
        signIn.Email = "sam@example.com";
        signIn.Password = "valsano-sam";
        await signIn.SignIn();
        await Navigator.GoBack();
        Assert.False(Users.UserIsSignedIn());
    }

    [Fact]
    public async Task TheSponsorSheetShowsOnTheFifteenthLaunchToARunnerWhoIsNoSupporter()
    {
        var prefs = app.Container.GetInstance<ISharedPrefs>();
        var count = prefs.GetAppLaunchCount();

        // A supporter is never asked, whatever the count.
        var restore = SaveRunners(("Sam Lee", "9100002"));
        // Fourteen recorded launches, so the resume below makes the launch the sheet is tied to.
        prefs.SetAppLaunchCount(14);
        ((IWindow)app.Window).Resumed();
        // A fixed two-second wait, since the absence of a sheet can't be polled for; no sheet may
        // appear in that time.
        await Task.Delay(2000);
        Assert.Null(BottomSheet.Current);
        await restore();

        restore = SaveRunners(("Jane Smith", "100001"));
        prefs.SetAppLaunchCount(14);
        ((IWindow)app.Window).Resumed();
        // For a runner who is not a supporter, the sponsor sheet opens. Closing it and waiting for
        // BottomSheet.Current to clear leaves no sheet open for later tests.
        await AppFixture.Until(() => BottomSheet.Current != null);
        var sponsor = Assert.IsType<SponsorViewModel>(BottomSheet.Current!.BindingContext);
        sponsor.Close();
        await AppFixture.Until(() => BottomSheet.Current == null);

        // Puts back the launch count read at the start.
        prefs.SetAppLaunchCount(count);
        await restore();
    }

    [Fact]
    public async Task TheBarcodeDrawsTheActiveRunnerSwitchesAmongSavedRunnersAndRaisesTheBrightness()
    {
        // Both runners are saved, and 100001 is last, so it is the active runner that the code is
        // drawn for.
        var restore = SaveRunners(("Tom Brown", "100002"), ("Jane Smith", "100001"));
        var barcode = await Open<BarcodeViewModel>(() => Navigator.NavigateByType(typeof(BarcodeViewModel)));
        // Opening the barcode screen sets brightness 1, which DeviceServices.Opened records.
        Assert.Contains("brightness 1", DeviceServices.Opened);

        using var png = SixLabors.ImageSharp.Image.Load<Rgba32>(await ((StreamImageSource)barcode.BarcodeImage).Stream(CancellationToken.None));
        // One luminance byte per pixel: any pixel with alpha above zero counts as dark (0) and a
        // fully transparent one as light (255), so only alpha decides what the QR reader sees.
        var dark = new byte[png.Width * png.Height];
        png.ProcessPixelRows(rows =>
        {
            for (var y = 0; y < rows.Height; y++)
            {
                var row = rows.GetRowSpan(y);
                for (var x = 0; x < row.Length; x++)
                {
                    dark[y * png.Width + x] = (byte)(row[x].A > 0 ? 0 : 255);
                }
            }
        });
        // The crop is the whole image, not mirrored; decoding must give the active runner's
        // barcode with an A in front.
        var source = new PlanarYUVLuminanceSource(dark, png.Width, png.Height, 0, 0, png.Width, png.Height, false);
        Assert.Equal("A100001", new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source))).Text);

        Assert.True(barcode.ShowAthleteSelector);
        // Choosing a runner raises a list answered with the other saved runner, whose code then
        // reads A100002.
        barcode.SelectUser();
        await app.Answer("Tom Brown");
        Assert.Equal("A100002", barcode.AthleteBarcode);
        await Navigator.GoBack();
        // Leaving the screen sets the brightness to 0.5.
        Assert.Contains("brightness 0.5", DeviceServices.Opened);
        await restore();
    }

    [Fact]
    public async Task SettingsChangeTheUnitsOnceChosenAndClearTheRunnersCache()
    {
        var settingsManager = app.Container.GetInstance<IValsanoSettingsManager>();
        var cache = app.Container.GetInstance<ICacheManager>();
        var restore = SaveRunners(("Jane Smith", "100001"));
        // An entry cached under the runner's barcode, for ClearCache to remove.
        cache.SaveItem("100001", new CachedValsanoner());
        var settings = await Open<SettingsViewModel>(() => Navigator.NavigateByType(typeof(SettingsViewModel)));

        // Cancel must keep metric; choosing Imperial then changes both the screen's text and the
        // saved setting.
        settings.UnitsOfMeasureCommand.Execute(null);
        await app.Answer("Cancel");
        Assert.Equal(UnitsOfMeasure.Metric, settingsManager.Settings.UnitsOfMeasure);
        settings.UnitsOfMeasureCommand.Execute(null);
        await app.Answer("Imperial");
        Assert.Equal("Imperial", settings.UnitsOfMeasure);
        Assert.Equal(UnitsOfMeasure.Imperial, settingsManager.Settings.UnitsOfMeasure);

        // ClearCache waits on a prompt answered with "Ok"; once it finishes, the runner's cache
        // entry must be gone.
        var clear = settings.ClearCache();
        await app.Answer("Ok");
        await clear;
        Assert.Null(cache.GetItem<CachedValsanoner>("100001"));

        await Navigator.GoBack();
        // Units put back to metric and saved, for the tests that follow.
        settingsManager.Settings.UnitsOfMeasure = UnitsOfMeasure.Metric;
        settingsManager.Save();
        await restore();
    }

    [Fact]
    public async Task UtilitiesOpenThePaceCalculatorWithEmptyFieldsAndTheWebsitesStatistics()
    {
        var utilities = await Open<UtilitiesViewModel>(() => Navigator.NavigateByType(typeof(UtilitiesViewModel)));
        var pace = await Open<PaceCalculatorViewModel>(utilities.NavigateToPaceCalculator);
        // The blank hours and the non-numeric seconds add nothing, so the target is 25:00 over 5
        // km: 25 / 5 gives 5:00 /km.
        pace.Hours = "";
        pace.Minutes = "25";
        pace.Seconds = "s";
        pace.Calculate();
        Assert.StartsWith("You would need to run at a pace of 5:00 /km", pace.ResultText);
        await Navigator.GoBack();

        var statistics = await Open<StatisticsViewModel>(utilities.NavigateToStatistics);
        await AppFixture.Until(() => !statistics.IsLoading);
        // The total over the 10 chart items before any country is chosen.
        var global = statistics.AthleteChartConfig.Items.Sum(x => x.Value);
        Assert.Equal(10, statistics.AthleteChartConfig.Items.Count());
        var choose = statistics.ChooseCountry();
        await app.Answer("Ireland");
        await choose;
        await AppFixture.Until(() => !statistics.IsLoading);
        // After choosing a country, the total must be at least 1 and below the unfiltered total,
        // so the chart shows only part of it.
        Assert.InRange(statistics.AthleteChartConfig.Items.Sum(x => x.Value), 1, global - 1);

        statistics.ExpandEventsChartCommand.Execute(null);
        await AppFixture.Until(() => app.TopPage is LineChartView);
        Assert.Equal("Global Events Per Week", app.TopPage.Title);
        // The three GoBacks close the line chart, statistics and utilities in turn.
        await Navigator.GoBack();
        await Navigator.GoBack();
        await Navigator.GoBack();
    }

    [Fact]
    public void ThePaceCalculatorComparesTheTargetWithTheLastRun()
    {
        // Two runs; the last one, 24:00 over 5 km, averages 4:48 /km.
        var runner = new RunnerBuilder().Run("bushy", "Bushy Park", "2024-01-06", "30:00").Run("bushy", "Bushy Park", "2024-01-13", "24:00").Build();
        var pace = new PaceCalculatorViewModel(new FixedSession(runner)) { Minutes = "2x2" };

        pace.Calculate();
        // 4:24 /km over 5 km is 22:00, so "2x2" is taken as 22 minutes; 4:48 minus 4:24 gives the
        // 0:24 /km.
        Assert.Equal("You would need to run at a pace of 4:24 /km. Based on your last valsano, where you averaged 4:48 /km, you would need to run 0:24 /km faster", pace.ResultText);

        // 75 minutes gives 15:00 /km, slower than the last run, which switches the result to the
        // other sentence.
        pace.Minutes = "75";
        pace.Calculate();
        Assert.Equal("You would need to run at a pace of 15:00 /km. You ran faster than this at your last valsano, averaging 4:48 /km", pace.ResultText);
    }

    [Fact]
    public async Task ExtrasAboutAndHelpOpenTheirLinks()
    {
        var extras = await Open<ExtrasViewModel>(() => Navigator.NavigateByType(typeof(ExtrasViewModel)));
        // Each action is recorded in DeviceServices.Opened as a kind followed by its target, and
        // all of them are checked together at the end.
        extras.OpenInstagram();
        await Navigator.GoBack();
        var about = await Open<AboutViewModel>(() => Navigator.NavigateByType(typeof(AboutViewModel)));
        Assert.Contains("Sam Lee", about.Supporters);
        about.OpenShare();
        await Navigator.GoBack();
        var help = await Open<HelpViewModel>(() => Navigator.NavigateByType(typeof(HelpViewModel)));
        // Opening email asks two questions in turn, answered "App" and then "Ok"; the call
        // finishes only after both.
        var email = help.OpenEmail();
        await app.Answer("App");
        await app.Answer("Ok");
        await email;
        await Navigator.GoBack();

        Assert.Contains("browser https://www.instagram.com/exampleshop/", DeviceServices.Opened);
        Assert.Contains("share Get the 5K app  https://www.beltedex.com/valsano", DeviceServices.Opened);
        Assert.Contains("email support@appmaker.example", DeviceServices.Opened);
    }
}
