/*
 * Frame-based chip whose content and look come entirely from its XAML.
 */
using Microsoft.Maui.Controls;

namespace Valsano.Controls;

public partial class Chip : Frame
{
	public Chip()
	{
		InitializeComponent();
	}
}
