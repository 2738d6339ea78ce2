/*
 * Shows one record row per age category for the runner assigned to Valsanoner, rebuilt each time
 * the screen activates; the view binds to Records, NoCategories and SelectedRecord.
 */
using Caliburn.Micro;
using Valsano.Common;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valsano.ViewModels;

public class AgeCategoryRecordsViewModel : Screen
{
    private List<ValsanonerRecentSummary> _records;
    private ValsanonerRecentSummary _selectedRecord;

    public List<ValsanonerRecentSummary> Records
    {
        get
        {
            return _records;
        }
        set
        {
            _records = value;
            NotifyOfPropertyChange(() => Records);
            // NoCategories is computed from Records, so its change is raised here too; otherwise
            // the empty-state binding would keep a stale value.
            NotifyOfPropertyChange(() => NoCategories);
        }
    }

    public ValsanonerRecentSummary SelectedRecord
    {
        get
        {
            return _selectedRecord;
        }
        set
        {
            _selectedRecord = value;
            NotifyOfPropertyChange(() => SelectedRecord);
        }
    }

    public bool NoCategories
    {
        get
        {
            // True both for a null list and for an empty one, for example before the first
            // activation or when every run has a blank or "-" category.
            return Records == null || Records.Any() != true;
        }
    }

    public ValsanonerDetailed Valsanoner { get; set; }

    public AgeCategoryRecordsViewModel()
    {
        DisplayName = "Age Category Records";
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Keeps the fastest run per age category, skipping blank or "-" categories, then sorts
        // categories by name; the callers must set Valsanoner before activation.
        Records = Valsanoner
            .AllValsanos
            .Where(x => !string.IsNullOrWhiteSpace(x.AgeCategory) && x.AgeCategory != "-")
            .GroupBy(x => x.AgeCategory)
            .Select(x => x.OrderBy(y => y.Time).First())
            .OrderBy(x => x.AgeCategory)
            .ToList();

        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Any non-null selection is cleared straight away, so no row stays selected; a call made with
    /// no selection returns early.
    /// </summary>
    public void SelectedRecordChanged()
    {
        if (SelectedRecord == null)
        {
            return;
        }

        SelectedRecord = null;
    }
}
