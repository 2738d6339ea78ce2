using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Valsano.Host;
using Valsano.ViewModels;
using Valsano.Views;

namespace Valsano.Tests.App;

[Collection("App")]
public class AppStartTests
{
    [Fact]
    public void TheAppStartsOnHomeWithTheMeScreenAndTheMenu()
    {
        var window = Phone.Start(Directory.CreateTempSubdirectory("valsano-app").FullName, Path.Combine(AppContext.BaseDirectory, "Raw"), new Location(51.41, -0.34));

        var home = Assert.IsType<HomeView>(window.Page);
        Assert.IsType<HomeViewModel>(home.BindingContext);
        var detail = Assert.IsType<NavigationPage>(home.Detail);
        Assert.IsType<MeViewModel>(Assert.IsType<MeView>(detail.CurrentPage).BindingContext);

        var menu = Assert.IsType<MainMenuView>(home.Flyout);
        var entries = menu.GetVisualTreeDescendants().OfType<CollectionView>().Single().ItemsSource.Cast<FlyoutViewModel>().Select(x => x.DisplayName);
        Assert.Contains("Settings", entries);
        Assert.Contains("About", entries);
    }
}
