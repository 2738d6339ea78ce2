/*
 * Content page whose constructor only builds its layout from the paired XAML markup.
 */
using Valsano.ViewModels;
using Microsoft.Maui.Controls;
using System.Diagnostics.CodeAnalysis;

namespace Valsano.Views;

public partial class SignInView : ContentPage
{
	public SignInView()
	{
		InitializeComponent();
	}
}
