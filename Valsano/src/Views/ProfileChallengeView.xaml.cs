/*
 * Code-behind for a XAML ContentView whose constructor only builds the markup-defined UI.
 */
using Valsano.Common;
using Valsano.Models;
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class ProfileChallengeView : ContentView
{
	public ProfileChallengeView()
	{
		InitializeComponent();
	}
}
