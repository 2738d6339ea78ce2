using Microsoft.Maui.Controls;
using Valsano.ViewModels;

namespace Valsano.Views
{
  public partial class ClubsView : ContentPage
  {
    /// <summary>
    /// Direct cast: null if unbound, throws if bound to another type.
    /// </summary>
    public ClubsViewModel ViewModel => (ClubsViewModel)BindingContext;

    protected override void OnDisappearing()
    {
      // Clears the selection on leaving, so picking the same club again raises a new selection
      // change.
      ClubsList.SelectedItem = null;
      base.OnDisappearing();
    }
  }
}
