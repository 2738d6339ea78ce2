/*
 * Constructs the profile page, a TabbedPageEx, loading its declared content through
 * InitializeComponent.
 */
using Valsano.Controls;

namespace Valsano.Views;

public partial class ProfileView : TabbedPageEx
{
	public ProfileView()
	{
		InitializeComponent();
    }
}
