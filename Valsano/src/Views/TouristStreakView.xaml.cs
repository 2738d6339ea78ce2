using Valsano.ViewModels;

namespace Valsano.Views;

/// <summary>
/// A content page which can be navigated to and hosts a <see cref="TouristStreakViewModel"/>.
/// </summary>
public partial class TouristStreakView : ContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TouristStreakView"/> class.
    /// </summary>
    public TouristStreakView()
    {
        // Builds the XAML tree; its bindings and attached actions resolve against the
        // BindingContext, which is never set here.
        InitializeComponent();
    }
}
