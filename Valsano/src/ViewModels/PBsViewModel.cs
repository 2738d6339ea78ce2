/*
 * Shows one person's personal-best results, split across two tabs. Both activation and the tab
 * command rebuild the list from Valsanoner.AllValsanos: they keep only PB entries, convert each to
 * an Event and order them newest first. NoPBs is kept in step with whether that list is empty.
 */
using Caliburn.Micro;
using Valsano.Common;
using System.Windows.Input;

namespace Valsano.ViewModels
{
  public class PBsViewModel : Screen
  {
    private IList<Event> _pbs;
    private Event _selectedPB;
    private bool _noPbs;

    public PBsViewModel()
    {
      DisplayName = "Time PBs";
      // The command reads SelectedTabIndex, a plain auto-property with no change notification, so
      // it must already hold the new tab's index when the command runs or the previous tab's list
      // is rebuilt.
      TabSelectedCommand = new Command(DisplayPBs);
    }

    public IList<Event> PBs
    {
      get => _pbs;
      set
      {
        _pbs = value;
        NotifyOfPropertyChange(() => PBs);
      }
    }

    public Event SelectedPB
    {
      get => _selectedPB;
      set
      {
        _selectedPB = value;
        NotifyOfPropertyChange(() => SelectedPB);
      }
    }

    public bool NoPBs
    {
      get => _noPbs;
      set
      {
        _noPbs = value;
        NotifyOfPropertyChange(() => NoPBs);
      }
    }

    public ValsanonerDetailed Valsanoner { get; set; }
    public int SelectedTabIndex { get; set; }
    public ICommand TabSelectedCommand { get; set; }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
      // Valsanoner must be set before activation, because DisplayPBs dereferences it without a null
      // check.
      DisplayPBs();
      return base.OnActivateAsync(cancellationToken);
    }

    public void PBSelected()
    {
      // Clears the selection straight away, so the list keeps no lasting selected item.
      if (SelectedPB == null)
        return;
      SelectedPB = null;
    }

    private void DisplayPBs()
    {
      // Index 0 picks Valsano events; any other index, not only 1, picks JuniorValsano events.
      if (SelectedTabIndex == 0)
        PBs = Valsanoner.AllValsanos.Where(x => x.EventType == EventType.Valsano && x.PB).Select(x => Event.FromValsano(x, null, null, false)).OrderByDescending(x => x.Date).ToList();
      else
        PBs = Valsanoner.AllValsanos.Where(x => x.EventType == EventType.JuniorValsano && x.PB).Select(x => Event.FromValsano(x, null, null, false)).OrderByDescending(x => x.Date).ToList();
      // True when no entry of the chosen type has PB set.
      NoPBs = !PBs.Any();
    }
  }
}
