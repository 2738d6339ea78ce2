/*
 * Page code-behind whose constructor only builds the layout declared in its XAML.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class SubscribeToChallengeView : ContentPage
{
    public SubscribeToChallengeView()
	{
		InitializeComponent();
	}
}
