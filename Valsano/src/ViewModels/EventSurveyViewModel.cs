/*
 * Builds and posts a survey for one location. The view sets the six nullable answer properties,
 * and Submit turns each unset one into its Unselected value, posts the request with Location.Id,
 * shows a thank-you toast and navigates back. Location must be assigned before the screen is
 * activated, because OnActivateAsync reads it to build the title and Submit reads its Id.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Models.Requests;

namespace Valsano.ViewModels;

/// <summary>
/// Screen that collects one course survey for Location and posts it; every answer is optional and
/// an unanswered one is sent as Unselected.
/// </summary>
public class EventSurveyViewModel : Screen
{
    private readonly IValsanoApi _valsanoApi;
    private readonly IToastProvider _toastProvider;
    private readonly INavigator _navigator;

    private bool _isLoading;

    public EventSurveyDogs? Dogs { get; set; }
    public EventSurveyBuggies? Buggies { get; set; }
    public EventSurveyToilets? Toilets { get; set; }
    public EventSurveyTerrain? Terrain { get; set; }
    public EventSurveyElevation? Elevation { get; set; }
    public EventSurveyLaps? Laps { get; set; }
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
        }
    }

    public ValsanoLocation Location { get; set; }

    public EventSurveyViewModel(IValsanoApi valsanoApi, IToastProvider toastProvider, INavigator navigator)
    {
        _valsanoApi = valsanoApi;
        _toastProvider = toastProvider;
        _navigator = navigator;

        // Left empty until activation, when Location is known and supplies the title.
        DisplayName = string.Empty;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Example: a ShortName of "Hill" gives the title "Hill Survey".
        DisplayName = Location.ShortName + " Survey";

        return base.OnActivateAsync(cancellationToken);
    }

    public async Task Submit()
    {
        IsLoading = true;

        // The ?? fallbacks give every field of the request a value, so a question left blank
        // (null) is sent as Unselected rather than omitted.
        await _valsanoApi.CreateEventSurvey(new CreateEventSurveyRequest
        {
            Dogs = Dogs ?? EventSurveyDogs.Unselected,
            Buggies = Buggies ?? EventSurveyBuggies.Unselected,
            Toilets = Toilets ?? EventSurveyToilets.Unselected,
            Terrain = Terrain ?? EventSurveyTerrain.Unselected,
            Elevation = Elevation ?? EventSurveyElevation.Unselected,
            Laps = Laps ?? EventSurveyLaps.Unselected
        }, Location.Id);

        // The toast and navigation follow the awaited call.
        _toastProvider.Show("Thanks for your help", false);
        await _navigator.GoBack(true);
        
        // IsLoading is reset only after the back navigation returns.
        IsLoading = false;
    }
}
