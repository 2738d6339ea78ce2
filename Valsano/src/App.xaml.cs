/*
 * Builds the app's root page: a CNavigationPage wrapping a new Shell.
 */
using Caliburn.Micro.Maui.Controls;

namespace Valsano;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();

        MainPage = new CNavigationPage(new Shell());
    }
}
