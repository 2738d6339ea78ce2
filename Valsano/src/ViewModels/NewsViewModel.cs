/*
 * Backs a news list screen. LoadNewsPosts fills NewsItems through FetchItems and keeps IsLoading,
 * NoData and LoadMoreVisible in step for the view. It replaces the list, or appends to it when
 * LoadMoreItems has set the fetch-more flag beforehand. Picking an item clears the selection and
 * navigates to that item's URL. CheckForUnreadNewsItems works apart from the list: it uses stored
 * preferences to ask the API for the latest item at most once every twelve hours, and opens that
 * item when it is new.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Data;

namespace Valsano.ViewModels
{
    public class NewsViewModel : Screen
    {
        public const string Name = "News";
        public const string Icon = "news_dark.png";
        /// <summary>
        /// Minimum gap between checks in CheckForUnreadNewsItems. A check 10 hours after the last
        /// one returns early, while a check 13 hours after it goes to the API.
        /// </summary>
        private const int NewsCheckIntervalInHours = 12;

        private ObservableCollection<NewsItem> _newsItems;
        private NewsItem _selectedNewsItem;
        private bool _isLoading;
        private bool _noData;
        private bool _loadMoreVisible;
        /// <summary>
        /// Cursor from the last successful fetch, or null when that response had no paging.
        /// </summary>
        private string _cursor;
        /// <summary>
        /// Set by LoadMoreItems and cleared at the end of every LoadNewsPosts, so it affects a
        /// single load only.
        /// </summary>
        private bool _isFetchingMore;
        private readonly INavigator _navigationService;
        private readonly IValsanoApi _valsanoApi;
        private readonly ISharedPrefs _sharedPrefs;

        public ObservableCollection<NewsItem> NewsItems
        {
            get => _newsItems;
            set
            {
                _newsItems = value;
                NotifyOfPropertyChange(() => NewsItems);
            }
        }

        public NewsItem SelectedNewsItem
        {
            get => _selectedNewsItem;
            set
            {
                _selectedNewsItem = value;
                NotifyOfPropertyChange(() => SelectedNewsItem);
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

        public bool LoadMoreVisible
        {
            get => _loadMoreVisible;
            set
            {
                _loadMoreVisible = value;
                NotifyOfPropertyChange(() => LoadMoreVisible);
            }
        }

        public IToastProvider ToastProvider { get; private set; }

        public ICommand RefreshCommand { get; set; }

        public NewsViewModel(INavigator navigationService, IToastProvider toastProvider, IValsanoApi valsanoApi, ISharedPrefs sharedPrefs)
        {
            _navigationService = navigationService;
            _valsanoApi = valsanoApi;
            _sharedPrefs = sharedPrefs;
            ToastProvider = toastProvider;
            DisplayName = Name;
            // Whether this replaces or appends depends on _isFetchingMore at the moment it runs.
            RefreshCommand = new Command(async () => await LoadNewsPosts());
            NewsItems = new ObservableCollection<NewsItem>();
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Loading is flagged only while the list is empty, so returning to a filled list keeps
            // what is shown. LoadNewsPosts clears IsLoading again when it finishes.
            if (ShouldRefresh())
            {
                IsLoading = true;
            }

            return base.OnActivateAsync(cancellationToken);
        }

        public async Task LoadNewsPosts()
        {
            NoData = false;
            LoadMoreVisible = false;
            // An empty list always takes the replace path, even when load-more was requested.
            if (!NewsItems.Any() || !_isFetchingMore)
            {
                var items = await FetchItems();
                // A new collection is assigned, so the setter raises one change for the whole
                // list.
                NewsItems = new ObservableCollection<NewsItem>(items);
            }
            else
            {
                var items = await FetchItems(_cursor);
                foreach (var item in items)
                {
                    NewsItems.Add(item);
                }
            }

            _isFetchingMore = false;
            // A failed fetch over an empty list shows the no-data state, while a failed append
            // keeps the old items.
            NoData = !NewsItems.Any();
            IsLoading = false;
        }

        public async Task NewsItemSelected()
        {
            if (SelectedNewsItem == null)
            {
                return;
            }

            // The selection is cleared before navigating, so the same item can be picked again
            // after returning.
            var newsItem = SelectedNewsItem;
            SelectedNewsItem = null;

            await _navigationService.NavigateToNewsItem(newsItem.Url, Name);
        }

        public async Task CheckForUnreadNewsItems()
        {
            var lastNewsCheckDate = _sharedPrefs.GetLastNewsCheckDate();
            if (lastNewsCheckDate >= DateTime.UtcNow.Subtract(TimeSpan.FromHours(NewsCheckIntervalInHours)))
            {
                return;
            }

            var newsResponse = await _valsanoApi.GetLatestNewsItem();
            if (!newsResponse.Success)
            {
                return;
            }

            // The check time is stored only after a successful response, so a failure is retried
            // on the next call instead of waiting out the interval.
            _sharedPrefs.SetLastNewsCheckDate(DateTime.UtcNow);

            var lastSeenId = _sharedPrefs.GetLastSeenNewsItemId();
            if (string.IsNullOrWhiteSpace(newsResponse.Data.NewsItemId)
                || newsResponse.Data.NewsItemId == lastSeenId)
            {
                return;
            }

            _sharedPrefs.SetLastSeenNewsItemId(newsResponse.Data.NewsItemId);

            // When no id was stored before, this is the first check: the id is recorded but
            // nothing is opened. Only items newer than one already seen get shown.
            if (!string.IsNullOrWhiteSpace(lastSeenId))
            {
                await _navigationService.NavigateToNewsItem(newsResponse.Data.Url, "Latest News");
            }
        }

        public void LoadMoreItems()
        {
            // This only sets state; the next LoadNewsPosts call does the append.
            _isFetchingMore = true;
            IsLoading = true;
        }

        /// <summary>
        /// Fetches the news items, which the API sends in one list. On failure it shows a toast and
        /// returns an empty list, leaving _cursor and LoadMoreVisible as they were.
        /// </summary>
        private async Task<IList<NewsItem>> FetchItems(string cursor = null)
        {
            var response = await _valsanoApi.GetNewsItems();

            if (!response.Success)
            {
                ToastProvider.Show(response.Error, true);
                return new List<NewsItem>();
            }

            // Paging is optional in the response. Without it, the cursor becomes null and
            // load-more is hidden.
            _cursor = response.Paging?.Cursor;
            LoadMoreVisible = response.Paging?.MoreItems ?? false;
            return response.Data;
        }

        private bool ShouldRefresh()
        {
            return !NewsItems.Any();
        }
    }
}
