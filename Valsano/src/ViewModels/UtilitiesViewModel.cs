/*
 * Tab screen of utility links. Three methods forward to pages through _navigator, and two open web
 * pages with Browser.OpenAsync. Name and Icon are constants that can be read without an instance,
 * and Name also becomes the DisplayName.
 */
using Valsano.Core.Framework;
using Caliburn.Micro;
using Microsoft.Maui.ApplicationModel;
using System.Threading.Tasks;

namespace Valsano.ViewModels;

public class UtilitiesViewModel : Screen
{
    private readonly INavigator _navigator;
    public const string Name = "Utilities";
    public const string Icon = "home_repair_service_dark.png";

    public UtilitiesViewModel(INavigator navigator)
    {
        _navigator = navigator;
        DisplayName = Name;
    }

    public async Task NavigateToSpecialEvents()
    {
        await _navigator.NavigateToSpecialEvents();
    }

    public async Task NavigateToPaceCalculator()
    {
        await _navigator.NavigateToPaceCalculator();
    }
    
    public async Task NavigateToStatistics()
    {
        await _navigator.NavigateToStatistics();
    }

    public async Task AddFreedomRun()
    {
        await Browser.OpenAsync("https://www.valsano.com/profile/freedom");
    }

    public async Task AddNotValsano()
    {
        await Browser.OpenAsync("https://www.valsano.com/profile/notvalsano");
    }
}
