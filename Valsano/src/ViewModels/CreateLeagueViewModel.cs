/*
 * A Caliburn.Micro screen for creating a league. The user enters a name and description, picks a
 * length in weeks and one of two upcoming start dates from dialogs, and can mark the league
 * public. CreateLeague checks the lengths of the text, sends a request through the API, records
 * the returned league with the league manager and navigates back. If the request fails, it shows
 * the error in a toast. Start holds a display label, not a date, so CreateLeague maps it back
 * through the dictionary built in the constructor.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.ViewModels;

public class CreateLeagueViewModel : Screen
{
    private const int LeagueNameMaxLength = 30;
    private const int LeagueDescriptionnMaxLength = 100;

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            NotifyOfPropertyChange(() => Name);
        }
    }
    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            NotifyOfPropertyChange(() => Description);
        }
    }
    public string Weeks
    {
        get => _weeks;
        set
        {
            _weeks = value;
            NotifyOfPropertyChange(() => Weeks);
        }
    }
    public string Start
    {
        get => _start;
        set
        {
            _start = value;
            NotifyOfPropertyChange(() => Start);
        }
    }
    public bool IsPublic
    {
        get => _isPublic;
        set
        {
            _isPublic = value;
            NotifyOfPropertyChange(() => IsPublic);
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
    public ICommand HelpCommand { get; set; }
    #region Implementation

    private string _name;
    private string _description;
    private string _weeks;
    private string _start;
    private bool _isPublic;
    private bool _isLoading;

    /// <summary>
    /// Maps each offered start date to its label. Start stores the label, and CreateLeague finds
    /// the date again by matching it, so the two labels need to differ.
    /// </summary>
    private readonly Dictionary<DateTime, string> _availableStartDates;
    private readonly IDialogProvider _dialogProvider;
    private readonly INavigator _navigator;
    private readonly IValsanoApi _valsanoApi;
    private readonly IValsanoUserManager _valsanoUserManager;
    private readonly IToastProvider _toastProvider;
    private readonly ILeagueManager _leagueManager;

    public CreateLeagueViewModel(
        IDialogProvider dialogProvider, 
        INavigator navigator, 
        IValsanoApi valsanoApi, 
        IValsanoUserManager valsanoUserManager, 
        IToastProvider toastProvider, 
        ILeagueManager leagueManager)
    {
        _dialogProvider = dialogProvider;
        _navigator = navigator;
        _valsanoApi = valsanoApi;
        _valsanoUserManager = valsanoUserManager;
        _toastProvider = toastProvider;
        _leagueManager = leagueManager;

        DisplayName = "Create League";
        HelpCommand = new Microsoft.Maui.Controls.Command(() => _navigator.NavigateToLeaguesHelp());

        var nextWeeksStart = DateParser.NextDayOfWeek(DateTime.UtcNow.Date, DayOfWeek.Sunday);

        // The Sunday check reads local time, while the base date comes from UTC. When today is
        // Sunday, the first offered start moves one more week out.
        if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
        {
            nextWeeksStart = nextWeeksStart.AddDays(7);
        }

        // Always exactly one week after the first option. For example, a first start on the 7th
        // gives a second start on the 14th.
        var followingWeeksStart = nextWeeksStart.AddDays(7);

        _availableStartDates = new Dictionary<DateTime, string>
        {
            { nextWeeksStart, DateParser.ToDateRelativeToWeekend(nextWeeksStart) },
            { followingWeeksStart, DateParser.ToDateRelativeToWeekend(followingWeeksStart) }
        };

        // These defaults must match the choices: Weeks must parse as an integer, and Start must be
        // one of the dictionary's labels.
        Weeks = "12";
        Start = _availableStartDates[nextWeeksStart];
    }

    public async Task ChooseWeeks()
    {
        var choice = await _dialogProvider.ShowAlert("Weeks", new[] { "8", "12", "16", "20", "24" });

        // A null choice keeps the current value.
        if (choice != null)
        {
            Weeks = choice;
        }
    }

    public async Task ChooseStart()
    {
        // Offers only the dictionary's labels, so any choice can be mapped back to a date.
        var choice = await _dialogProvider.ShowAlert("Weeks", _availableStartDates.Values);

        if (choice != null)
        {
            Start = choice;
        }
    }

    public async Task CreateLeague()
    {
        // Whitespace-only names are rejected, and so is a 31-character name.
        if (string.IsNullOrWhiteSpace(Name) || Name.Length > LeagueNameMaxLength)
        {
            await _dialogProvider.ShowAlert("Alert", "League name must not be empty and no more than 30 characters", "Ok");

            return;
        }

        // A null description passes, because the null-conditional length compared with 100 is
        // false.
        if (Description?.Length > LeagueDescriptionnMaxLength)
        {
            await _dialogProvider.ShowAlert("Alert", "League description must not be more than 100 characters", "Ok");

            return;
        }

        // The flag stays set across the awaited request and is cleared after either outcome.
        IsLoading = true;

        // The start date comes from the first entry whose label equals Start. Athlete fields come
        // from the active user, and the user id comes from the authenticated user.
        var result = await _valsanoApi.CreateLeague(new CreateLeagueRequest
        {
            Name = Name,
            Description = Description,
            TotalWeeks = int.Parse(Weeks),
            StartDate = _availableStartDates.First(x => x.Value == Start).Key.ToUniversalTime(),
            AthleteBarcode = _valsanoUserManager.ActiveUser.Barcode,
            AthleteName = _valsanoUserManager.ActiveUser.Name,
            UserId = _valsanoUserManager.AuthenticatedUser.Id,
            IsPublic = IsPublic
        });

        if (result.Success)
        {
            // The summary is built from the server's response rather than from the values sent.
            _leagueManager.AddLeague(new LeagueSummary
            {
                Id = result.Data.Id,
                Name = result.Data.Name,
                StartDate = result.Data.StartDate,
                TotalGameWeeks = result.Data.TotalGameWeeks
            });

            await _navigator.GoBack(true);
        }
        else
        {
            _toastProvider.Show(result.Error, true);
        }

        IsLoading = false;
    }
    #endregion

}
