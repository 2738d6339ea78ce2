/*
 * Builds a side-by-side table of summary statistics for two profiles and shows it in a tab.
 * Between Open and Close the view model receives CompareUpdateMessage from the event aggregator. A
 * message flagged as loading puts the tab into its loading state. A later message that carries
 * both profiles' data becomes a list of SummaryComparison rows, each with a label and one text
 * value per side, mostly computed through ValsanoStatsCalculator and ValsanoClubsCalculator, with
 * distances and several indices depending on the current settings. The refresh command publishes a
 * RefreshProfileMessage unless a loading message has set a flag that absorbs one refresh.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using Valsano.Messages;
using Valsano.Models;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;

namespace Valsano.ViewModels;

/// <summary>
/// Implementing IHandle lets the aggregator deliver each CompareUpdateMessage to HandleAsync once
/// Open has subscribed this instance.
/// </summary>
public class CompareSummaryViewModel : TabViewModel, IHandle<CompareUpdateMessage>
{
    private string _yourName;
    private string _theirName;
    private string _yourAgeCategory;
    private string _theirAgeCategory;

    private IList<SummaryComparison> _comparisons;
    private SummaryComparison _selectedComparision;
    private bool _isLoading;

    private readonly IEventAggregator _events;
    private readonly IValsanoSettingsManager _settingsManager;

    /// <summary>
    /// Set when a loading message switches IsLoading on; TriggerRefresh then skips publishing once
    /// and clears it, and the flag stays set until the next refresh command runs, even if loading
    /// has already finished.
    /// </summary>
    private bool _preventRefreshMessage = false;

    public string YourName
    {
        get => _yourName;
        set
        {
            _yourName = value;
            NotifyOfPropertyChange(() => YourName);
        }
    }

    public string TheirName
    {
        get => _theirName;
        set
        {
            _theirName = value;
            NotifyOfPropertyChange(() => TheirName);
        }
    }

    public string YourAgeCategory
    {
        get => _yourAgeCategory;
        set
        {
            _yourAgeCategory = value;
            NotifyOfPropertyChange(() => YourAgeCategory);
        }
    }

    public string TheirAgeCategory
    {
        get => _theirAgeCategory;
        set
        {
            _theirAgeCategory = value;
            NotifyOfPropertyChange(() => TheirAgeCategory);
        }
    }

    public IList<SummaryComparison> Comparisons
    {
        get => _comparisons;
        set
        {
            _comparisons = value;
            NotifyOfPropertyChange(() => Comparisons);
        }
    }

    public SummaryComparison SelectedComparison
    {
        get => _selectedComparision;
        set
        {
            _selectedComparision = value;
            NotifyOfPropertyChange(() => SelectedComparison);
        }
    }

    /// <summary>
    /// Also raises notifications for AnySummaries and NoData, because both read IsLoading and
    /// Comparisons; the Comparisons setter does not raise them, so a new list only reaches those
    /// two properties once IsLoading is set again.
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
            NotifyOfPropertyChange(() => AnySummaries);
            NotifyOfPropertyChange(() => NoData);
        }
    }

    /// <summary>
    /// While loading, both this and NoData are false, and otherwise exactly one of them is true;
    /// reading either needs Comparisons to be non-null, which holds because the constructor and
    /// HandleAsync always assign a list.
    /// </summary>
    public bool AnySummaries => !IsLoading && Comparisons.Any();

    public bool NoData => !IsLoading && !Comparisons.Any();

    public ICommand RefreshCommand { get; set; }

    public CompareSummaryViewModel(IEventAggregator events, IValsanoSettingsManager settingsManager)
    {
        _events = events;
        _settingsManager = settingsManager;

        DisplayName = "Comapre summaries tab";

        Icon = "show_chart_light.png";
        Label = "Summary";

        // Every execution goes through TriggerRefresh, which decides whether a refresh request is
        // actually published.
        RefreshCommand = new Microsoft.Maui.Controls.Command(async () =>
        {
            await TriggerRefresh();
        });

        // Starts empty so AnySummaries and NoData can be read before any message has arrived.
        Comparisons = new List<SummaryComparison>();
    }

    /// <summary>
    /// Messages are only received between Open and Close, and SubscribeOnPublishedThread runs
    /// HandleAsync on whichever thread published the message.
    /// </summary>
    public override void Open()
    {
        _events.SubscribeOnPublishedThread(this);
    }

    public override void Close()
    {
        _events.Unsubscribe(this);
    }

    /// <summary>
    /// A loading message only changes state. Any other message replaces the whole list, or empties
    /// it when either profile lacks data, and then ends loading. All the work is synchronous, so a
    /// completed task is returned.
    /// </summary>
    public Task HandleAsync(CompareUpdateMessage message, CancellationToken cancellationToken)
    {
        if (message.IsLoading)
        {
            // A repeated loading message while already loading does nothing, so the flag is only
            // set on the change into the loading state.
            if (!IsLoading)
            {
                _preventRefreshMessage = true;
                IsLoading = true;
            }
        }
        else
        {
            // Both profiles must have data; if one side is missing the table is cleared, and
            // NoData turns true once loading ends.
            if (message.YourProfile.DataAvailable && message.TheirProfile.DataAvailable)
            {
                // Rows are added in display order, each holding a label and a string for each
                // side.
                List<SummaryComparison> list = new List<SummaryComparison>();
                var your = message.YourProfile.Data;
                var their = message.TheirProfile.Data;

                // The names and age categories are only updated in this branch, so they keep their
                // previous values when the table is cleared.
                YourName = your.Name;
                TheirName = their.Name;
                YourAgeCategory = your.AgeCategory;
                TheirAgeCategory = their.AgeCategory;

                // Counts the entries in AllValsanos and in EventSummaries, so a profile with 40
                // runs at 12 places shows 40 and 12.
                list.Add(new SummaryComparison { Name = "Total valsanos", Yours = your.AllValsanos.Count.ToString(), Theirs = their.AllValsanos.Count.ToString() });
                list.Add(new SummaryComparison { Name = "Total locations", Yours = your.EventSummaries.Count.ToString(), Theirs = their.EventSummaries.Count.ToString() });

                var yourPb = ValsanoStatsCalculator.GetFastestValsano(your.AllValsanos);
                var theirPb = ValsanoStatsCalculator.GetFastestValsano(their.AllValsanos);

                // Joins the time and the short event name with an at sign. The next row reuses the
                // same result for its date, and both rows show Unavailable when no fastest run is
                // found.
                list.Add(new SummaryComparison { 
                    Name = "PB", 
                    Yours = yourPb != null ? $"{yourPb.FormattedTime} @ {yourPb.ShortName}" : "Unavailable", 
                    Theirs = theirPb != null ? $"{theirPb.FormattedTime} @ {theirPb.ShortName}" : "Unavailable" 
                });
                list.Add(new SummaryComparison { 
                    Name = "PB date",
                    Yours = yourPb != null ? yourPb.FormattedDate : "Unavailable",
                    Theirs = theirPb != null ? theirPb.FormattedDate : "Unavailable"
                });

                var yourAgeGrade = ValsanoStatsCalculator.GetBestAgeGradeResult(your.AllValsanos, EventType.Valsano);
                var theirAgeGrade = ValsanoStatsCalculator.GetBestAgeGradeResult(their.AllValsanos, EventType.Valsano);

                // An age grade of zero or below is treated like a missing result.
                list.Add(new SummaryComparison { 
                    Name = "Best age grade",
                    Yours = yourAgeGrade != null && yourAgeGrade.AgeGrade > 0 ? yourAgeGrade.FormattedAgeGrade : "Unavailable",
                    Theirs = theirAgeGrade != null && theirAgeGrade.AgeGrade > 0 ? theirAgeGrade.FormattedAgeGrade : "Unavailable"
                });

                var youtAgeCat = ValsanoStatsCalculator.GetBestAgeCategoryResult(your.AllValsanos, EventType.Valsano);
                var theirAgeCat = ValsanoStatsCalculator.GetBestAgeCategoryResult(their.AllValsanos, EventType.Valsano);

                list.Add(new SummaryComparison { 
                    Name = "Fastest age category",
                    Yours = youtAgeCat != null ? youtAgeCat.AgeCategory : "Unavailable",
                    Theirs = theirAgeCat != null ? theirAgeCat.AgeCategory : "Unavailable"
                });

                var yourFinishPosition = ValsanoStatsCalculator.GetBestFinishPositionResult(your.AllValsanos, EventType.Valsano);
                var theirFinishPosition = ValsanoStatsCalculator.GetBestFinishPositionResult(their.AllValsanos, EventType.Valsano);

                list.Add(new SummaryComparison { 
                    Name = "Best finish position", 
                    Yours = yourFinishPosition != null ? yourFinishPosition.OverallPosition.ToString() : "Unavailable",
                    Theirs = theirFinishPosition != null ? theirFinishPosition.OverallPosition.ToString() : "Unavailable"
                });

                var yourGenderFinishPosition = ValsanoStatsCalculator.GetBestGenderPositionResult(your.AllValsanos, EventType.Valsano);
                var theirGenderFinishPosition = ValsanoStatsCalculator.GetBestGenderPositionResult(their.AllValsanos, EventType.Valsano);

                // A gender position of zero or below is treated like a missing result.
                list.Add(new SummaryComparison { 
                    Name = "Best gender position",
                    Yours = yourGenderFinishPosition != null && yourGenderFinishPosition.GenderPosition > 0 ? yourGenderFinishPosition.GenderPosition.ToString() : "Unavailable",
                    Theirs = theirGenderFinishPosition != null && theirGenderFinishPosition.GenderPosition > 0 ? theirGenderFinishPosition.GenderPosition.ToString() : "Unavailable"
                });

                // OrderByDescending is stable, so when two years tie on count, the year whose runs
                // appear first in AllValsanos wins. The query is deferred and is enumerated again
                // by each Any and First call. A top year of 2019 with 40 runs shows as "40 in
                // 2019".
                var yoursByYear = your.AllValsanos
                    .GroupBy(x => x.Date.Year)
                    .OrderByDescending(x => x.Count());

                // Falls back to "0", with no year, when there are no runs.
                var yourMostByYear = yoursByYear.Any()
                    ? $"{yoursByYear.First().Count()} in {yoursByYear.First().Key}"
                    : "0";

                var theirsByYear = their.AllValsanos
                    .GroupBy(x => x.Date.Year)
                    .OrderByDescending(x => x.Count());

                var theirMostByYear = theirsByYear.Any()
                    ? $"{theirsByYear.First().Count()} in {theirsByYear.First().Key}"
                    : "0";

                list.Add(new SummaryComparison { Name = "Most valsanos in a year", Yours = yourMostByYear, Theirs = theirMostByYear});

                // Uses the local clock's year, so this count starts again from zero when the local
                // year changes.
                list.Add(new SummaryComparison { 
                    Name = "valsanos this year",
                    Yours = your.AllValsanos.Count(x => x.Date.Year == DateTime.Now.Year).ToString(),
                    Theirs = their.AllValsanos.Count(x => x.Date.Year == DateTime.Now.Year).ToString()
                });

                var volunteerCreditsByYearList = ValsanoStatsCalculator.CaculateVolunteerCreditsByYear(your.VolunteerSummariesDetailed);
                // The first entry of the calculator's list is shown as the best year, so this
                // depends on the order that list comes back in; an empty list shows "0".
                string volunteerCreditsByYear = volunteerCreditsByYearList.Any() ? $"{volunteerCreditsByYearList.First().Credits} in {volunteerCreditsByYearList.First().Year}" : "0";
                // Picks the entry for the current local year, if there is one, for the this-year
                // row below.
                var volunteerCreditsThisYear = volunteerCreditsByYearList.Where(x => x.Year == DateTime.Now.Year).FirstOrDefault();
                var theirVolunteerCreditsByYearList = ValsanoStatsCalculator.CaculateVolunteerCreditsByYear(their.VolunteerSummariesDetailed);
                string theirVolunteerCreditsByYear = theirVolunteerCreditsByYearList.Any() ? $"{theirVolunteerCreditsByYearList.First().Credits} in {theirVolunteerCreditsByYearList.First().Year}" : "0";
                var theirVolunteerCreditsThisYear = theirVolunteerCreditsByYearList.Where(x => x.Year == DateTime.Now.Year).FirstOrDefault();

                list.Add(new SummaryComparison { Name = "Most volunteer credits in a year", Yours = volunteerCreditsByYear, Theirs = theirVolunteerCreditsByYear});
                list.Add(new SummaryComparison { Name = "Volunteer credits this year", Yours = volunteerCreditsThisYear.Credits.ToString(), Theirs = theirVolunteerCreditsThisYear.Credits.ToString()});
                list.Add(new SummaryComparison { Name = "Volunteer credits", Yours = your.VolunteerCredits.ToString(), Theirs = their.VolunteerCredits.ToString() });

                // Sums Times across all roles, while the next row counts the role entries
                // themselves.
                list.Add(new SummaryComparison 
                { 
                    Name = "Total times volunteered", 
                    Yours = your.VolunteerSummaries.Sum(x => x.Times).ToString(), 
                    Theirs = their.VolunteerSummaries.Sum(x => x.Times).ToString()
                });

                list.Add(new SummaryComparison { 
                    Name = "Distinct volunteer roles", 
                    Yours = your.VolunteerSummaries.Count.ToString(),
                    Theirs = their.VolunteerSummaries.Count.ToString()
                });

                // Credits as a percentage of runs: 10 credits over 40 runs gives 25, and the int
                // cast below turns 33.33 into 33. With no runs, any credits count as 100 and none
                // as 0, which also avoids dividing by zero.
                double yourVolunteerRatio = your.AllValsanos.Any() ? (double)your.VolunteerCredits / (double)your.AllValsanos.Count * 100 : 
                    !your.AllValsanos.Any() && your.VolunteerCredits > 0 ? 100 : 0;

                double theirVolunteerRatio = their.AllValsanos.Any() ? (double)their.VolunteerCredits / (double)their.AllValsanos.Count * 100 :
                    !their.AllValsanos.Any() && their.VolunteerCredits > 0 ? 100 : 0;

                list.Add(new SummaryComparison 
                { 
                    Name = "Volunteer ratio", 
                    Yours = $"{(int)yourVolunteerRatio}%", 
                    Theirs = $"{(int)theirVolunteerRatio}%"
                });

                // Summed in kilometres. The metric text shows the raw sum, while miles divide by
                // 1.609 and round, so 50 km shows as 31mi; Math.Round sends halves to the even
                // number.
                var yourTotalDistance = your.AllValsanos.Sum(x => x.Distance);
                var theirTotalDistance = their.AllValsanos.Sum(x => x.Distance);

                list.Add(new SummaryComparison 
                { 
                    Name = $"Total distance", 
                    Yours = _settingsManager.Settings.UnitsOfMeasure == UnitsOfMeasure.Metric ? yourTotalDistance + "km" : Math.Round(yourTotalDistance / 1.609) + "mi", 
                    Theirs = _settingsManager.Settings.UnitsOfMeasure == UnitsOfMeasure.Metric ? theirTotalDistance + "km" : Math.Round(theirTotalDistance / 1.609) + "mi"
                });

                // Averages the tick counts as a double and truncates back to whole ticks before
                // formatting; Average would throw on an empty list, hence the Any checks.
                list.Add(new SummaryComparison { 
                    Name = "Average time", 
                    Yours = your.AllValsanos.Any() ? TimeParser.FormatTime(new TimeSpan((long)your.AllValsanos.Average(x => x.Time.Ticks))) : "Unavailable", 
                    Theirs = their.AllValsanos.Any() ? TimeParser.FormatTime(new TimeSpan((long)their.AllValsanos.Average(x => x.Time.Ticks))) : "Unavailable"
                });

                // Math.Round sends halves to the even number, so an average of 12.5 becomes 12.
                // The 0 used for no runs is never displayed, because the row checks Any again.
                int yourAveragePosition = your.AllValsanos.Any() ? (int)Math.Round(your.AllValsanos.Average(x => x.OverallPosition)) : 0;
                int theirAveragePosition = their.AllValsanos.Any() ? (int)Math.Round(their.AllValsanos.Average(x => x.OverallPosition)) : 0;

                list.Add(new SummaryComparison { 
                    Name = "Average finish position",
                    Yours = your.AllValsanos.Any() ? $"{yourAveragePosition}{Ordinal.Calculate(yourAveragePosition)}" : "Unavailable",
                    Theirs = their.AllValsanos.Any() ? $"{theirAveragePosition}{Ordinal.Calculate(theirAveragePosition)}" : "Unavailable"
                });

                // The last entry is taken as the first ever run, so this relies on AllValsanos
                // being ordered newest first.
                var yourBirthday = your.AllValsanos.LastOrDefault();
                var theirBirthday = their.AllValsanos.LastOrDefault();

                list.Add(new SummaryComparison { 
                    Name = "valsano birthday", 
                    Yours = yourBirthday != null ? yourBirthday.FormattedDate : "Unavailable", 
                    Theirs = theirBirthday != null ? theirBirthday.FormattedDate : "Unavailable"
                });

                // Whole years since the first run: 800 days divided by 365.25 is about 2.19, and
                // the int cast keeps 2. Without a first run this shows 0.
                list.Add(new SummaryComparison 
                { 
                    Name = "Years valsanoning", 
                    Yours = yourBirthday != null ? ((int)(DateTime.Now.Subtract(yourBirthday.Date).TotalDays / 365.25f)).ToString() : "0", 
                    Theirs = theirBirthday != null ? ((int)(DateTime.Now.Subtract(theirBirthday.Date).TotalDays / 365.25f)).ToString() : "0"
                });

                list.Add(new SummaryComparison { 
                    Name = "Total days attendance", 
                    Yours = ValsanoStatsCalculator.CalculateDaysAttended(your).ToString(), 
                    Theirs = ValsanoStatsCalculator.CalculateDaysAttended(their).ToString()
                });

                // Each call returns a pair of collections, and only their counts are shown.
                var (yourCurrentStreak, yourLongestStreak) = ValsanoStatsCalculator.CalculateTouristSteak(your, _settingsManager.Settings.ChallengeSettings);
                var (theirCurrentStreak, theirLongestStreak) = ValsanoStatsCalculator.CalculateTouristSteak(their, _settingsManager.Settings.ChallengeSettings);
                list.Add(new SummaryComparison { 
                    Name = "Current Tourist Streak", 
                    Yours = yourCurrentStreak.Count.ToString(),
                    Theirs = theirCurrentStreak.Count.ToString()
                });

                list.Add(new SummaryComparison { 
                    Name = "Longest Tourist Streak", 
                    Yours = yourLongestStreak.Count.ToString(),
                    Theirs = theirLongestStreak.Count.ToString()
                });

                list.Add(new SummaryComparison { 
                    Name = "Repeat Index", 
                    Yours = ValsanoStatsCalculator.CalculateRepeatIndex(your, _settingsManager.Settings.ChallengeSettings).ToString(),
                    Theirs = ValsanoStatsCalculator.CalculateRepeatIndex(their, _settingsManager.Settings.ChallengeSettings).ToString()
                });

                list.Add(new SummaryComparison { 
                    Name = "P Index", 
                    Yours = ValsanoStatsCalculator.CalculatePIndex(your, _settingsManager.Settings.ChallengeSettings).ToString(),
                    Theirs = ValsanoStatsCalculator.CalculatePIndex(their, _settingsManager.Settings.ChallengeSettings).ToString()
                });

                list.Add(new SummaryComparison { 
                    Name = "V Index", 
                    Yours = ValsanoStatsCalculator.CalculateVIndex(your).ToString(),
                    Theirs = ValsanoStatsCalculator.CalculateVIndex(their).ToString()
                });

                // The ordered event numbers are computed once per profile and shared by both
                // Wilson rows.
                var yourValsanoNumbers = ValsanoStatsCalculator.GetOrderedCompletedEventNumbers(your, _settingsManager.Settings.ChallengeSettings);
                var theirValsanoNumbers = ValsanoStatsCalculator.GetOrderedCompletedEventNumbers(their, _settingsManager.Settings.ChallengeSettings);

                list.Add(new SummaryComparison { 
                    Name = "Wilson Index", 
                    Yours = ValsanoStatsCalculator.CalculateWilsonIndex(yourValsanoNumbers).ToString(),
                    Theirs = ValsanoStatsCalculator.CalculateWilsonIndex(theirValsanoNumbers).ToString()
                });

                list.Add(new SummaryComparison { 
                    Name = "Floating Wilson Index", 
                    Yours = ValsanoStatsCalculator.CalculateFloatingWilsonIndex(yourValsanoNumbers).Index.ToString(),
                    Theirs = ValsanoStatsCalculator.CalculateFloatingWilsonIndex(theirValsanoNumbers).Index.ToString()
                });

                var yourClubs = ValsanoClubsCalculator.GetClubs(your, false);
                var theirClubs = ValsanoClubsCalculator.GetClubs(their, false);

                // Each milestone becomes its name, a line break, then its date in parentheses,
                // with DateTime.MinValue shown as Unknown. Milestones are separated by line
                // breaks, and an empty result shows None.
                list.Add(new SummaryComparison { 
                    Name = "Milestones", 
                    Yours = yourClubs.Any() ? string.Join("\n", yourClubs.Select(x => x.Name + "\n(" + (x.Date == DateTime.MinValue ? "Unknown" : DateParser.ToDateAgo(x.Date, "dd MMMM yyyy")) + ")")) : "None",
                    Theirs = theirClubs.Any() ? string.Join("\n", theirClubs.Select(x => x.Name + "\n(" + (x.Date == DateTime.MinValue ? "Unknown" : DateParser.ToDateAgo(x.Date, "dd MMMM yyyy")) + ")")) : "None"
                });

                // Assigned before IsLoading is cleared, so the AnySummaries and NoData
                // notifications raised there read the new list.
                Comparisons = list;
            }
            else
            {
                Comparisons = new List<SummaryComparison>();
            }

            IsLoading = false;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Clears any selection straight away, which raises a change for SelectedComparison, so no row
    /// stays selected; with nothing selected it returns without notifying.
    /// </summary>
    public void ComparisonSelected()
    {
        if (SelectedComparison == null)
        {
            return;
        }

        SelectedComparison = null;
    }

    /// <summary>
    /// Publishes a RefreshProfileMessage on the UI thread unless a loading message set the flag. In
    /// that case this one call is absorbed and the flag is reset, so the next call publishes again.
    /// </summary>
    private Task TriggerRefresh()
    {
        if (!_preventRefreshMessage)
            return _events.PublishOnUIThreadAsync(new RefreshProfileMessage());
        
        _preventRefreshMessage = false;
        return Task.CompletedTask;
    }
}
