/*
 * Shows one runner's result at one run of an event. Activation finds the location by Name if none
 * was set and turns loading on. LoadResults then gets that run's results from the location's
 * country site, keeps only finishers, and CalculateStats turns the entry matching Barcode into
 * display text, positions and percentiles. Name, RunNumber, Date and Barcode must be set before
 * activation. Every bindable setter raises a change notification on each assignment, even when the
 * value is unchanged.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Valsano.Website;
using Valsano.Core.Managers;

namespace Valsano.ViewModels
{
    /// <summary>
    /// Screen, from Caliburn.Micro, supplies DisplayName, the activation hook and
    /// NotifyOfPropertyChange used by every setter below.
    /// </summary>
    public class ResultSummaryViewModel : Screen
    {
        private string _atheleteName;
        private string _ageGroup;
        private string _club;
        private string _notes;
        private string _eventNameAndRunNumber;
        private string _time;
        private string _gapToPB;
        private string _position;
        private string _genderPosition;
        private string _ageGroupPosition;
        private string _ageGradePosition;
        private string _totalRuns;
        private string _totalVolunteers;
        private float _ageGrade;
        private string _formattedAgeGrade;
        private bool _hideAgeGrade;
        private bool _isLoading;

        private readonly IValsanoWebsite _valsanoWebsite;
        private readonly IValsanoLocationManager _valsanoLocationManager;

        public ResultSummaryViewModel(
            IToastProvider toastProvider,
            IValsanoWebsite valsanoWebsite,
            IValsanoLocationManager valsanoLocationManager)
        {
            _valsanoWebsite = valsanoWebsite;
            _valsanoLocationManager = valsanoLocationManager;
            ToastProvider = toastProvider;
            // Stays empty until activation replaces it with Date.
            DisplayName = string.Empty;

            // Refresh runs the whole load again, including the shortcut that reuses results
            // already holding the runner's barcode.
            RefreshCommand = new Command(async () => await LoadResults());
        }

        public string AtheleteName
        {
            get => _atheleteName;
            set
            {
                _atheleteName = value;
                NotifyOfPropertyChange(() => AtheleteName);
            }
        }

        public string AgeGroup
        {
            get => _ageGroup;
            set
            {
                _ageGroup = value;
                NotifyOfPropertyChange(() => AgeGroup);
            }
        }

        public string Club
        {
            get => _club;
            set
            {
                _club = value;
                NotifyOfPropertyChange(() => Club);
            }
        }

        public string Notes
        {
            get => _notes;
            set
            {
                _notes = value;
                NotifyOfPropertyChange(() => Notes);
            }
        }

        public string EventNameAndRunNumber
        {
            get => _eventNameAndRunNumber;
            set
            {
                _eventNameAndRunNumber = value;
                NotifyOfPropertyChange(() => EventNameAndRunNumber);
            }
        }

        public string Time
        {
            get => _time;
            set
            {
                _time = value;
                NotifyOfPropertyChange(() => Time);
            }
        }

        public string GapToPB
        {
            get => _gapToPB;
            set
            {
                _gapToPB = value;
                NotifyOfPropertyChange(() => GapToPB);
            }
        }

        public string Position
        {
            get => _position;
            set
            {
                _position = value;
                NotifyOfPropertyChange(() => Position);
            }
        }

        public string GenderPosition
        {
            get => _genderPosition;
            set
            {
                _genderPosition = value;
                NotifyOfPropertyChange(() => GenderPosition);
            }
        }

        public string AgeGroupPosition
        {
            get => _ageGroupPosition;
            set
            {
                _ageGroupPosition = value;
                NotifyOfPropertyChange(() => AgeGroupPosition);
            }
        }

        public string AgeGradePosition
        {
            get => _ageGradePosition;
            set
            {
                _ageGradePosition = value;
                NotifyOfPropertyChange(() => AgeGradePosition);
            }
        }

        public string TotalRuns
        {
            get => _totalRuns;
            set
            {
                _totalRuns = value;
                NotifyOfPropertyChange(() => TotalRuns);
            }
        }

        public string TotalVolunteers
        {
            get => _totalVolunteers;
            set
            {
                _totalVolunteers = value;
                NotifyOfPropertyChange(() => TotalVolunteers);
            }
        }

        /// <summary>
        /// The four percentiles start at 50, the middle of the range the calculations return, until
        /// CalculateStats overwrites them.
        /// </summary>
        private double _timeOverallPercentile = 50;
        public double TimeOverallPercentile
        {
            get => _timeOverallPercentile;
            set
            {
                _timeOverallPercentile = value;
                NotifyOfPropertyChange(() => TimeOverallPercentile);
            }
        }

        private double _timeGenderPercentile = 50;
        public double TimeGenderPercentile
        {
            get => _timeGenderPercentile;
            set
            {
                _timeGenderPercentile = value;
                NotifyOfPropertyChange(() => TimeGenderPercentile);
            }
        }

        private double _timeAgeGroupPercentile = 50;
        public double TimeAgeGroupPercentile
        {
            get => _timeAgeGroupPercentile;
            set
            {
                _timeAgeGroupPercentile = value;
                NotifyOfPropertyChange(() => TimeAgeGroupPercentile);
            }
        }

        private double _timeAgeGradePercentile = 50;
        public double TimeAgeGradePercentile
        {
            get => _timeAgeGradePercentile;
            set
            {
                _timeAgeGradePercentile = value;
                NotifyOfPropertyChange(() => TimeAgeGradePercentile);
            }
        }

        public float AgeGrade
        {
            get => _ageGrade;
            set
            {
                _ageGrade = value;
                NotifyOfPropertyChange(() => AgeGrade);
            }
        }

        public string FormattedAgeGrade
        {
            get => _formattedAgeGrade;
            set
            {
                _formattedAgeGrade = value;
                NotifyOfPropertyChange(() => FormattedAgeGrade);
            }
        }

        public bool HideAgeGrade
        {
            get => _hideAgeGrade;
            set
            {
                _hideAgeGrade = value;
                NotifyOfPropertyChange(() => HideAgeGrade);
            }
        }

        public IToastProvider ToastProvider { get; private set; }

        public ICommand RefreshCommand { get; set; }

        public string Name { get; set; }
        public int RunNumber { get; set; }

        /// <summary>
        /// Copied into DisplayName on activation.
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// Picks out the runner's own entry in Results; both the cached check and the
        /// fetched-results check match on it.
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// May be set before loading; if it already holds an entry with Barcode, LoadResults reuses
        /// it without a web call.
        /// </summary>
        public IList<ValsanoResult> Results { get; set; }
        public List<Achievement> Achievements { get; set; }

        /// <summary>
        /// Can be preset; otherwise it is looked up by Name on activation.
        /// </summary>
        public ValsanoLocation Location { get; set; }

        public bool IsLoading
        {
            get => _isLoading; 
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
                // NoData depends on Results, which raises no notification of its own, so it is
                // re-announced at each loading change to keep the view in step.
                NotifyOfPropertyChange(() => NoData);
            }
        }

        /// <summary>
        /// True for both a null and an empty list.
        /// </summary>
        public bool NoData => Results == null || !Results.Any();


        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The lookup by Name runs only when no Location was supplied; a null result leaves
            // IsLoading false and makes LoadResults show a toast.
            Location ??= _valsanoLocationManager.GetLocation(Name);
            DisplayName = Date;

            if (Location != null)
            {
                IsLoading = true;
            }

            return base.OnActivateAsync(cancellationToken);
        }

        public async Task LoadResults()
        {
            // Without a location there is no country URL to query, so the method toasts and
            // returns.
            if (Location == null)
            {
                ToastProvider.Show("Location does not exist", true);
                return;
            }

            // Cached path: the held list already contains the runner, so the stats are rebuilt
            // from it and the fetch is skipped.
            if (Results != null && Results.Any(x => x.Barcode == Barcode))
            {
                CalculateStats();
                IsLoading = false;
                return;
            }

            // The request names the event and run number and goes to the URL of the location's
            // country.
            var response = await _valsanoWebsite.GetValsanoResultsByRunNumber(Name, RunNumber, Location.ValsanoCountry.Url);
            if (response.Success)
            {
                // Unknown runners and volunteers are dropped before any count or position is worked
                // out, so every "of N" total counts finishers only.
                var finishers = response.Data.Results.Where(x => x.ResultType != ValsanoResultType.Unknown && x.ResultType != ValsanoResultType.Volunteer).ToList();
                // Results replace the held list only when the barcode is among the finishers.
                // Otherwise the old list stays, no stats are set, and NoData stays true if nothing
                // was held before.
                if (finishers.Any(x => x.Barcode == Barcode))
                {
                    Results = finishers;
                    CalculateStats();
                }
            }
            else
            {
                // On failure the error text is shown and any held Results stay as they were.
                ToastProvider.Show(response.Error, true);

            }

            // Reached after both success and a failed response, so the loading indicator clears
            // either way.
            IsLoading = false;
        }

        private void CalculateStats()
        {
            // First would throw if no entry matched, but both callers reach here only after
            // checking that Results holds the barcode.
            var usersResult = Results.First(x => x.Barcode == Barcode);

            // These queries are deferred and are evaluated again each time they are counted,
            // ordered or passed on below.
            var genderResults = Results.Where(x => x.Gender == usersResult.Gender);
            var ageCategoryResults = Results.Where(x => x.AgeCategory == usersResult.AgeCategory);
            // Sorting by time puts the fastest first, and IndexOf plus one turns the zero-based
            // index into a position: for times 20:00, 21:00 and 22:00, the 21:00 runner is 2.
            var ageCategoryPosition = ageCategoryResults.OrderBy(x => x.Time.TotalSeconds).ToList().IndexOf(usersResult) + 1;
            // Highest age grade comes first, so the best age grade takes position 1.
            var ageGradePosition = Results.OrderByDescending(x => x.AgeGrade).ToList().IndexOf(usersResult) + 1;

            // The position from the data is used unless it is 0; in that case it is worked out
            // from times within the same gender.
            var genderPosition = usersResult.GenderPosition == 0 ? CalculateGenderPosition(genderResults, usersResult) : usersResult.GenderPosition;

            AtheleteName = usersResult.Name;
            AgeGroup = usersResult.AgeCategory;
            Club = usersResult.Club;
            Notes = usersResult.Notes;
            EventNameAndRunNumber = $"{Location.ShortName} #{RunNumber}";
            Time = $"Time {usersResult.FormattedTime}";
            // The gap is set only when the run is not a PB and the PB is not TimeSpan.MaxValue;
            // otherwise GapToPB keeps whatever it held before.
            if (!usersResult.IsPB && usersResult.PB != TimeSpan.MaxValue)
            {
                GapToPB = "Gap to pb +" + Common.TimeParser.FormatTime(usersResult.Time - usersResult.PB);
            }

            FormattedAgeGrade = "Age grade " + usersResult.FormattedAgeGrade;
            // The position comes from the data, but the total is the count of finishers in
            // Results.
            Position = $"Overall position {usersResult.Position} of {Results.Count}";
            GenderPosition = $"Gender position {genderPosition} of {genderResults.Count()}";
            AgeGroupPosition = $"Age group position {ageCategoryPosition} of {ageCategoryResults.Count()}";
            AgeGradePosition = $"Age grade position {ageGradePosition} of {Results.Count}";
            AgeGrade = usersResult.AgeGrade;

            TotalRuns = $"Total runs {usersResult.TotalRuns}";
            TotalVolunteers = $"Total volunteers {usersResult.TotalVolunteers}";

            // The time percentiles compare against everyone, the same gender and the same age
            // category, and each set includes the runner.
            TimeOverallPercentile = CalculatePercentileForTime(Results, usersResult);
            TimeGenderPercentile = CalculatePercentileForTime(genderResults, usersResult);
            TimeAgeGroupPercentile = CalculatePercentileForTime(ageCategoryResults, usersResult);
            TimeAgeGradePercentile = CalculatePercentileForAgeGrade(Results, usersResult);

            // The view hides age grade details when the result has none.
            HideAgeGrade = !usersResult.HasAgeGrade;
        }

        /// <summary>
        /// Ranks by time in seconds, fastest first; OrderBy is stable, so tied runners keep their
        /// order from Results.
        /// </summary>
        private int CalculateGenderPosition(IEnumerable<ValsanoResult> items, ValsanoResult calculateFor)
        {
            return items.OrderBy(x => x.Time.TotalSeconds).ToList().IndexOf(calculateFor) + 1;
        }

        /// <summary>
        /// Half of the tied entries count as beaten, rounded down, with the runner included among
        /// the ties. Example: 10 entries, 3 faster, 2 tied gives (3 + 1) / 10 * 100 = 40, so 60 is
        /// returned. A runner nobody beat, with no other ties, gets 100. Every set passed in
        /// contains the runner, so the count is at least 1.
        /// </summary>
        private double CalculatePercentileForTime(IEnumerable<ValsanoResult> items, ValsanoResult calculateFor)
        {
            // The ordering does not change any of the counts taken from it.
            var timeOrderedItems = items.OrderBy(x => x.Time);
            double timeBeaten = timeOrderedItems.Count(x => x.Time < calculateFor.Time);
            double timeTie = timeOrderedItems.Count(x => x.Time == calculateFor.Time);

            return 100 - ((timeBeaten + Math.Floor(timeTie / 2.0)) / timeOrderedItems.Count() * 100);
        }

        /// <summary>
        /// Mirrors the time version, but a higher age grade is better. Example: grades 70, 65, 65,
        /// 60 and the runner at 65 gives 1 beaten plus floor(2 / 2) = 2, then 2 / 4 * 100 = 50, so
        /// 50 is returned.
        /// </summary>
        private double CalculatePercentileForAgeGrade(IEnumerable<ValsanoResult> items, ValsanoResult calculateFor)
        {
            var timeOrderedItems = items.OrderByDescending(x => x.AgeGrade);
            double timeBeaten = timeOrderedItems.Count(x => x.AgeGrade > calculateFor.AgeGrade);
            // Ties use exact float equality on AgeGrade.
            double timeTie = timeOrderedItems.Count(x => x.AgeGrade == calculateFor.AgeGrade);

            return 100 - ((timeBeaten + Math.Floor(timeTie / 2.0)) / timeOrderedItems.Count() * 100);
        }
    }
}
