/*
 * A .NET MAUI content view whose layout comes from XAML compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileVolunteerView : ContentView
    {
        public ProfileVolunteerView()
        {
            // Builds the elements declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
