/*
 * Presents a list of tourist-streak events supplied by the caller. From it the user can open help,
 * a volunteer-number warning, or the map filtered to those events' locations. Nothing is loaded
 * here: activation only sets NoEvents, and Valsanoner is passed on unchanged to the map
 * navigation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Maps;
using Valsano.Common;
using Microsoft.Maui.Graphics;
using Valsano.Core.Framework;
using Valsano.Core.Util;
using Caliburn.Micro;
using LiveChartsCore;
using LiveChartsCore.Kernel;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;

namespace Valsano.ViewModels;

/// <summary>
/// Displays a precomputed list of tourist-streak events; Events and Valsanoner are supplied by the
/// caller before activation.
/// </summary>
public class TouristStreakViewModel : Screen
{
    # region Backing Variables

    private IList<Event> _events;
    private Event _selectedEvent;
    private bool _noEvents;

    #endregion

    #region Private Properties

    private readonly IDialogProvider _dialogProvider;
    private readonly INavigator _navigator;

    #endregion

    #region Properties

    public IList<Event> Events
    {
        get => _events;
        set
        {
            _events = value;
            NotifyOfPropertyChange(() => Events);
        }
    }

    public Event SelectedEvent
    {
        get => _selectedEvent;
        set
        {
            _selectedEvent = value;
            NotifyOfPropertyChange(() => SelectedEvent);
        }
    }

    public bool NoEvents
    {
        get => _noEvents;
        set
        {
            _noEvents = value;
            NotifyOfPropertyChange(() => NoEvents);
        }
    }

    /// <summary>
    /// Read only by NavigateToMap, which forwards it to the navigator.
    /// </summary>
    public ValsanonerDetailed Valsanoner { get; set; }

    public ICommand HelpCommand { get; private set; }

    #endregion

    #region Constructor

    public TouristStreakViewModel(IDialogProvider dialogProvider, INavigator navigator)
    {
        _dialogProvider = dialogProvider;
        _navigator = navigator;

        DisplayName = string.Empty;
        HelpCommand = new Command(async () => await ShowHelp());
    }

    #endregion

    #region Events

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // True when Events is null or has no items, so the empty state shows in both cases.
        NoEvents = Events == null || !Events.Any();
        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Clears the row selection after a tap. The null check makes a call with nothing selected,
    /// such as one that follows this clear, a no-op.
    /// </summary>
    public void EventSelected()
    {
        if (SelectedEvent == null)
            return;
        
        SelectedEvent = null;
    }
    
    public async Task NavigateToMap()
    {
        // All event locations go into a single exact-name filter, so the map is limited to those
        // places. Events must be non-null here, unlike in OnActivateAsync, which tolerates null.
        var args = new List<LocationTag>
        {
            LocationFilters.GetExactNameFilter(Events.Select(x => x.Location))
        };

        await _navigator.NavigateToMap(Valsanoner, new MapNavigationArgs { LocationTags = args });
    }

    /// <summary>
    /// Returns the alert task so the caller can await its dismissal.
    /// </summary>
    public Task ShowVolunteerEventNumberWarning()
    {
        return _dialogProvider.ShowAlert("Alert",
            "We don't currently have an accurate way of retrieving volunteering event numbers from valsano's database. This may result in them being reported incorrectly",
            "Ok");
    }

    #endregion

    #region Private Methods

    private Task ShowHelp()
    {
        return _dialogProvider.ShowAlert("Tourist Streak",
            "Your tourist streak shows the number of different locations you have attended in a row. This calculation respects your challenge settings",
            "Ok");
    }

    #endregion
}
