/*
 * Builds a finish-position table from the summaries for the selected tab, one row per position
 * from 1 to the highest position found. PropertySelector decides which position each summary
 * counts under. DisplayFinishPositions rebuilds the rows on activation and whenever
 * TabSelectedCommand runs.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Models;
using System.Windows.Input;

namespace Valsano.ViewModels;

public class FinishPositionsViewModel : Screen
{
    #region Fields

    private IList<FinishPosition> _finishPositions;
    private FinishPosition _selectedFinishPosition;
    private bool _noResults;

    #endregion

    #region Properties

    public IList<FinishPosition> FinishPositions
    {
        get => _finishPositions;
        set { _finishPositions = value; NotifyOfPropertyChange(() => FinishPositions); }
    }

    public FinishPosition SelectedFinishPosition
    {
        get => _selectedFinishPosition;
        set { _selectedFinishPosition = value; NotifyOfPropertyChange(() => SelectedFinishPosition); }
    }

    /// <summary>
    /// Read only inside DisplayFinishPositions and raises no change notification; 0 picks Valsano
    /// events and any other value picks JuniorValsano.
    /// </summary>
    public int SelectedTabIndex { get; set; }
    public ICommand TabSelectedCommand { get; set; }

    public bool NoResults
    {
        get => _noResults;
        set { _noResults = value; NotifyOfPropertyChange(() => NoResults); }
    }

    public List<ValsanonerRecentSummary> Valsanos { get; set; }
    /// <summary>
    /// Picks the position from each summary; Valsanos and this must be set before activation or the
    /// query throws.
    /// </summary>
    public Func<ValsanonerRecentSummary, int> PropertySelector { get; set; }

    #endregion

    #region Constructors

    public FinishPositionsViewModel()
    {
        DisplayName = string.Empty;
        TabSelectedCommand = new Command(DisplayFinishPositions);
    }

    #endregion

    #region Lifecycle

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayFinishPositions();

        return base.OnActivateAsync(cancellationToken);
    }

    #endregion

    #region Public
    /// <summary>
    /// Only clears the selection; a tap has no other effect.
    /// </summary>
    public void FinishPositionSelected()
    {
        if (SelectedFinishPosition == null)
            return;

        SelectedFinishPosition = null;
    }
    #endregion

    #region Private 

    private void DisplayFinishPositions()
    {
        // Keys of zero or less are dropped, so summaries without a positive position never produce
        // a row.
        var finishPositionGroups = Valsanos
            .Where(x => SelectedTabIndex == 0
                ? x.EventType == EventType.Valsano
                : x.EventType == EventType.JuniorValsano)
            .GroupBy(PropertySelector)
            .Where(x => x.Key > 0)
            .ToDictionary(x => x.Key, y => y.ToList());

        // For an empty dictionary DefaultIfEmpty yields one default pair whose Key is 0, so Max
        // does not throw, the loop below is skipped and NoResults becomes true.
        var maxPosition = finishPositionGroups.DefaultIfEmpty().Max(x => x.Key);

        var finishPositions = new List<FinishPosition>();
        // Positions with no summaries still get a row, hidden by an empty Meta; for found
        // positions 1 and 3 the rows are 1, 2 and 3, with row 2 invisible.
        for (int position = 1; position <= maxPosition; position++)
        {
            // Each summary becomes its short name and, on the next line, a dd/MM/yyyy date; they
            // are ordered oldest first and joined by newlines.
            var meta = finishPositionGroups.ContainsKey(position)
                    ? string.Join("\n", finishPositionGroups[position]
                    .OrderBy(x => x.Date)
                    .Select(x => $"{x.ShortName}\n({x.Date:dd/MM/yyyy})"))
                    : "";

            finishPositions.Add(new FinishPosition
            {
                Position = position,
                Meta = meta,
                IsVisible = !string.IsNullOrWhiteSpace(meta)
            });
        }

        FinishPositions = finishPositions;
        NoResults = !FinishPositions.Any();
    }

    #endregion
}
