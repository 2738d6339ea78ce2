/*
 * Code-behind for a BottomSheetEx view that only loads its XAML-defined layout.
 */
using Valsano.Controls;
using Valsano.ViewModels;
using Valsano.Views;

namespace Valsano.Views;

public partial class SponsorView : BottomSheetEx
{
	public SponsorView()
	{
		InitializeComponent();
	}
}
