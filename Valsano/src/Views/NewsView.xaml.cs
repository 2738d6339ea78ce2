#pragma warning disable IDE0051
using Microsoft.Maui.Controls.Xaml;
using Valsano.ViewModels;

namespace Valsano.Views;
/// <summary>
/// View for latest news
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewsView : ContentPage
{
    /// <summary>
    /// Constructor
    /// </summary>
    public NewsView()
    {
        // Builds the page from the compiled XAML; must run before any named element is accessed.
        InitializeComponent();
    }
}
