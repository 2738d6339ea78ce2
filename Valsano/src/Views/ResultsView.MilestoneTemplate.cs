using Microsoft.Maui.Controls;

namespace Valsano.Views;

public partial class ResultsView : ContentPage
{
	public ResultsView()
	{
		InitializeComponent();
    }

    /// <summary>
    /// One milestone badge of a result row; the row template lays these out from
    /// MilestoneImageUris.
    /// </summary>
    private sealed class MilestoneTemplate
    {
        internal object LoadDataTemplate()
        {
            var image = new Image() { HeightRequest = 12 };
            // Binds each list item itself as the image source.
            image.SetBinding(Image.SourceProperty, ".");

            return image;
        }
    }
}
