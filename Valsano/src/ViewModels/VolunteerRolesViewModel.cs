/*
 * Shows the volunteer role summaries of a Valsanoner supplied by the caller, with an empty-state
 * flag and a sort dialog. Activation copies Valsanoner.VolunteerSummaries into a fresh collection.
 * SortBy replaces that collection with a reordered one, so the source list is not reordered.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Valsano.Common;
using Valsano.Core.Framework;
using Caliburn.Micro;

namespace Valsano.ViewModels;

/// <summary>
/// Lists the volunteer roles for Valsanoner; Valsanoner must be set before activation.
/// </summary>
public class VolunteerRolesViewModel : Screen
{
    #region Backing Variables

    private ObservableCollection<ValsanonerVolunteerSummary> _volunteerSummaries;
    private ValsanonerVolunteerSummary _selectedVolunteerSummary;
    private bool _noData;

    #endregion

    #region Private Members
    
    private readonly IDialogProvider _dialogProvider;

    #endregion

    #region Properties

    public ObservableCollection<ValsanonerVolunteerSummary> VolunteerSummaries
    {
        get => _volunteerSummaries;
        set
        {
            _volunteerSummaries = value;
            NotifyOfPropertyChange(() => VolunteerSummaries);
        }
    }

    public ValsanonerVolunteerSummary SelectedVolunteerSummary
    {
        get => _selectedVolunteerSummary;
        set
        {
            _selectedVolunteerSummary = value;
            NotifyOfPropertyChange(() => SelectedVolunteerSummary);
        }
    }

    public bool NoData
    {
        get => _noData;
        set
        {
            _noData = value;
            NotifyOfPropertyChange(() => NoData);
        }
    }

    /// <summary>
    /// Runs SortBy through the dialog.
    /// </summary>
    public ICommand SortCommand { get; set; }

    public ValsanonerDetailed Valsanoner { get; set; }

    #endregion

    #region Constructor

    public VolunteerRolesViewModel(IDialogProvider dialogProvider)
    {
        _dialogProvider = dialogProvider;

        DisplayName = "Volunteer Roles";
        SortCommand = new Command(async () => await SortBy());
        VolunteerSummaries = new ObservableCollection<ValsanonerVolunteerSummary>();
    }

    #endregion

    #region Events

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Copied into a new collection so sorting never reorders the valsanoner's own list.
        VolunteerSummaries = new ObservableCollection<ValsanonerVolunteerSummary>(Valsanoner.VolunteerSummaries);
        // Set once per activation; SortBy never changes the count, so it needs no update there.
        NoData = !VolunteerSummaries.Any();
        return base.OnActivateAsync(cancellationToken);
    }
    
    /// <summary>
    /// Clears the selection after each change, so no row stays selected.
    /// </summary>
    public void SelectionChanged()
    {
        SelectedVolunteerSummary = null;
    }

    #endregion

    #region Public Methods

    public async Task SortBy()
    {
        var result = await _dialogProvider.ShowAlert("Sort", new List<string>
        {
            "Times"
        });
        
        // Only "Times" reorders, highest count first. Any other result, including a dismissed
        // dialog, keeps the current order. A new ObservableCollection is assigned instead of
        // moving items, so the view rebinds to the whole sorted list.
        if (result is "Times")
            VolunteerSummaries = new ObservableCollection<ValsanonerVolunteerSummary>(VolunteerSummaries.OrderByDescending(x => x.Times));
    }

    #endregion
}
