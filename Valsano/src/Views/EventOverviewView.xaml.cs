/*
 * Page code-behind whose constructor only loads its XAML-defined layout.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class EventOverviewView : ContentPage
{
    public EventOverviewView()
    {
        InitializeComponent();
    }
}
