/*
 * Tab screen with two actions that open fixed web pages in the system browser. Name is both the
 * public constant and the title set in the constructor, and Icon is a constant alongside it.
 */
using Caliburn.Micro;
using Microsoft.Maui.ApplicationModel;

namespace Valsano.ViewModels;

public class ExtrasViewModel : Screen
{
    public const string Name = "Extras";
    public const string Icon = "open_in_new_dark.png";

    public void OpenBreakoutSite()
    {
        try
        {
            Browser.OpenAsync("https://www.appmaker.example/breakout");
        }
        catch
        {
        }
    }

    public void OpenInstagram()
    {
        try
        {
            Browser.OpenAsync("https://www.instagram.com/exampleshop/");
        }
        catch
        {
        }
    }

    public ExtrasViewModel()
    {
        DisplayName = Name;
    }
}
