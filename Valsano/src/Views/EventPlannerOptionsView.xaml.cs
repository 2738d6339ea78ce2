/*
 * A content page whose constructor only builds its compiled XAML layout.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)] 
public partial class EventPlannerOptionsView : ContentPage
{
    public EventPlannerOptionsView()
    {
        InitializeComponent();
    }
}
