/*
 * Screen listing one event's results fetched from the website, with a case-insensitive name
 * search, a refresh and a menu for each runner. Activation marks the screen as loading and sets a
 * one-shot cache flag, so the next LoadResults reuses results already held. Otherwise LoadResults
 * clears the view, fetches by Name and Url, and fills the filterable collection and the summary.
 * On failure it shows the error as a toast. Selecting a result offers navigation to the profile,
 * the comparison or the analysis.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Framework;
using Valsano.Website;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;

namespace Valsano.ViewModels
{
    public class NotValsanoResultsViewModel : Screen
    {
        string _date;
        public string Date
        {
            get => _date; set
            {
                _date = value;
                NotifyOfPropertyChange(() => Date);
            }
        }

        string _summary;
        public string Summary
        {
            get => _summary; set
            {
                _summary = value;
                NotifyOfPropertyChange(() => Summary);
            }
        }

        string _searchQuery;
        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                _searchQuery = value;
                // The filter predicate reads _searchQuery, so the field is set before Filter runs.
                // NoData is raised again because the filtered set may now be empty.
                ValsanoResults.Filter();
                NotifyOfPropertyChange(() => SearchQuery);
                NotifyOfPropertyChange(() => NoData);
            }
        }

        bool _searchVisible;
        public bool SearchVisible
        {
            get => _searchVisible;
            set
            {
                _searchVisible = value;
                NotifyOfPropertyChange(() => SearchVisible);
            }
        }

        public FilterableCollection<ValsanoResult> ValsanoResults { get; private set; }
        public IToastProvider ToastProvider { get; private set; }

        ValsanoResult _selectedValsanoResult;
        public ValsanoResult SelectedValsanoResult
        {
            get => _selectedValsanoResult; set
            {
                _selectedValsanoResult = value;
                NotifyOfPropertyChange(() => SelectedValsanoResult);
            }
        }

        bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading; set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
                NotifyOfPropertyChange(() => NoData);
            }
        }

        /// <summary>
        /// Uses FilteredItems, so a search that matches nothing shows the empty state even when
        /// results exist. It stays false while loading.
        /// </summary>
        public bool NoData => !IsLoading && !ValsanoResults.FilteredItems.Any();

        public ICommand SearchCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public ICommand AddCommand { get; set; }

        public string Url { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }

        readonly INavigator _navigationService;
        readonly IDialogProvider _dialogProvider;
        readonly IValsanoWebsite _valsanoWebsite;
        readonly IValsanoUserManager _valsanoUserManager;
        readonly IValsanoLocationManager _valsanoLocationManager;

        /// <summary>
        /// Set on each activation; LoadResults clears it only when it takes the cached path.
        /// </summary>
        bool _useCache;

        public NotValsanoResultsViewModel(INavigator navigationService, IDialogProvider dialogProvider, IToastProvider toastProvider, IValsanoWebsite valsanoWebsite, IValsanoUserManager valsanoUserManager, IValsanoLocationManager valsanoLocationManager)
        {
            _navigationService = navigationService;
            _dialogProvider = dialogProvider;
            _valsanoWebsite = valsanoWebsite;
            _valsanoUserManager = valsanoUserManager;
            _valsanoLocationManager = valsanoLocationManager;
            ToastProvider = toastProvider;
            DisplayName = string.Empty;

            SearchCommand = new Command(() => SearchVisible = true);
            RefreshCommand = new Command(async () => await LoadResults());
            AddCommand = new Command(async () => await Browser.OpenAsync("https://www.valsano.com/profile/notvalsano", BrowserLaunchMode.SystemPreferred));

            Date = string.Empty;
            Summary = string.Empty;
            // A null query keeps every result, and so does an empty one, since IndexOf finds an
            // empty string at 0. Otherwise a result stays when its Name contains the query,
            // ignoring case, under the invariant culture; query "SMI" keeps any name containing
            // "smi".
            ValsanoResults = new FilterableCollection<ValsanoResult>(x => _searchQuery == null || CultureInfo.InvariantCulture.CompareInfo.IndexOf(x.Name, _searchQuery, CompareOptions.IgnoreCase) >= 0);
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            DisplayName = ShortName;
            _useCache = true;
            // Set before the base call so the empty state stays hidden until LoadResults finishes.
            IsLoading = true;
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task ResultSelected()
        {
            if (SelectedValsanoResult == null)
                return;

            var selected = SelectedValsanoResult;
            // The selection is cleared before any dialog opens, so tapping the same row again
            // changes the selection once more.
            SelectedValsanoResult = null;

            // Unknown results get no menu.
            if (selected.ResultType == ValsanoResultType.Unknown)
                return;

            var options = new List<string> { "Profile" };
            // Compare is offered only when a user is active and the selected barcode differs from
            // that user's barcode.
            if (_valsanoUserManager.ActiveUser != null && _valsanoUserManager.ActiveUser.Barcode != selected.Barcode)
                options.Add("Compare");
            options.Add("Result Analysis");

            var selection = await _dialogProvider.ShowAlert(selected.Name, options);

            // Analysis receives the location looked up by Name, the result's date and barcode, and
            // the full unfiltered result list.
            if (selection == "Profile")
                await _navigationService.NavigateToProfile(selected.Name, selected.Barcode);
            else if (selection == "Compare")
                await _navigationService.NavigateToCompare(selected.Barcode);
            else if (selection == "Result Analysis")
                await _navigationService.NavigateToResultSummary(_valsanoLocationManager.GetLocation(Name), 0, selected.FormattedDate, selected.Barcode, ValsanoResults.Items.ToList());
        }

        public async Task LoadResults()
        {
            // On the first load after activation, results already held are kept and only the
            // loading state ends. Later calls fetch again.
            if (_useCache && ValsanoResults.Items.Any())
            {
                IsLoading = false;
                _useCache = false;
                return;
            }

            // Clearing first hides the previous date, summary and rows while the request runs, and
            // leaves them empty if it fails.
            Date = string.Empty;
            Summary = string.Empty;
            ValsanoResults.Items = new List<ValsanoResult>();

            var resultsResponse = await _valsanoWebsite.GetNotValsanoResults(Name, Url);

            if (resultsResponse.Success)
            {
                ValsanoResults.Items = new List<ValsanoResult>(resultsResponse.Data.Results);
                Date = resultsResponse.Data.DateRange;
                // Counts all fetched results, not just the filtered ones; 42 results give "42
                // Runners".
                Summary = $"{ValsanoResults.Items.Count} Runners";
            }
            else
            {
                ToastProvider.Show(resultsResponse.Error, true);
            }

            // Reached on both success and failure, so loading ends after either outcome.
            IsLoading = false;
        }
    }
}
