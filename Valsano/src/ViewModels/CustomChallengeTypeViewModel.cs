/*
 * Shows three ways to start a new challenge and navigates once one is picked. The choices are
 * searching existing challenges, or building a Custom or CustomAll challenge whose type is passed
 * to the items page. The choices are fixed in the constructor, and ChallengeTypeSelected acts on
 * SelectedChallengeType.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Models;

namespace Valsano.ViewModels;

public class CustomChallengeTypeViewModel : Screen
{
    private List<CustomChallengeVariation> _challengeTypes;
    private CustomChallengeVariation _selectedChallengeType;
    private readonly INavigator _navigator;

    public List<CustomChallengeVariation> ChallengeTypes
    {
        get => _challengeTypes;
        set
        {
            _challengeTypes = value;
            NotifyOfPropertyChange(() => ChallengeTypes);
        }
    }

    public CustomChallengeVariation SelectedChallengeType
    {
        get => _selectedChallengeType;
        set
        {
            _selectedChallengeType = value;
            NotifyOfPropertyChange(() => SelectedChallengeType);
        }
    }

    public CustomChallengeTypeViewModel(INavigator navigator)
    {
        _navigator = navigator;
        DisplayName = "New Challenge";

        ChallengeTypes = new List<CustomChallengeVariation>
        {
            new ()
            {
                Title = "Existing Challenge", 
                Description = "Find and subscribe to challenges made by other users",
                Type = CustomChallengeType.Search
            },
            new ()
            {
                Title = "Standard", 
                Description = "Create a new challenge that can be composed of many different things",
                Type = CustomChallengeType.Custom
            },
            new ()
            {
                Title = "All matching valsanos", 
                Description = "Create a new challenge where you must visit all valsanos that meet the specified conditions",
                Type = CustomChallengeType.CustomAll
            }
        };
    }

    /// <summary>
    /// Ignores a null selection, including the null this method writes itself. The choice is copied
    /// to a local before the property is cleared, so the list is left unselected and navigation
    /// still knows which entry was tapped. Search goes to the find page, and the other types go to
    /// the items page with that type.
    /// </summary>
    public async Task ChallengeTypeSelected()
    {
        if (SelectedChallengeType == null)
            return;

        var selected = SelectedChallengeType;
        SelectedChallengeType = null;

        if (selected.Type == CustomChallengeType.Search)
            await _navigator.NavigateToFindChallenge();
        else
            await _navigator.NavigateToCustomChallengeItems(selected.Type);

    }
}
