/*
 * Sets up the result summary page and binds it to its view model, but only when user settings
 * exist.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class ResultSummaryView : ContentPage
{
	public ResultSummaryView()
	{
		InitializeComponent();
		if (UserSettings.Current is null)
		{
			return;
		}

        // The ??= operator keeps any ViewModel already set, and fetches one from the container
        // only when it is null.
        this.BindingContext = this.ViewModel ??= APBootstrapper.Current.Container.GetInstance<ResultSummaryViewModel>();
    }


}
