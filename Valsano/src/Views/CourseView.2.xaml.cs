/*
 * Binds the page to a new course view model and opens that model's map URL in the system browser
 * on button click, logging failures instead of throwing.
 */
using System.Diagnostics;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CourseView : ContentPage
{
	public CourseView()
	{
		InitializeComponent();
        BindingContext = new ViewModels.CourseViewModel();

    }

    async void MapButton_Clicked(object sender, System.EventArgs e)
    {
        try
        {
            // A null or malformed MapUrl throws here and is caught below, so the click only logs.
            Uri uri = new Uri(ViewModel.MapUrl);
            await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"Unable to launch browser: {ex.Message}");
        }
    }
    private ViewModels.CourseViewModel ViewModel => BindingContext as ViewModels.CourseViewModel;
}
