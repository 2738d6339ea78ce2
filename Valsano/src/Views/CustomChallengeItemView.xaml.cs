using System.Runtime.CompilerServices;

using Valsano.Controls;

using The49.Maui.BottomSheet;

namespace Valsano.Views;

/// <summary>
/// A bottom sheet that allows the runner to add an item to
/// the custom challenge during its creation.
/// </summary>
public partial class CustomChallengeItemView : BottomSheetEx
{
	/// <summary>
	/// Builds the sheet from XAML; its open state and button actions bind to the view model.
	/// </summary>
	public CustomChallengeItemView() => InitializeComponent();
}
