/*
 * A Caliburn.Micro screen exposing a title and help text for a view to bind to. On each activation
 * it picks one of two fixed text pairs according to ChallengeType. The setters raise change
 * notifications so a bound view shows the texts assigned during activation.
 */
using Caliburn.Micro;
using Valsano.Common;
using System.Threading.Tasks;
using System.Threading;

namespace Valsano.ViewModels;

/// <summary>
/// Shows help for the custom challenge type in ChallengeType, which must be set before the screen
/// is activated.
/// </summary>
public class CustomChallengeHelpViewModel : Screen
{
    private string _title;
    private string _helpText;

    public string Title
    {
        get => _title;
        set
        {
            _title = value;
            // Without this notification a view already bound to Title would not show the value set
            // during activation.
            NotifyOfPropertyChange(() => Title);
        }
    }
    public string HelpText
    {
        get => _helpText;
        set
        {
            _helpText = value;
            NotifyOfPropertyChange(() => HelpText);
        }
    }

    /// <summary>
    /// Changing this raises no notification and does not update Title or HelpText until the screen
    /// is activated again.
    /// </summary>
    public CustomChallengeType ChallengeType { get; set; }

    public CustomChallengeHelpViewModel()
    {
        DisplayName = "Custom Challenge Help";
    }

    /// <summary>
    /// Text is chosen on activation instead of in the constructor because ChallengeType is assigned
    /// after construction.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Only Custom gets the standard text; any other enum value takes the else branch.
        if (ChallengeType == CustomChallengeType.Custom)
        {
            Title = "Standard challenge";
            HelpText = "Add as many different items as you like to the challenge, they could be the same type or a mixture of different ones.";
        }
        else
        {
            Title = "All matching valsanos";
            HelpText = "This challenge type will automatically add all the 5k valsanos that meet your criteria. e.g adding a location name starts with item will result in a challenge containing all valsanos that start with the entered phrase.\n\nIf you add multiple items of the same type they will be ORed together, so adding a location name starts with 'east' and a location name starts with 'west' will result in a challenge containing all valsanos starting with east or west.\n\n If you add multiple items of different types they will be ANDed together, so adding a location name starts with 'east' and a number of laps '3' will result in a challenge containing all valsanos that start with east and are 3 laps.";
        }

        // The texts are set before the base activation runs.
        return base.OnActivateAsync(cancellationToken);
    }
}
