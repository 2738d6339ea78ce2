/*
 * Page whose markdown control opens tapped links in the system browser.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class NewsItemView : ContentPage
{
	public NewsItemView()
	{
		InitializeComponent();

		// The command parameter is the tapped link, converted to a string.
		MarkDown.LinkCommand = new Command((url) =>
		{
			try
			{
				Browser.OpenAsync(url.ToString());
			}
			catch { }
		});
	}
}
