/*
 * Code-behind for a XAML page compiled at build time, whose constructor only builds the page from
 * its markup.
 */
namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventAgeCategoryRecordsView : ContentPage
    {
        public EventAgeCategoryRecordsView()
        {
            InitializeComponent();
        }
    }
}
