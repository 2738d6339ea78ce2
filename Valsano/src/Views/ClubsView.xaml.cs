/*
 * Sets up a MAUI content page that loads its compiled XAML and then gives the ClubsList control an
 * item template built in code.
 */
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Valsano.ViewModels;


#pragma warning disable IL2026
#pragma warning disable MVVMTK0034

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ClubsView : ContentPage
{
	public ClubsView()
	{
		// Must run before the template assignment, since it creates the ClubsList field from the
		// XAML; until then that field is null.
		InitializeComponent();

		// Member result rows are built by ClubMemberResultTemplate (ClubsView.ClubMemberResultTemplate.cs).
		ClubsList.ItemTemplate = new DataTemplate(new ClubMemberResultTemplate().LoadDataTemplate);
	}
}
