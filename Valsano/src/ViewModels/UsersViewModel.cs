/*
 * Searches athletes by barcode or name. In IsUserMode the user picks one as their own barcode;
 * otherwise they follow one as a friend. SearchUser normalises the search term, calls the API and
 * annotates each result with its home event short name, whether it can be added, its button text
 * and its supporter status. Choosing a result adds it through _userManager and goes back, while
 * tapping a row opens the profile instead, passing IsUserMode along.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Caliburn.Micro;

namespace Valsano.ViewModels;

public class UsersViewModel : Screen
{
    #region Backing Variables

    private string _barcodeOrName;
    private bool _isLoading;
    private IList<ValsanonerLookup> _searchResults;
    private ValsanonerLookup _selectedUser;
    private bool _noResults;

    #endregion

    #region Private Members

    private readonly IEventAggregator _events;
    private readonly IValsanoApi _valsanoApi;
    private readonly IValsanoUserManager _userManager;
    private readonly INavigator _navigationService;
    private readonly ISupporterManager _patreonManager;
    private readonly IValsanoLocationManager _locationManager;

    #endregion

    #region Properties

    public string BarcodeOrName
    {
        get => _barcodeOrName;
        set
        {
            _barcodeOrName = value;
            NotifyOfPropertyChange(() => BarcodeOrName);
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

    public IList<ValsanonerLookup> SearchResults
    {
        get => _searchResults;
        set
        {
            _searchResults = value;
            NotifyOfPropertyChange(() => SearchResults);
        }
    }

    public ValsanonerLookup SelectedUser
    {
        get => _selectedUser;
        set
        {
            _selectedUser = value;
            NotifyOfPropertyChange(() => SelectedUser);
        }
    }

    public bool NoResults
    {
        get => _noResults;
        set
        {
            _noResults = value;
            NotifyOfPropertyChange(() => NoResults);
        }
    }

    public IToastProvider ToastProvider { get; private set; }

    /// <summary>
    /// Set by the caller before activation. It switches the title, the button text and the
    /// CanBeAdded rule.
    /// </summary>
    public bool IsUserMode { get; set; }

    #endregion

    #region Constructors

    public UsersViewModel(IEventAggregator events, INavigator navigationService, IToastProvider toastProvider,
        IValsanoApi valsanoApi, IValsanoUserManager userManager, ISupporterManager patreonManager,
        IValsanoLocationManager locationManager)
    {
        _events = events;
        // Registers this instance with the event aggregator, with delivery on the UI thread.
        _events.SubscribeOnUIThread(this);
        _valsanoApi = valsanoApi;
        _userManager = userManager;
        _navigationService = navigationService;
        _patreonManager = patreonManager;
        _locationManager = locationManager;
        ToastProvider = toastProvider;

        DisplayName = string.Empty;
        SearchResults = new List<ValsanonerLookup>();
    }

    #endregion

    #region Events

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayName = IsUserMode ? "Add Your Barcode" : "Add A Friend";
        foreach (var searchResult in SearchResults)
        {
            // CanBeAdded is recomputed on each activation, so users added while away show as
            // already added. This uses UserExists alone, without the IsUserMode override that
            // SearchUser applies.
            searchResult.CanBeAdded = !_userManager.UserExists(searchResult.AthleteID);
        }

        return base.OnActivateAsync(cancellationToken);
    }

    #endregion

    #region Public Methods

    public async Task UserChosen(ValsanonerLookup user)
    {
        // IsUserMode is passed to AddUser, and GoBack(true) then leaves this screen.
        _userManager.AddUser(user.Name, user.AthleteID, IsUserMode);
        await _navigationService.GoBack(true);
    }

    public async Task NavigateToProfile()
    {
        if (SelectedUser == null)
            return;
        // The user is copied before the selection is cleared, so the same row can be selected
        // again later.
        var user = SelectedUser;
        SelectedUser = null;

        await _navigationService.NavigateToProfile(user.Name, user.AthleteID, null, IsUserMode);
    }

    public async Task SearchUser()
    {
        IsLoading = true;
        NoResults = false;
        // A null search box is searched as an empty string.
        var searchTerm = BarcodeOrName ?? string.Empty;
        // Strips the first character when an A followed by digits is found. For example, "A12345"
        // becomes "12345", while "Smith" has no A followed by digits and is sent unchanged.
        if (Regex.Match(searchTerm, "[aA][0-9]+").Success)
            searchTerm = searchTerm.Substring(1);
        var response = await _valsanoApi.SearchAthletes(searchTerm);
        if (response.Success)
        {
            foreach (var searchResult in response.Data)
            {
                // Null when the home event Id is not known to the location manager.
                searchResult.HomeRunShortName = _locationManager.GetLocation(searchResult.HomeRunID)?.ShortName;
                // In user mode each result can be selected; otherwise only athletes not already
                // tracked can be followed.
                searchResult.CanBeAdded = IsUserMode || !_userManager.UserExists(searchResult.AthleteID);
                searchResult.SelectButtonText = IsUserMode ? "Select" : "Follow";
                searchResult.IsSupporter = _patreonManager.IsPatreon(searchResult.AthleteID);
            }

            SearchResults = response.Data.ToList();
        }
        else
        {
            // On failure the list is emptied, so no stale results remain beside the error toast.
            SearchResults = new List<ValsanonerLookup>();
            ToastProvider.Show(response.Error, true);
        }

        // Also true after a failed call, because the list was just emptied.
        NoResults = !SearchResults.Any();

        IsLoading = false;
    }

    #endregion
}
