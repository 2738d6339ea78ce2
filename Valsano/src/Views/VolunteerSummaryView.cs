/*
 * A MAUI content page whose XAML layout is compiled at build time.
 */
namespace Valsano.Views {
    
    
    [Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class VolunteerSummaryView : global::Microsoft.Maui.Controls.ContentPage {
        
        public VolunteerSummaryView() {
            // Builds the page's controls from its XAML before the page is used.
            this.InitializeComponent();
        }
    }
}
