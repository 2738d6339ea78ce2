/*
 * Code-behind for a XAML-compiled Xamarin.Forms page; constructing it only builds the page's
 * markup-declared content.
 */
namespace Valsano.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AddRunView : global::Xamarin.Forms.ContentPage {
        
        public AddRunView() {
            // Defined in the XAML-generated partial; skipping it leaves the page without its
            // declared elements.
            this.InitializeComponent();
        }
    }
}
