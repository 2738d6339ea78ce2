/*
 * Code-behind for a page whose XAML layout is compiled at build time.
 */
using System.CodeDom.Compiler;
using System.Xml.XPath;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HelpView : ContentPage
{
	public HelpView()
	{
		// Builds the controls declared in the XAML; nothing on the page exists before this runs.
		InitializeComponent();
	}
}
