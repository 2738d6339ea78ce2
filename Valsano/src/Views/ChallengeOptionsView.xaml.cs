/*
 * Page code whose constructor just builds the layout declared in its XAML.
 */
using Valsano.ViewModels;
using Caliburn.Micro;
using CommunityToolkit.Maui.Extensions;

namespace Valsano.Views;

public partial class ChallengeOptionsView : ContentPage
{
	public ChallengeOptionsView()
	{
		InitializeComponent();
	}
}
