/*
 * Shows leagues from IValsanoApi ten per page, filtered by IncludeRecent, and opens the league the
 * user picks. Activation with an empty list, a change to IncludeRecent and LoadMore only set
 * IsLoading. The fetch itself happens in LoadLeagues, reached through RefreshCommand. LoadLeagues
 * either replaces the list with the first page or, right after LoadMore, appends the page after
 * the saved cursor.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Valsano.ViewModels;

public class FindLeagueViewModel : Screen
{
    #region Fields

    private ObservableCollection<League> _leagues;
    private League _selectedLeague;
    private bool _includeRecent;
    private bool _isLoading;
    private bool _loadMoreVisible;

    /// <summary>
    /// Paging cursor from the last successful fetch; null asks for the first page, and a failed
    /// fetch leaves it unchanged.
    /// </summary>
    private string _cursor;
    /// <summary>
    /// Set by LoadMore and cleared at the end of every LoadLeagues, so only the fetch right after
    /// LoadMore appends.
    /// </summary>
    private bool _isFetchingMore;

    private readonly INavigator _navigator;
    private readonly IValsanoApi _valsanoApi;
    private readonly IToastProvider _toastProvider;

    #endregion

    #region Properties

    public ObservableCollection<League> Leagues
    {
        get => _leagues;
        set { _leagues = value; NotifyOfPropertyChange(() => Leagues); }
    }

    public League SelectedLeague
    {
        get => _selectedLeague;
        set { _selectedLeague = value; NotifyOfPropertyChange(() => SelectedLeague); }
    }

    public bool IncludeRecent
    {
        get => _includeRecent;
        set { _includeRecent = value; NotifyOfPropertyChange(() => IncludeRecent); IsLoading = true; }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set { _isLoading = value; NotifyOfPropertyChange(() => IsLoading); NotifyOfPropertyChange(() => NoData); }
    }

    public bool LoadMoreVisible
    {
        get => _loadMoreVisible;
        set { _loadMoreVisible = value; NotifyOfPropertyChange(() => LoadMoreVisible); }
    }

    /// <summary>
    /// True only once loading has finished with an empty or null list; while IsLoading is true the
    /// empty state stays hidden.
    /// </summary>
    public bool NoData => !IsLoading && (Leagues == null || !Leagues.Any());

    public ICommand RefreshCommand { get; set; }
    public ICommand HelpCommand { get; set; }

    #endregion

    #region Constructors

    public FindLeagueViewModel(INavigator navigator, IValsanoApi valsanoApi, IToastProvider toastProvider)
    {
        _navigator = navigator;
        _valsanoApi = valsanoApi;
        _toastProvider = toastProvider;

        DisplayName = "Find A League";

        Leagues = new ObservableCollection<League>();

        RefreshCommand = new Command(async () => await LoadLeagues());
        HelpCommand = new Command(() => _navigator.NavigateToLeaguesHelp());
    }
    #endregion

    #region Lifecycle

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        if (ShouldRefresh())
            IsLoading = true;

        return base.OnActivateAsync(cancellationToken);
    }

    #endregion

    #region Public

    public async Task LeagueSelected()
    {
        if (SelectedLeague == null)
            return;

        var league = SelectedLeague;
        // Clearing the selection first means a later tap on the same row changes SelectedLeague
        // again; the local keeps the league for navigation.
        SelectedLeague = null;

        await _navigator.NavigateToLeague(league.Id, league.Name);
    }

    public async Task LoadLeagues()
    {
        // Hidden during the fetch; FetchItems sets it again from the response paging, and a
        // missing Paging block keeps it hidden.
        LoadMoreVisible = false;

        // An empty list always takes the first-page path, even after LoadMore, since there is
        // nothing to append to.
        if (!Leagues.Any() || !_isFetchingMore)
        {
            var items = await FetchItems(null);
            Leagues = new ObservableCollection<League>(items);
        }
        else
        {
            foreach (var item in await FetchItems(_cursor))
                Leagues.Add(item);
        }

        _isFetchingMore = false;
        // Set last so the NoData notification it raises sees the new or extended Leagues.
        IsLoading = false;
    }

    public void LoadMore()
    {
        _isFetchingMore = true;
        IsLoading = true;
    }

    #endregion

    #region Private

    private async Task<IList<League>> FetchItems(string cursor)
    {
        var response = await _valsanoApi.GetLeagues(IncludeRecent, 10, cursor);
        if (!response.Success)
        {
            _toastProvider.Show(response.Error, true);
            // On failure the caller gets an empty list, so a first-page load clears Leagues, an
            // append adds nothing and LoadMoreVisible stays false.
            return new List<League>();
        }

        _cursor = response.Paging?.Cursor;
        LoadMoreVisible = response.Paging?.MoreItems ?? false;

        return response.Data;
    }

    private bool ShouldRefresh() => Leagues == null || !Leagues.Any();

    #endregion
}
