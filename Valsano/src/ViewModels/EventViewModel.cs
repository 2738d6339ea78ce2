using Caliburn.Micro;
using Valsano.Common;
using System.Linq;

namespace Valsano.ViewModels;

/// <summary>
/// Conductor with two tabs, summary and recent, both fed from the same per-event slices of
/// Valsanoner.
/// </summary>
public class EventViewModel : Conductor<TabViewModel>.Collection.OneActive
{
    private readonly EventSummaryViewModel _eventSummaryViewModel;
    private readonly EventRecentViewModel _eventRecentViewModel;

    public ValsanonerDetailed Valsanoner { get; set; } = null!;
    public string ShortName { get; set; } = null!;

    public EventViewModel(EventSummaryViewModel eventSummaryViewModel,
        EventRecentViewModel eventRecentViewModel)
    {
        DisplayName = string.Empty;

        _eventSummaryViewModel = eventSummaryViewModel;
        _eventRecentViewModel = eventRecentViewModel;

        // Order here is tab order; the summary tab is the one made active at start.
        Items.Add(eventSummaryViewModel);
        Items.Add(eventRecentViewModel);

        ActivateItemAsync(eventSummaryViewModel);
    }

    /// <summary>
    /// Valsanoner and ShortName must be assigned before activation. Both tabs get the same list
    /// instances, filtered by exact ShortName match.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayName = ShortName;
        var allValsanos = Valsanoner.AllValsanos.Where(x => x.ShortName == ShortName).ToList();
        var allVolunteerings = Valsanoner.VolunteerSummariesDetailed.Where(x => x.EventShortName == ShortName).ToList();

        _eventSummaryViewModel.Valsanos = allValsanos;
        _eventSummaryViewModel.Volunteers = allVolunteerings;
        
        _eventRecentViewModel.Valsanos = allValsanos;
        _eventRecentViewModel.Volunteers = allVolunteerings;

        return base.OnActivateAsync(cancellationToken);
    }
}
