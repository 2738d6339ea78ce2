/*
 * Code-behind for a MAUI content view whose XAML is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventVolunteerView : ContentView
    {
        public EventVolunteerView()
        {
            // Builds the XAML-defined children; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
