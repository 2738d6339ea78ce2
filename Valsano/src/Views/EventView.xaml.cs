/*
 * Code-behind whose constructor builds the view from its compiled XAML markup.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EventView
{
    public EventView()
    {
        InitializeComponent();
    }
}
