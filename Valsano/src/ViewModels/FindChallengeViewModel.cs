/*
 * Pages through challenges from the API ten at a time, sorted and searched using options from a
 * bottom sheet. A load starts when IsLoading is set to true: on activation with an empty list,
 * after the options sheet completes, or from LoadMore. LoadChallenges then fetches a fresh first
 * page, or appends the next page using the saved cursor when LoadMore set _isFetchingMore.
 * FetchItems stores the cursor and LoadMoreVisible from each response. Choosing a challenge opens
 * the subscribe screen when signed in, and the sign-in screen otherwise.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Framework;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Valsano.ViewModels;

public class FindChallengeViewModel : Screen
{
    private ObservableCollection<CustomChallenge> _challenges;
    private CustomChallenge? _selectedChallenge = null!;
    private bool _isLoading;
    private bool _loadMoreVisible;
    /// <summary>
    /// Paging cursor from the last successful response; null when that response had no paging data.
    /// </summary>
    private string? _cursor;
    /// <summary>
    /// Set by LoadMore and cleared at the end of every LoadChallenges; it chooses append over
    /// replace.
    /// </summary>
    private bool _isFetchingMore;
    private string? _searchQuery;
    /// <summary>
    /// The default sort id, matching the first option in the sheet.
    /// </summary>
    private string? _orderBy = "downloads";
    /// <summary>
    /// The open options sheet, kept so it can be closed when this screen deactivates and set to
    /// null once the sheet completes.
    /// </summary>
    private BottomSheetViewModel? _handle;

    private readonly INavigator _navigator;
    private readonly IValsanoApi _valsanoApi;
    private readonly IToastProvider _toastProvider;
    private readonly IValsanoUserManager _userManager;
    private readonly IBottomSheetService _bottomSheetService;

    public ObservableCollection<CustomChallenge> Challenges
    {
        get => _challenges;
        set
        {
            _challenges = value;
            NotifyOfPropertyChange(() => Challenges);
        }
    }
    public CustomChallenge? SelectedChallenge
    {
        get => _selectedChallenge;
        set
        {
            _selectedChallenge = value;
            NotifyOfPropertyChange(() => SelectedChallenge);
        }
    }
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
            // NoData is derived from IsLoading, so its change is raised here as well.
            NotifyOfPropertyChange(() => NoData);
        }
    }
    public bool LoadMoreVisible
    {
        get => _loadMoreVisible;
        set
        {
            _loadMoreVisible = value;
            NotifyOfPropertyChange(() => LoadMoreVisible);
        }
    }
    public bool NoData => !IsLoading && (Challenges == null || !Challenges.Any());

    public ICommand RefreshCommand { get; set; }
    public FindChallengeViewModel(INavigator navigator, IValsanoApi valsanoApi, IToastProvider toastProvider,
        IValsanoUserManager userManager, IBottomSheetService bottomSheetService)
    {
        _navigator = navigator;
        _valsanoApi = valsanoApi;
        _toastProvider = toastProvider;
        _userManager = userManager;
        _bottomSheetService = bottomSheetService;

        DisplayName = "Find A Challenge";
        Challenges = new ObservableCollection<CustomChallenge>();

        RefreshCommand = new Command(async () => await LoadChallenges());
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        if (ShouldRefresh())
        {
            IsLoading = true;
        }
        
        await base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Closes any open options sheet when leaving the screen; the returned task is not awaited.
        _handle?.DeactivateAsync(true);
        
        return base.OnDeactivateAsync(close, cancellationToken);
    }

    public async Task ChallengeSelected()
    {
        if (SelectedChallenge == null)
        {
            return;
        }

        var challenge = SelectedChallenge;
        SelectedChallenge = null;

        if (_userManager.UserIsSignedIn())
        {
            await _navigator.NavigateToSubscribeToChallenge(challenge);
        }
        else
        {
            await _navigator.NavigateToSignIn();
        }
    }

    public void NavigateToSearchAndFilters()
    {
        _handle = _bottomSheetService.Show<FindChallengeOptionsViewModel>();
        var vm = _handle as FindChallengeOptionsViewModel;
        // The sheet is activated first and then seeded with the current sort and query.
        vm.ActivateAsync();
        vm.SetSelectedOrderBy(_orderBy);
        vm.SearchQuery = _searchQuery;
        // The new options replace the stored ones and the list is cleared. With an empty list,
        // LoadChallenges fetches the first page without a cursor.
        vm.Completed += (s, e) =>
        {
            _orderBy = vm.SelectedOrderBy.Id;
            _searchQuery = vm.SearchQuery;
            Challenges.Clear();
            IsLoading = true;
            _handle = null;
        };
    }
    
    public async Task LoadChallenges()
    {
        // Hidden during the fetch; FetchItems sets it again from a successful response.
        LoadMoreVisible = false;
        
        // An empty list always gets a fresh first page, even after LoadMore was pressed.
        if (!Challenges.Any() || !_isFetchingMore)
        {
            var challenges = await FetchItems();
            
            // A new collection is swapped in, which raises the change through the Challenges
            // setter.
            Challenges = new ObservableCollection<CustomChallenge>(challenges);
        }
        else
        {
            // Adding items one by one lets the ObservableCollection report each addition.
            foreach (var challenge in await FetchItems(_cursor))
            {
                Challenges.Add(challenge);
            }
        }
        
        _isFetchingMore = false;
        IsLoading = false;
    }

    public void LoadMore()
    {
        // Only marks the next load as an append; the fetch happens in LoadChallenges.
        _isFetchingMore = true;
        IsLoading = true;
    }

    private async Task<List<CustomChallenge>> FetchItems(string? cursor = null)
    {
        // Signed out, the public challenges are fetched without a user id.
        var response = await _valsanoApi.GetChallenges(_userManager.AuthenticatedUser?.Id, cursor, 10, _orderBy, _searchQuery);

        // On failure the cursor keeps its old value and LoadMoreVisible stays false from
        // LoadChallenges. The empty list means an append adds nothing and a fresh load shows no
        // items.
        if (!response.Success)
        {
            _toastProvider.Show(response.Error!, true);
            return new List<CustomChallenge>();
        }

        _cursor = response.Paging?.Cursor;
        // A response without paging info hides the load-more control.
        LoadMoreVisible = response.Paging?.MoreItems ?? false;

        return response.Data.ToList();
    }

    private bool ShouldRefresh()
    {
        return Challenges == null || !Challenges.Any();
    }
}
