/*
 * Shows the active user's profile summary and a merged list of their most recent events, and lets
 * the user act on one of them. Activation only sets IsLoading; the actual fetch runs through
 * RefreshCommand, which calls LoadRecentResults. That method clears every displayed value, loads
 * locations, fetches the user's record by barcode, builds challenges, fills the summary strings
 * and the recent list, and may open a congratulations page. The cached _valsanoner record is
 * shared by the summary builders, ResultSelected and the visibility flags. ResultSelected then
 * offers a menu for the tapped event.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using Valsano.Data;
using Valsano.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.ViewModels
{
    public class MeViewModel : Screen
    {
        private string _name;
        private string _barcode;
        private string _valsanosTotal;
        private string _pb;
        private string _vounteerCount;
        private IList<Event> _recentValsanos;
        private Event _selectedResult;
        private bool _isLoading;
        /// <summary>
        /// Holds the fetched record for the active user, or null before a load or when no data came
        /// back. The visibility flags, ShouldRefresh and every summary builder read it.
        /// </summary>
        private ValsanonerDetailed _valsanoner;
        private readonly INavigator _navigationService;
        private readonly IValsanoUserManager _userManager;
        private readonly ISharedPrefs _sharedPrefs;
        private readonly IDialogProvider _dialogProvider;
        private readonly IFeedManager _feedManager;
        private readonly IValsanoChallengeManager _valsanoChallengeManager;
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private readonly IEventAggregator _events;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        public string Barcode
        {
            get => _barcode;
            set
            {
                _barcode = value;
                NotifyOfPropertyChange(() => Barcode);
            }
        }

        public string ValsanosTotal
        {
            get => _valsanosTotal;
            set
            {
                _valsanosTotal = value;
                NotifyOfPropertyChange(() => ValsanosTotal);
            }
        }

        public string PB
        {
            get => _pb;
            set
            {
                _pb = value;
                NotifyOfPropertyChange(() => PB);
            }
        }

        public string VounteerCount
        {
            get => _vounteerCount;
            set
            {
                _vounteerCount = value;
                NotifyOfPropertyChange(() => VounteerCount);
            }
        }

        public IList<Event> RecentValsanos
        {
            get => _recentValsanos;
            set
            {
                _recentValsanos = value;
                NotifyOfPropertyChange(() => RecentValsanos);
            }
        }

        public Event SelectedResult
        {
            get => _selectedResult;
            set
            {
                _selectedResult = value;
                NotifyOfPropertyChange(() => SelectedResult);
            }
        }

        /// <summary>
        /// Setting this also raises change notices for the three visibility flags, because each of
        /// them reads IsLoading.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
                NotifyOfPropertyChange(() => SummaryVisible);
                NotifyOfPropertyChange(() => AddBarcodeVisible);
                NotifyOfPropertyChange(() => NoData);
            }
        }

        public IToastProvider ToastProvider { get; private set; }

        public ICommand RefreshCommand { get; set; }

        public ICommand CreateBarcodeCommand { get; set; }

        /// <summary>
        /// When not loading, exactly one of SummaryVisible, AddBarcodeVisible and NoData is true.
        /// No active user gives AddBarcodeVisible, a user with data gives SummaryVisible, and a
        /// user without data gives NoData.
        /// </summary>
        public bool SummaryVisible
        {
            get { return !IsLoading && _valsanoner != null && _userManager.ActiveUser != null; }
        }

        public bool AddBarcodeVisible
        {
            get { return !IsLoading && _userManager.ActiveUser == null; }
        }

        public bool NoData
        {
            get { return !IsLoading && _valsanoner == null && _userManager.ActiveUser != null; }
        }

        public MeViewModel(INavigator navigationService, IToastProvider toastProvider, IValsanoUserManager userManager, ISharedPrefs sharedPrefs, IDialogProvider dialogProvider, IFeedManager feedManager, IValsanoChallengeManager valsanoChallengeManager, IValsanoLocationManager valsanoLocationManager, IEventAggregator events)
        {
            _navigationService = navigationService;
            _userManager = userManager;
            _sharedPrefs = sharedPrefs;
            _dialogProvider = dialogProvider;
            _feedManager = feedManager;
            _valsanoChallengeManager = valsanoChallengeManager;
            _valsanoLocationManager = valsanoLocationManager;
            _events = events;
            ToastProvider = toastProvider;
            DisplayName = "Me";

            RefreshCommand = new Microsoft.Maui.Controls.Command(async () => await LoadRecentResults());
            CreateBarcodeCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                // Only active countries are offered, but the lookup below searches all countries
                // by the chosen name. A dismissed dialog finds no match, so nothing opens.
                var countryNames = _valsanoLocationManager.Countries.Where(x => x.IsActive).Select(x => x.Name);
                var selectedCountry = await _dialogProvider.ShowAlert("Select Country", countryNames);
                var country = _valsanoLocationManager.Countries.FirstOrDefault(x => x.Name == selectedCountry);

                if (country != null)
                {
                    try
                    {
                        // Any exception from opening the browser is caught and discarded, so the
                        // command ends without a message.
                        await Microsoft.Maui.ApplicationModel.Browser.Default.OpenAsync(country.Url + "/register/", Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
                    }
                    catch
                    {
                    }
                }
            });

            // Starts with an empty list, so bindings see no items rather than null.
            RecentValsanos = new List<Event>();
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Keeps the loaded summary when both a record and an active user are present, so
            // returning to this screen does not mark it as loading again.
            if (ShouldRefresh())
            {
                IsLoading = true;
            }

            // The publish is not awaited, so activation goes on without waiting for the main menu
            // to refresh.
            _events.PublishOnUIThreadAsync(new RefreshMainMenuMessage(), cancellationToken);
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task NavigateToProfile()
        {
            await _navigationService.NavigateToProfile(Name, Barcode, _valsanoner);
        }

        public async Task NavigateToUsers()
        {
            await _navigationService.NavigateToUsers(true);
        }

        public Task ShowVolunteerEventNumberWarning()
        {
            return _dialogProvider.ShowAlert("Alert", "We don't currently have an accurate way of retrieving volunteering event numbers from valsano's database. This may result in them being reported incorrectly", "Ok");
        }

        public async Task ResultSelected()
        {
            if (SelectedResult == null)
            {
                return;
            }

            // Clears the selection before showing the menu, so the list drops its highlight and
            // the same item can be picked again.
            var selected = SelectedResult;
            SelectedResult = null;

            // Only these three event types get a menu, and taps on any other type are ignored. A
            // dialog result that matches none of the three options also does nothing.
            if (selected.EventType == EventType.Valsano || selected.EventType == EventType.Freedom || selected.EventType == EventType.Volunteer)
            {
                var result = await _dialogProvider.ShowAlert(selected.FormattedDate, new List<string> { "Full Results", "Result Analysis", "Event Info" });
                if (result == "Full Results")
                {
                    await _navigationService.NavigateToResults(selected.Name, selected.RunNumber);
                }
                else if (result == "Result Analysis")
                {
                    // Volunteer entries are summarised by the record's name and the event's role,
                    // while run entries use the user's barcode.
                    if (selected.EventType == EventType.Volunteer)
                    {
                        await _navigationService.NavigateToVolunteerSummary(_valsanoner.Name, selected.Location, selected.RunNumber, selected.FormattedDate, selected.Role, selected.Achievements);
                    }
                    else
                    {
                        await _navigationService.NavigateToResultSummary(selected.Name, selected.RunNumber, selected.FormattedDate, Barcode, selected.Achievements);
                    }
                }
                else if (result == "Event Info")
                {
                    // No page opens when the event name has no known location.
                    var location = _valsanoLocationManager.GetLocation(selected.Name);
                    if (location != null)
                    {
                        await _navigationService.NavigateToCourse(location);
                    }
                }
            }
        }

        public async Task LoadRecentResults()
        {
            // Clears the old values first, so a switched or removed user never sees the previous
            // user's data while the fetch runs.
            Name = string.Empty;
            Barcode = string.Empty;
            ValsanosTotal = string.Empty;
            PB = string.Empty;
            RecentValsanos = new List<Event>();
            _valsanoner = null;

            // Locations are loaded before the feed is built, so both GetLocation and the country
            // list are ready afterwards.
            await _valsanoLocationManager.LoadLocations();

            if (_userManager.ActiveUser != null)
            {
                var response = await _feedManager.GetValsanoner(_userManager.ActiveUser.Barcode);
                // DataAvailable and Success are checked separately. A response can carry data and
                // still show an error toast, or fail without replacing the cleared state.
                if (response.DataAvailable)
                {
                    _valsanoner = response.Data;
                    await _valsanoChallengeManager.BuildChallenges(_valsanoner);
                    BuildFeed();
                    // The call is not awaited, so the loading flag below can clear before the
                    // congratulations check finishes.
                    ShowCongratulationsDialog();
                }

                if (!response.Success)
                {
                    ToastProvider.Show(response.Error, true);
                }
            }

            // Loading ends here even when there is no active user, which brings up
            // AddBarcodeVisible.
            IsLoading = false;
        }

        private void BuildFeed()
        {
            Name = _userManager.ActiveUser.Name;
            Barcode = _userManager.ActiveUser.Barcode;
            CalculatePersonalBests();

            // Takes up to 10 items from each of the five sources, giving at most 50. It sorts them
            // newest first and keeps the top 10. For example, 12 runs and 3 volunteer stints are
            // cut to 10 runs plus 3 stints, and the 10 newest of those 13 remain.
            RecentValsanos =
              _valsanoner.AllValsanos.Take(10).Select(x => Event.FromValsano(x)).Concat(
              _valsanoner.FreedomRunSummaries.Take(10).Select(x => Event.FromFreedom(x))).Concat(
              _valsanoner.NotValsanoSummaries.Take(10).Select(x => Event.FromNotValsano(x))).Concat(
              _valsanoner.VolunteerSummariesDetailed.Take(10).Select(x => Event.FromVolunteer(x))).Concat(
              _valsanoChallengeManager.CompletedChallengesWithDate.Take(10).Select(x => Event.FromChallenge(x))).OrderByDescending(x => x.Date).Take(10).ToList();
        }

        private void CalculatePersonalBests()
        {
            var fastest = ValsanoStatsCalculator.GetFastestValsano(_valsanoner.AllValsanos);
            ValsanosTotal = $"{GetRunCountText()} {GetLocationCountText()}";
            // With no fastest run, only the fallback text is shown. Otherwise assisted runs get
            // the suffix, as in "PB 21:30 (Assisted) @ name".
            PB = fastest == null ? $"PB unavailable" : $"PB {fastest.FormattedTime}{(fastest.IsAssisted ? " (Assisted)" : string.Empty)} @ {fastest.ShortName}";
            VounteerCount = GetVolunteerText();
        }

        private string GetVolunteerText()
        {
            var times = _valsanoner.VolunteerSummaries.Sum(x => x.Times);
            var timesText = "time";
            var creditText = "credit";

            // The credit word follows the volunteering count, not the credit count. For example, 1
            // time with 3 credits gives "Volunteered 1 time for 3 credit", and 0 times gives
            // "Volunteered 0 times for 0 credits".
            if (times == 0 || times > 1)
            {
                timesText += "s";
                creditText += "s";
            }

            return $"Volunteered {times} {timesText} for {_valsanoner.VolunteerCredits} {creditText}";
        }

        /// <summary>
        /// Example: 1 run gives "1 valsano", and 0 or 5 runs give "0 valsanos" or "5 valsanos".
        /// </summary>
        private string GetRunCountText()
        {
            var runText = $"{_valsanoner.AllValsanos.Count} valsano";
            if (_valsanoner.AllValsanos.Count == 0 || _valsanoner.AllValsanos.Count > 1)
            {
                runText += "s";
            }

            return runText;
        }

        private string GetLocationCountText()
        {
            // Counts event summaries, so 1 gives "@ 1 location" and 0 or 4 give "@ 0 locations" or
            // "@ 4 locations".
            var runText = $"@ {_valsanoner.EventSummaries.Count} location";
            if (_valsanoner.EventSummaries.Count == 0 || _valsanoner.EventSummaries.Count > 1)
            {
                runText += "s";
            }

            return runText;
        }

        private async Task ShowCongratulationsDialog()
        {
            // RecentValsanos is sorted newest first, so these are the latest run and the latest
            // volunteer entry among the 10 kept items.
            var lastRun = RecentValsanos.FirstOrDefault(x => x.EventType == EventType.Valsano || x.EventType == EventType.Freedom);
            var lastVolunteer = RecentValsanos.FirstOrDefault(x => x.EventType == EventType.Volunteer);
            bool showRunCongrats = false;
            bool showVolunteerCongrats = false;

            if (lastRun != null)
            {
                // If the stored text is missing or does not parse, TryParse leaves
                // DateTime.MinValue, which never matches today, so the congratulation can show.
                DateTime.TryParse(_sharedPrefs.GetLastRunCongratulationsDate(), out var lastRunCongrats);
                // The congratulation shows only when the latest event happened today and has not
                // already been shown today. Today's date is stored before navigating, so later
                // refreshes on the same day skip it.
                if (DateTime.Now.Date == lastRun.Date.Date && DateTime.Now.Date != lastRunCongrats.Date)
                {
                    _sharedPrefs.SetLastRunCongratulationsDate(DateTime.Now.Date.ToString());
                    showRunCongrats = true;
                }
            }

            if (lastVolunteer != null)
            {
                DateTime.TryParse(_sharedPrefs.GetLastVolunteerCongratulationsDate(), out var lastVolunteerCongrats);
                if (DateTime.Now.Date == lastVolunteer.Date.Date && DateTime.Now.Date != lastVolunteerCongrats.Date)
                {
                    _sharedPrefs.SetLastVolunteerCongratulationsDate(DateTime.Now.Date.ToString());
                    showVolunteerCongrats = true;
                }
            }

            if (showRunCongrats || showVolunteerCongrats)
            {
                await _navigationService.NavigateToRunCongrats(showRunCongrats, showVolunteerCongrats);
            }
        }

        private bool ShouldRefresh()
        {
            // Returns true when nothing has been fetched yet or no user is active.
            return _valsanoner == null || _userManager.ActiveUser == null;
        }
    }
}
