/*
 * Checks the app as AppFixture starts it. The window shows Home as a flyout page whose detail is a
 * navigation page with Me on it and whose menu lists Settings and About. The startup has already
 * loaded event locations, supporters and stats from the server.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Core.Managers;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;
using Valsano.Views;

namespace Valsano.Tests.App;

[Collection("App")]
public class AppStartTests(AppFixture app)
{
    [Fact]
    public void TheAppStartsOnHomeWithTheMeScreenAndTheMenu()
    {
        var home = Assert.IsType<HomeView>(app.Window.Page);
        Assert.IsType<HomeViewModel>(home.BindingContext);
        var detail = Assert.IsType<NavigationPage>(home.Detail);
        Assert.IsType<MeViewModel>(Assert.IsType<MeView>(detail.CurrentPage).BindingContext);

        var menu = Assert.IsType<MainMenuView>(home.Flyout);
        // The menu entries are the display names of the FlyoutViewModel items in the single
        // CollectionView in the menu's visual tree.
        var entries = menu.GetVisualTreeDescendants().OfType<CollectionView>().Single().ItemsSource.Cast<FlyoutViewModel>().Select(x => x.DisplayName);
        Assert.Contains("Settings", entries);
        Assert.Contains("About", entries);
    }

    [Fact]
    public void TheAppsStartLoadsEventsSupportersAndStatsFromTheServer()
    {
        var locations = app.Container.GetInstance<IValsanoLocationManager>();

        Assert.True(locations.GetLocation("bushy").Stats.RunNumberAvailable);
        Assert.NotEqual(DateTime.MinValue, locations.LastStatsRefreshDate);
        Assert.True(app.Container.GetInstance<ISupporterManager>().IsPatreon("9100001"));
        Assert.NotEmpty(app.Container.GetInstance<IStatsManager>().Stats.ValsanoTotals);
    }
}
