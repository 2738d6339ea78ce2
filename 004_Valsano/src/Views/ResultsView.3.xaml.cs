using Microsoft.Maui.Controls;

namespace Valsano.Views;

public partial class ResultsView : ContentPage
{
	public ResultsView()
	{
		InitializeComponent();
        // headerList exists only after InitializeComponent.
        headerList.ItemTemplate = new DataTemplate(() =>
        {
            var image = new Image() { HeightRequest = 12 };
            // Binds each list item itself as the image source.
            image.SetBinding(Image.SourceProperty, ".");

            return image;
        });
    }
}
