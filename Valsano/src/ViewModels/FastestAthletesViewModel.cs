/*
 * Lists the fastest athletes at the event given by EventId, with an optional Male/Female filter.
 * Activation with an empty list and a filter choice only set IsLoading to true. The fetch itself
 * is in LoadFastestAthletes, which RefreshCommand runs; it numbers and colours the rows and clears
 * IsLoading. Tapping a row goes through ResultSelected, which offers profile or compare
 * navigation.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using System.Windows.Input;

namespace Valsano.ViewModels;

public class FastestAthletesViewModel : Screen
{
    private IList<AthleteResult> _results;
    private AthleteResult? _selectedResult;
    private bool _isLoading;
    private bool _noData;
    /// <summary>
    /// Null means no filter; otherwise "Male" or "Female" as chosen in Filter, and passed as is to
    /// the API.
    /// </summary>
    private string? _filter;

    private readonly IValsanoApi _valsanoApi;
    private readonly IToastProvider _toastProvider;
    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoUserManager _valsanoUserManager;
    private readonly INavigator _navigator;

    public IList<AthleteResult> Results
    {
        get => _results;
        set
        {
            _results = value;
            NotifyOfPropertyChange(() => Results);
        }
    }

    public AthleteResult? SelectedResult
    {
        get => _selectedResult;
        set
        {
            _selectedResult = value;
            NotifyOfPropertyChange(() => SelectedResult);
        }
    }
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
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

    public ICommand RefreshCommand { get; private set; }
    public ICommand FilterCommand { get; private set; }

    /// <summary>
    /// Must be set before a load, since LoadFastestAthletes sends it to the API unchanged.
    /// </summary>
    public int EventId { get; set; }

    public FastestAthletesViewModel(IValsanoApi valsanoApi, IToastProvider toastProvider, IDialogProvider dialogProvider, IValsanoUserManager valsanoUserManager, INavigator navigator)
    {
        _valsanoApi = valsanoApi;
        _toastProvider = toastProvider;
        _dialogProvider = dialogProvider;
        _valsanoUserManager = valsanoUserManager;
        _navigator = navigator;

        DisplayName = "Fastest Athletes";
        Results = new List<AthleteResult>();

        RefreshCommand = new Command(async () => await LoadFastestAthletes());
        FilterCommand = new Command(async () => await Filter());
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Only an empty list flags loading, so coming back to a filled screen keeps its rows.
        if (ShouldRefresh())
        {
            IsLoading = true;
        }
        
        await base.OnActivateAsync(cancellationToken);
    }

    public async Task LoadFastestAthletes()
    {
        // Both are cleared first, so the view shows an empty list while the request runs.
        NoData = false;
        Results = new List<AthleteResult>();

        var response = await _valsanoApi.GetFastestAthletesForEvent(EventId, _filter);
        if (response.Success)
        {
            // Position is the 1-based place in the order the API returned, e.g. the third item
            // gets 3.
            for (var i = 0; i < response.Data.Count; i++)
            {
                response.Data[i].Position = i + 1;
                // Pink marks the active user's barcode and light blue another stored user who is
                // not active; all other rows are transparent. The active-user test is checked
                // first, so it wins.
                response.Data[i].BackgroundColour = response.Data[i].AthleteId == _valsanoUserManager.ActiveUser?.Barcode
                    ? Colors.Pink.ToHex()
                    : _valsanoUserManager.Users.Any(x => x.Barcode == response.Data[i].AthleteId && !x.IsActive) ? Colors.LightBlue.ToHex() : Colors.Transparent.ToArgbHex(true);
            }
            // Assigning a new list raises the Results change notification.
            Results = new List<AthleteResult>(response.Data);
        }
        else
        {
            _toastProvider.Show(response.Error!, true);
        }

        // On failure Results is still the empty list set at the start, so NoData becomes true.
        NoData = !Results.Any();
        IsLoading = false;
    }

    public async Task ResultSelected()
    {
        if (SelectedResult == null)
        {
            return;
        }

        var athlete = SelectedResult;
        // Clearing the selection notifies the view, so the same row can raise a new selection
        // later; the athlete is kept locally for the dialog.
        SelectedResult = null;

        var options = new List<string> { "Profile" };
        // Compare is offered only when there is an active user, and not on that user's own row.
        if (_valsanoUserManager.ActiveUser != null && _valsanoUserManager.ActiveUser.Barcode != athlete.AthleteId)
        {
            options.Add("Compare");
        }

        var choice = await _dialogProvider.ShowAlert(athlete.AthleteName, options);
        // Any other answer, such as a dismissed dialog, does nothing.
        if (choice == "Profile")
        {
            await _navigator.NavigateToProfile(athlete.AthleteName, athlete.AthleteId);
        }
        else if (choice == "Compare")
        {
            await _navigator.NavigateToCompare(athlete.AthleteId);
        }
    }

    private async Task Filter()
    {
        var choice = await _dialogProvider.ShowAlert("Filter", new List<string> { "All", "Male", "Female" });
        // A dismissed dialog or any other answer leaves _filter and IsLoading unchanged. This
        // method never calls LoadFastestAthletes itself.
        if (choice == "Male" || choice == "Female")
        {
            _filter = choice;
            IsLoading = true;
        }
        else if (choice == "All")
        {
            _filter = null;
            IsLoading = true;
        }
    }

    private bool ShouldRefresh()
    {
         // An empty list means nothing has loaded yet, or the last load returned no rows.
         return !Results.Any();
    }
}
