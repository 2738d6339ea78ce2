using Valsano.ViewModels;

namespace Valsano.Views;

/// <summary>
/// Represents a view for managing league-related functionality.
/// </summary>
/// <remarks>The <see cref="LeagueView"/> class provides a user interface for displaying and interacting with
/// league data. It is designed to work seamlessly with the associated view model, <see cref="LeagueViewModel"/>, which
/// handles the underlying logic and data binding.</remarks>
public partial class LeagueView : ContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LeagueView"/> class.
    /// </summary>
    public LeagueView()
	{
		// Builds the page from LeagueView.xaml, including the BooleanNotConverter resource the
		// Join and Leave buttons bind through; keep it first in the constructor.
		InitializeComponent();
	}
}
