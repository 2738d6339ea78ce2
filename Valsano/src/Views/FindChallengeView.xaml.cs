namespace Valsano.Views;

/// <summary>
/// Page for finding challenges.
/// </summary>
public partial class FindChallengeView
{    
    /// <summary>
    /// Initialises a new instance of the <see cref="FindChallengeView"/> class.
    /// </summary>
    public FindChallengeView()
    {
        // Loads the XAML, including Caliburn message attachments that invoke view-model actions.
        InitializeComponent();
    }
}
