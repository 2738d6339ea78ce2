/*
 * Shows the results of a running club's members for one selected week, grouped by event. It has a
 * text filter over the event groups and a date picker. Activation reads the active club from
 * settings, and when ShouldRefresh finds the shown data stale it only raises IsLoading. The fetch
 * itself is LoadClubResults, which RefreshCommand invokes. LoadClubResults stores the club id it
 * fetched in _clubId, and the next activation compares against it. Choosing a date also just
 * raises IsLoading, and the week sent to the website is read from the shared _selectedDate field.
 */
using System.Globalization;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Framework;
using Valsano.Messages;
using Valsano.Models;
using Valsano.Website;

namespace Valsano.ViewModels
{
    public class ClubsViewModel : Screen
    {
        public const string Name = "Clubs";
        public const string Icon = "flag_dark.png";
        
        private string _selectedClubName;
        private string _searchQuery;
        private bool _searchVisible;
        private ValsanoClubMemberResult _selectedClubResult;
        private bool _isLoading;
        private string _metaDescription;
        private string _formattedDate;
        private string _evDetail;
        /// <summary>
        /// Id of the club last passed to LoadClubResults, or empty when no club was active then.
        /// ShouldRefresh compares it with the active club to detect a switch.
        /// </summary>
        private string _clubId;
        private ValsanoClub _activeClub;
        /// <summary>
        /// Week used for the fetch and shown as FormattedDate. It starts at the constructor's
        /// Saturday and changes only through SelectDate.
        /// </summary>
        private DateTime _selectedDate;
        
        private readonly IValsanoWebsite _valsanoWebsite;
        private readonly IDialogProvider _dialogProvider;
        private readonly INavigator _navigationService;
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private readonly IValsanoSettingsManager _settingsManager;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly IBottomSheetService _bottomSheetService;

        public string SelectedClubName
        {
            get => _selectedClubName;
            set
            {
                _selectedClubName = value;
                NotifyOfPropertyChange(() => SelectedClubName);
            }
        }

        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                _searchQuery = value;
                // Re-runs the predicate built in the constructor, so ClubResults reflects the new
                // query before NoResults is re-announced.
                ClubResults.Filter();

                NotifyOfPropertyChange(() => SearchQuery);
                NotifyOfPropertyChange(() => NoResults);
            }
        }

        public bool SearchVisible
        {
            get => _searchVisible;
            set
            {
                _searchVisible = value;
				NotifyOfPropertyChange(() => SearchVisible);
            }
        }

        public ValsanoClubMemberResult SelectedClubResult
        {
            get => _selectedClubResult;
            set
            {
                _selectedClubResult = value;
                NotifyOfPropertyChange(() => SelectedClubResult);
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
                // NoResults and DatesEnabled are computed from IsLoading, so they are re-announced
                // whenever it changes.
                NotifyOfPropertyChange(() => NoResults);
                NotifyOfPropertyChange(() => DatesEnabled);
            }
        }
        
        public string MetaDescription
        {
            get => _metaDescription;
            set
            {
                _metaDescription = value;
                NotifyOfPropertyChange(() => MetaDescription);
            }
        }
        
        public string FormattedDate
        {
            get => _formattedDate;
            set
            {
                _formattedDate = value;
                NotifyOfPropertyChange(() => FormattedDate);
            }
        }
        
        public string EVDetail
        {
            get => _evDetail;
            set
            {
                _evDetail = value;
                NotifyOfPropertyChange(() => EVDetail);
            }
        }
        
        /// <summary>
        /// False while loading, so a list emptied at the start of a fetch does not count as having
        /// no results.
        /// </summary>
        public bool NoResults => !IsLoading && !ClubResults.FilteredItems.Any();
        /// <summary>
        /// Dates can be changed only when no fetch is running and at least one club is saved in
        /// settings.
        /// </summary>
        public bool DatesEnabled => !IsLoading && _settingsManager.Settings.ValsanoClubs.Any();

        public FilterableCollection<ClubEventGroup> ClubResults { get; private set; }
        public IToastProvider ToastProvider { get; private set; }

        public ICommand SearchCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public ICommand SettingsCommand { get; set; }

        public ClubsViewModel(
            IValsanoWebsite valsanoWebsite, 
            IToastProvider toastProvider, 
            IDialogProvider dialogProvider,
            INavigator navigationService,
            IValsanoLocationManager valsanoLocationManager,
            IValsanoSettingsManager settingsManager,
            IValsanoUserManager valsanoUserManager,
            IBottomSheetService bottomSheetService)
        {
            _valsanoWebsite = valsanoWebsite;
            _dialogProvider = dialogProvider;
            _navigationService = navigationService;
            _valsanoLocationManager = valsanoLocationManager;
            _settingsManager = settingsManager;
            _valsanoUserManager = valsanoUserManager;
            _bottomSheetService = bottomSheetService;

            ToastProvider = toastProvider;
            DisplayName = Name;

            SearchCommand = new Command(ToggleSearchVisible);
            RefreshCommand = new Command(async () => await LoadClubResults());
            SettingsCommand = new Command(async () => await _navigationService.NavigateToManageClubs());

            // The predicate rewrites the collection in place from MasterResults. An empty query
            // restores every group, and a query with matches keeps only those groups. A query with
            // no match leaves the current items as they were and returns false.
            ClubResults = new FilterableCollection<ClubEventGroup>(x =>
            {
                if (string.IsNullOrEmpty(_searchQuery))
                {
                    x.Clear();
                    x.AddRange(x.MasterResults);
                    return true;
                }
                
                // Substring match on group names that ignores case, accents and symbols. For
                // example, "cafe" matches "Café", and "stjohn" matches "St. John's" because the
                // space, dot and apostrophe are ignored.
                var items = x.MasterResults.Where(y => CultureInfo.InvariantCulture.CompareInfo.IndexOf(y.Name, _searchQuery, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreSymbols) >= 0);

                if (items.Any())
                {
                    x.Clear();
                    x.AddRange(items);
                    return true;
                }

                return false;
            });

            // The first week is the Saturday returned by DateParser.LastDayOfWeek. FormattedDate
            // is set alongside it so the label matches from the start.
            _selectedDate = DateParser.LastDayOfWeek(DayOfWeek.Saturday);
            FormattedDate = DateParser.ToDateAgo(_selectedDate, "dd MMMM yyyy");
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Re-read on every activation so that a change of active club in settings is picked up
            // when this screen is shown again. It is null when no saved club is active.
            _activeClub = _settingsManager.Settings.ValsanoClubs.FirstOrDefault(x => x.IsActive);
            EVDetail = _activeClub == null ? "No running club selected, please press the cog icon above to get started" : "No results found for the selected club";

            // Only flags loading here; the fetch itself runs in LoadClubResults.
            if (ShouldRefresh())
            {
                IsLoading = true;
            }
            
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task LoadClubResults()
        {
            // Recorded before the fetch so that ShouldRefresh can later tell whether the active
            // club changed since this load.
            _clubId = _activeClub?.Id ?? string.Empty;
            
            SelectedClubName = _activeClub?.Name ?? string.Empty;
            // Cleared first, so a failed or clubless load leaves an empty list rather than the
            // previous club's results.
            ClubResults.Items = new List<ClubEventGroup>();
            MetaDescription = string.Empty;
            
            if (_activeClub != null)
            {
                var response = await _valsanoWebsite.GetClubWeeklyResults(_clubId, _selectedDate.ToString("yyyy-MM-dd"));

                if (response.Success)
                {
                    var events = new List<ClubEventGroup>();

                    foreach (var evn in response.Data.Events)
                    {
                        // A known location's short name replaces the one in the response; events
                        // with no matching location keep their own.
                        var location = _valsanoLocationManager.GetLocation(evn.EventName);
                        evn.ShortName = location?.ShortName ?? evn.ShortName;

                        events.Add(new ClubEventGroup(evn.Results)
                        {
                            DisplayName = evn.ShortName,
                            TotalAthletes = evn.TotalAthletes,
                            EventNumber = evn.EventNumber
                        });
                    }

                    var orderedEvents = new List<ClubEventGroup>();
                    // Groups are sorted by display name and then assigned as one new list.
                    orderedEvents.AddRange(events.OrderBy(x => x.DisplayName));
                    ClubResults.Items = orderedEvents;

                    // For example, groups holding 2, 4 and 1 members give "7 club members at 3
                    // events".
                    MetaDescription = $"{events.Sum(x => x.Count)} club members at {events.Count} events";
                }
                else
                {
                    // On failure the response error is shown as a toast, and the list stays empty
                    // from the earlier clear.
                    ToastProvider.Show(response.Error, true);
                }
            }
            
            // Reached after success, failure and the no-club case alike, which ends the loading
            // state.
            IsLoading = false;
        }
        
        public async Task ResultSelected()
        {
            if (SelectedClubResult == null) return;

            var selected = SelectedClubResult;
            // The selection is reset at once, and the local copy keeps the member for whichever
            // action is chosen.
            SelectedClubResult = null;
            
            var items = new List<string> { "Profile" };
            
            // Compare is offered only when an active user exists.
            if (_valsanoUserManager.ActiveUser != null)
            {
                items.Add("Compare");
            }
            
            items.Add("Full Results");
            items.Add("Result Analysis");
            
            // The option labels double as the keys matched below, so any returned value that
            // matches none of them does nothing.
            var option = await _dialogProvider.ShowAlert(selected.Name, items);
            
            if (option == "Profile")
            {
                await _navigationService.NavigateToProfile(selected.Name, selected.Barcode);
            }
            else if (option == "Compare")
            {
                await _navigationService.NavigateToCompare(selected.Barcode);
            }
            else if (option == "Full Results")
            {
                await _navigationService.NavigateToResults(selected.ValsanoClubEvent.EventName, selected.ValsanoClubEvent.EventNumberAsNumber);
            }
            else if (option == "Result Analysis")
            {                  
                // Result analysis passes the displayed date text, not _selectedDate itself.
                await _navigationService.NavigateToResultSummary(selected.ValsanoClubEvent.EventName, selected.ValsanoClubEvent.EventNumberAsNumber, FormattedDate, selected.Barcode);
            }
        }
        
        public void SelectDate()
        {
            // The bottom sheet is cast to DatePickerViewModel and preset with the current week.
            var vm = _bottomSheetService.Show<DatePickerViewModel>() as DatePickerViewModel;
            vm.SelectedDate = _selectedDate;
            
            vm.Completed += (s, e) =>
            {
                // Picking the same date again changes nothing and starts no reload.
                if (vm.SelectedDate != _selectedDate)
                {
                    _selectedDate = vm.SelectedDate;
                    FormattedDate = DateParser.ToDateAgo(_selectedDate, "dd MMMM yyyy");
                    // As on activation, only the loading flag is raised here; LoadClubResults does
                    // the fetch.
                    IsLoading = true;
                }
            };
        }

        private void ToggleSearchVisible()
        {
            SearchVisible = !SearchVisible;
            // Clearing the query runs the filter with an empty string, which restores every group
            // whether search is being opened or closed.
            SearchQuery = string.Empty;
        }
        
        private bool ShouldRefresh()
        {
            // Refreshes when nothing is loaded, when no club is active, or when the active club
            // differs from the one last fetched. For example, loading club A and then making club
            // B active makes the next activation reload.
            return !ClubResults.Items.Any() || _activeClub == null || _clubId != _activeClub.Id;
        }
    }
}
