/*
 * Declares a MAUI page whose layout comes from a XAML file compiled at build time.
 */
namespace Valsano.Views {
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Views/EventSurveyView.xaml")]
    public partial class EventSurveyView : global::Microsoft.Maui.Controls.ContentPage {
        
        public EventSurveyView() {
            // Builds the controls declared in the XAML; it must run before any of them are used.
            this.InitializeComponent();
        }
    }
}
