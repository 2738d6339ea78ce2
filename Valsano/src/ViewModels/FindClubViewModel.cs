/*
 * Searches for clubs by name and adds a chosen club to the saved settings as the active one.
 * SearchClub queries the API, marks results already saved as not addable, and sets NoResults.
 * ClubChosen makes every saved club inactive, appends the new club as active, saves the settings
 * and navigates back.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;

namespace Valsano.ViewModels;

public class FindClubViewModel : Screen
{
    private bool _isLoading;
    private IList<ClubLookup> _searchResults;
    private bool _noResults;

    private readonly INavigator _navigationService;
    private readonly IValsanoApi _valsanoApi;
    private readonly IValsanoSettingsManager _settingsManager;

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
        }
    }
    public IList<ClubLookup> SearchResults
    {
        get => _searchResults;
        set
        {
            _searchResults = value;
            NotifyOfPropertyChange(() => SearchResults);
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
    public string? ClubName { get; set; }

    public FindClubViewModel(INavigator navigationService, IToastProvider toastProvider, IValsanoApi valsanoApi, IValsanoSettingsManager settingsManager)
    {
        _navigationService = navigationService;
        _valsanoApi = valsanoApi;
        _settingsManager = settingsManager;
        ToastProvider = toastProvider;

        DisplayName = "Find A Club";
        SearchResults = new List<ClubLookup>();
    }

    public async Task ClubChosen(ClubLookup club)
    {
        // Every saved club is made inactive first, so the added club ends up the only active one.
        foreach (var c in _settingsManager.Settings.ValsanoClubs)
        {
            c.IsActive = false;
        }

        _settingsManager.Settings.ValsanoClubs.Add(new ValsanoClub
        {
            Name = club.Name,
            Id = club.Id,
            IsActive = true
        });

        // Saved once, after both changes, so they are stored together.
        _settingsManager.Save();

        await _navigationService.GoBack(true);
    }

    public async Task SearchClub()
    {
        IsLoading = true;
        NoResults = false;

        // A null or blank name becomes an empty string before the search, e.g. "   " is sent as
        // "".
        if (string.IsNullOrWhiteSpace(ClubName))
        {
            ClubName = string.Empty;
        }

        var response = await _valsanoApi.SearchGroups(ClubName);
        if (response.Success)
        {
            foreach (var result in response.Data)
            {
                // CanBeAdded is false when a saved club has the same Id.
                result.CanBeAdded = !_settingsManager.Settings.ValsanoClubs.Any(x => x.Id == result.Id);
            }

            SearchResults = response.Data.ToList();
        }
        else
        {
            // On failure the list is emptied, so earlier results are not shown alongside the error
            // toast.
            SearchResults = new List<ClubLookup>();

            ToastProvider.Show(response.Error!, true);
        }

        NoResults = !SearchResults.Any();
        IsLoading = false;
    }
}
