/*
 * Exercises saved runners and profile pages through the shared app. It covers searching by
 * barcode, choosing a runner on the users page, removing the active runner from settings, a
 * profile's follow action, its filter and sort prompts, and a barcode with no runner. Each call
 * that raises a prompt runs as a task while app.Answer picks an option, and is then awaited.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Host;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;

namespace Valsano.Tests.App;

[Collection("App")]
public class ProfileTests(AppFixture app)
{
    [Fact]
    public async Task SavedRunnersAreAddedByBarcodeSwitchedAndRemoved()
    {
        var users = app.Container.GetInstance<IValsanoUserManager>();
        var navigator = app.Container.GetInstance<INavigator>();

        // Searches for one barcode, picks its single result and waits for Me to load. Single fails
        // if the search finds none or more than one.
        async Task Choose(string barcode)
        {
            await navigator.NavigateToUsers(true);
            var search = Assert.IsType<UsersViewModel>(app.TopPage.BindingContext);
            search.BarcodeOrName = barcode;
            await search.SearchUser();
            await search.UserChosen(Assert.Single(search.SearchResults));
            // Back on Me, as a runner would, until it has loaded the chosen runner.
            await AppFixture.Until(() => app.TopPage.BindingContext is MeViewModel { IsLoading: false });
        }

        // A barcode with no runner sets NoResults and leaves nothing to choose.
        await navigator.NavigateToUsers(true);
        var nobody = Assert.IsType<UsersViewModel>(app.TopPage.BindingContext);
        nobody.BarcodeOrName = "999999";
        await nobody.SearchUser();
        Assert.True(nobody.NoResults);
        await navigator.GoBack();

        await Choose("A100002");
        // Choosing a second runner makes her active, while the runner chosen first stays saved but
        // inactive.
        await Choose("100001");
        Assert.Equal("Jane Smith", users.ActiveUser.Name);
        // Pulled down, Me shows her newest run, Bushy Park #79: second overall and first of the women.
        await Assert.IsType<MeViewModel>(app.TopPage.BindingContext).LoadRecentResults();
        // Display.Draw renders the window as text; carriage returns are dropped so the match holds
        // whatever line endings the platform uses.
        Assert.Contains("Position:\n    2\n    Gender Position:\n    /1\n", Display.Draw(app.Window).Text.Replace("\r", ""));
        Assert.Contains(users.Users, x => x.Name == "Tom Brown" && !x.IsActive);

        await navigator.NavigateByType(typeof(SettingsViewModel));
        // Answering "Yes" removes the active runner, so afterwards there is no active user and her
        // saved entry is gone.
        Assert.IsType<SettingsViewModel>(app.TopPage.BindingContext).BarcodeCommand.Execute(null);
        await app.Answer("Yes");
        Assert.Null(users.ActiveUser);
        Assert.DoesNotContain(users.Users, x => x.Barcode == "100001");

        // Choosing a saved runner makes the one saved entry active instead of adding another.
        await Choose("100002");
        // Single with this predicate fails if a second entry for 100002 was added, which shows the
        // saved entry was reused.
        Assert.Equal("100002", Assert.Single(users.Users, x => x.Barcode == "100002" && x.IsActive).Barcode);
    }

    [Fact]
    public async Task TheProfileShowsItsTabsFiltersAndSortsThemAndFollowsTheRunner()
    {
        var users = app.Container.GetInstance<IValsanoUserManager>();
        var navigator = app.Container.GetInstance<INavigator>();
        // The profile opens as a page of tabs: the top page is the summary tab, and its parent
        // page's binding context is the profile that holds all the tabs.
        await navigator.NavigateToProfile("Priya Patel", "100003");
        var summary = Assert.IsType<ProfileSummaryViewModel>(app.TopPage.BindingContext);
        var profile = Assert.IsType<ProfileViewModel>(((Page)app.TopPage.Parent).BindingContext);
        // Waits until the summary has its barcode and has finished loading before the test reads
        // or acts on it.
        await AppFixture.Until(() => summary.Barcode != null && !summary.IsLoading);

        // Following saves the runner without making her active, and CanFollow turns false so she
        // cannot be followed twice.
        summary.Follow();
        Assert.Contains(users.Users, x => x.Barcode == "100003" && !x.IsActive);
        Assert.False(summary.CanFollow);

        var activities = profile.Items.OfType<ProfileRecentViewModel>().Single();
        // Activating the tab is what loads its activities.
        await profile.ActivateItemAsync(activities);
        // Sorting asks for a filter first.
        var unsorted = activities.SortBy();
        await app.Answer("Ok");
        await unsorted;
        var filtering = activities.FilterBy();
        await app.Answer("Volunteers");
        await filtering;
        Assert.All(activities.Activities, x => Assert.Equal(Valsano.Common.EventType.Volunteer, x.EventType));
        var sorting = activities.SortBy();
        await app.Answer("Role");
        await sorting;
        Assert.Equal(activities.Activities.Select(x => x.Role).Order(), activities.Activities.Select(x => x.Role));
        // After filtering, fewer activities are shown than TotalActivities counts.
        Assert.True(activities.Activities.Count < activities.TotalActivities);

        var events = profile.Items.OfType<ProfileEventViewModel>().Single();
        var byRuns = events.SortBy();
        await app.Answer("Most Runs");
        await byRuns;
        Assert.True(events.EventSummaries.Count > 1);
        // "Most Runs" orders event summaries by run count, largest first.
        Assert.Equal(events.EventSummaries.Select(x => x.Runs).OrderDescending(), events.EventSummaries.Select(x => x.Runs));
        await navigator.GoBack();
    }

    [Fact]
    public async Task AProfileOfAnUnknownBarcodeShowsNoData()
    {
        await app.Container.GetInstance<INavigator>().NavigateToProfile("Nobody", "999999");
        var summary = Assert.IsType<ProfileSummaryViewModel>(app.TopPage.BindingContext);
        await AppFixture.Until(() => summary.Barcode != null && !summary.IsLoading);

        // No runner has this barcode, so once loading ends the summary reports NoData.
        Assert.True(summary.NoData);
        await app.Container.GetInstance<INavigator>().GoBack();
    }
}
