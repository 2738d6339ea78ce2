/*
 * Lists the age-grade PBs for the runner in Valsanoner, with one tab for adult events and one for
 * junior events. Activation and the tab command both call DisplayPBs, which reads
 * SelectedTabIndex, rebuilds PBs and sets NoPBs.
 */
using Caliburn.Micro;
using Valsano.Common;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Valsano.ViewModels;

public class AgeGradeViewModel : Screen
{
    private IList<Event> _pbs;
    private Event _selectedPB;
    private bool _noPbs;

    public IList<Event> PBs
    {
        get
        {
            return _pbs;
        }
        set
        {
            _pbs = value;
            NotifyOfPropertyChange(() => PBs);
        }
    }

    public Event SelectedPB
    {
        get
        {
            return _selectedPB;
        }
        set
        {
            _selectedPB = value;
            NotifyOfPropertyChange(() => SelectedPB);
        }
    }

    public bool NoPBs
    {
        get
        {
            return _noPbs;
        }
        set
        {
            _noPbs = value;
            NotifyOfPropertyChange(() => NoPBs);
        }
    }

    /// <summary>
    /// Index 0 selects the Valsano event type; any other value selects JuniorValsano.
    /// </summary>
    public int SelectedTabIndex { get; set; }
    public ICommand TabSelectedCommand { get; set; }
    public ValsanonerDetailed Valsanoner { get; set; }

    public AgeGradeViewModel()
    {
        DisplayName = "Age Grade PBs";
        // The tab command filters with whatever SelectedTabIndex holds when it runs, so the index
        // must be updated before the command fires.
        TabSelectedCommand = new Command(DisplayPBs);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayPBs();

        return base.OnActivateAsync(cancellationToken);
    }

    public void PBSelected()
    {
        if (SelectedPB == null)
        {
            return;
        }

        SelectedPB = null;
    }

    private void DisplayPBs()
    {
        // Runs with no positive age grade are dropped, and the rest are walked oldest first; a run
        // is kept only when its grade is strictly higher than the last kept grade. Grades 50, 48,
        // 52, 52, 55 by date keep 50, 52 and 55, which are then shown newest first.
        PBs = Valsanoner
            .AllValsanos
            .Where(x => (SelectedTabIndex == 0 ? x.EventType == EventType.Valsano : x.EventType == EventType.JuniorValsano) && x.AgeGrade > 0)
            .OrderBy(x => x.Date)
            .Aggregate(new List<ValsanonerRecentSummary>(), (accumulator, next) =>
            {
                if (!accumulator.Any() || next.AgeGrade > accumulator.Last().AgeGrade)
                {
                    accumulator.Add(next);
                }

                return accumulator;
            })
            .Select(x => Event.FromValsano(x))
            .OrderByDescending(x => x.Date)
            .ToList();

        NoPBs = PBs.Any() != true;
    }
}
