/*
 * Turns one event's result rows into summary text, four pie charts and a finish-time column chart.
 * On activation, OnActivateAsync replaces a null Results with an empty list and then calls
 * BuildOverview. BuildOverview splits the rows into runners, finishers and volunteers, sets the
 * text properties and pie series, and passes the finishers to BuildFinishTimesChart.
 * BuildFinishTimesChart replaces both axis lists and the column series. Each property setter
 * raises its own change notice, so a bound chart redraws whenever its list is replaced as a whole.
 */
using Caliburn.Micro;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Themes;
using SkiaSharp;

namespace Valsano.ViewModels;

/// <summary>
/// Overview of one event's results: fastest time, highest age grade, four pie charts and the
/// number of finishers for each minute of finish time. Results, EventShortName, Date and RunNumber
/// are set by the navigator before activation.
/// </summary>
public class EventOverviewViewModel : Screen
{
    private string _eventDetails;
    private string _fastestTime;
    private string _highestAgeGrade;
    private List<ISeries> _runnersToVolunteersSeries;
    private List<ISeries> _genderSeries;
    private List<ISeries> _pbSeries;
    private List<ISeries> _firstTimersSeries;
    private List<ISeries> _finishTimesSeries;
    /// <summary>
    /// Both axis lists start with one default axis, so they are non-null until
    /// BuildFinishTimesChart replaces them with labelled axes.
    /// </summary>
    private List<Axis> _xAxes = [new Axis()];
    private List<Axis> _yAxes = [new Axis()];

    public List<ValsanoResult> Results { get; set; }
    public string EventShortName { get; set; }
    public DateTime Date { get; set; }
    public int RunNumber { get; set; }

    public string EventDetails
    {
        get => _eventDetails;
        set
        {
            _eventDetails = value;
            NotifyOfPropertyChange(() => EventDetails);
        }
    }

    public string FastestTime
    {
        get => _fastestTime;
        set
        {
            _fastestTime = value;
            NotifyOfPropertyChange(() => FastestTime);
        }
    }

    public string HighestAgeGrade
    {
        get => _highestAgeGrade;
        set
        {
            _highestAgeGrade = value;
            NotifyOfPropertyChange(() => HighestAgeGrade);
        }
    }

    public List<ISeries> RunnersToVolunteersSeries
    {
        get => _runnersToVolunteersSeries;
        set
        {
            _runnersToVolunteersSeries = value;
            NotifyOfPropertyChange(() => RunnersToVolunteersSeries);
        }
    }

    public List<ISeries> GenderSeries
    {
        get => _genderSeries;
        set
        {
            _genderSeries = value;
            NotifyOfPropertyChange(() => GenderSeries);
        }
    }

    public List<ISeries> PBSeries
    {
        get => _pbSeries;
        set
        {
            _pbSeries = value;
            NotifyOfPropertyChange(() => PBSeries);
        }
    }

    public List<ISeries> FirstTimersSeries
    {
        get => _firstTimersSeries;
        set
        {
            _firstTimersSeries = value;
            NotifyOfPropertyChange(() => FirstTimersSeries);
        }
    }

    public List<ISeries> FinishTimesSeries
    {
        get => _finishTimesSeries;
        set
        {
            _finishTimesSeries = value;
            NotifyOfPropertyChange(() => FinishTimesSeries);
        }
    }

    public List<Axis> XAxes
    {
        get => _xAxes;
        set
        {
            _xAxes = value;
            NotifyOfPropertyChange(() => XAxes);
        }
    }

    public List<Axis> YAxes
    {
        get => _yAxes;
        set
        {
            _yAxes = value;
            NotifyOfPropertyChange(() => YAxes);
        }
    }

    public EventOverviewViewModel()
    {
        DisplayName = "Overview";
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Everything is rebuilt from the results on each activation; a missing list counts as
        // empty.
        Results ??= [];
        // BuildOverview runs before the base activation, so every property already holds the new
        // values when activation completes.
        BuildOverview();

        return base.OnActivateAsync(cancellationToken);
    }

    private void BuildOverview()
    {
        // Finishers are the rows with a time; volunteer rows and unknown runners have none.
        var runners = Results.Where(x => x.ResultType != ValsanoResultType.Volunteer).ToList();
        // A time of TimeSpan.MaxValue, zero or less counts as no time. Such rows stay in runners,
        // so they count in EventDetails and the gender pie. They are left out of the fastest time,
        // the age grade, the PB pie and the finish-time chart.
        var finishers = runners.Where(x => x.Time != TimeSpan.MaxValue && x.Time > TimeSpan.Zero).ToList();
        var volunteers = Results.Where(x => x.ResultType == ValsanoResultType.Volunteer).ToList();

        // The runner count includes rows without a time. The date shows day, full month name and
        // four-digit year, formatted with the current thread's culture.
        EventDetails = $"Event {RunNumber} | {Date:dd MMMM yyyy}\n{runners.Count} Runners & {volunteers.Count} Volunteers";

        // OrderBy is stable, so when two finishers share the fastest time, the one earlier in
        // Results wins. With no finishers, FirstOrDefault gives null and the text reads
        // "Unavailable".
        var fastest = finishers.OrderBy(x => x.Time).FirstOrDefault();
        FastestTime = fastest != null ? $"{fastest.FormattedTime} by {fastest.Name}" : "Unavailable";

        // Only finishers flagged with an age grade compete. Ties go to the row earliest in
        // Results.
        var highestAgeGrade = finishers.Where(x => x.HasAgeGrade).OrderByDescending(x => x.AgeGrade).FirstOrDefault();
        HighestAgeGrade = highestAgeGrade != null ? $"{highestAgeGrade.FormattedAgeGrade} by {highestAgeGrade.Name}" : "Unavailable";

        // A barcode found among both runners and volunteers counts once, as "Both".
        var runnerBarcodes = runners.Where(x => !string.IsNullOrEmpty(x.Barcode)).Select(x => x.Barcode).ToHashSet();
        var volunteerBarcodes = volunteers.Where(x => !string.IsNullOrEmpty(x.Barcode)).Select(x => x.Barcode).ToHashSet();
        // Athletes and Volunteers are row counts less the number of shared barcodes. Example: 100
        // runner rows, 10 volunteer rows and 3 barcodes in both sets give slices of 97, 7 and 3.
        var both = runnerBarcodes.Intersect(volunteerBarcodes).Count();

        // Colours follow the legends in the view: light blue, orange, light green, then pink.
        RunnersToVolunteersSeries =
        [
            PieSlice("Athletes", runners.Count - both, Colors.LightBlue),
            PieSlice("Volunteers", volunteers.Count - both, Colors.Orange),
            PieSlice("Both", both, Colors.LightGreen)
        ];

        // Matching ignores case, so "male" and "MALE" count as Male. Any other value, including
        // null or empty, falls into Other. Example: 60 male and 35 female among 100 runners leaves
        // 5 in Other.
        var male = runners.Count(x => string.Equals(x.Gender, "Male", StringComparison.OrdinalIgnoreCase));
        var female = runners.Count(x => string.Equals(x.Gender, "Female", StringComparison.OrdinalIgnoreCase));
        GenderSeries =
        [
            PieSlice("Male", male, Colors.LightBlue),
            PieSlice("Female", female, Colors.Orange),
            PieSlice("Other", runners.Count - male - female, Colors.LightGreen)
        ];

        // The PB split covers finishers only, so "No PB" is finishers minus PBs rather than
        // runners minus PBs.
        var pbs = finishers.Count(x => x.IsPB);
        PBSeries =
        [
            PieSlice("New PB", pbs, Colors.LightBlue),
            PieSlice("No PB", finishers.Count - pbs, Colors.Orange)
        ];

        // A first timer with one run in total is at their first ever event.
        var unknown = runners.Count(x => x.ResultType == ValsanoResultType.Unknown);
        // Unknown runners form their own slice and are excluded from the three first-timer slices.
        // Those three slices therefore add up to the known count.
        var known = runners.Where(x => x.ResultType != ValsanoResultType.Unknown).ToList();
        // A TotalRuns of 0 also counts as a first ever run. Example: 50 known runners with 8 first
        // timers, 5 of them on 1 run and 3 on 12, give slices of 5, 3 and 42.
        var firstEver = known.Count(x => x.IsFirstTimer && x.TotalRuns <= 1);
        var firstHere = known.Count(x => x.IsFirstTimer && x.TotalRuns > 1);
        FirstTimersSeries =
        [
            PieSlice("First ever valsano", firstEver, Colors.LightBlue),
            PieSlice("First time here", firstHere, Colors.Orange),
            PieSlice("Attended previously", known.Count - firstEver - firstHere, Colors.LightGreen),
            PieSlice("Unknown", unknown, Colors.Pink)
        ];

        BuildFinishTimesChart(finishers);
    }

    /// <summary>
    /// One column per whole minute of finish time, from the fastest minute to the slowest, so a
    /// minute with no finishers shows as an empty column.
    /// </summary>
    private void BuildFinishTimesChart(List<ValsanoResult> finishers)
    {
        // The label colour is read from the theme once, at build time: black in light mode, white
        // in any other theme. A theme change shows up only when the next activation rebuilds the
        // chart.
        var labelSolidColorPaint = new SolidColorPaint(
            SKColor.Parse(AppInfo.RequestedTheme == AppTheme.Light
            ? Colors.Black.ToHex()
            : Colors.White.ToHex()));

        // Casting truncates, so a time of 21:59 falls in minute 21 and a time of 22:00 in minute
        // 22.
        var minutes = finishers.Select(x => (int)x.Time.TotalMinutes).ToList();
        var first = minutes.Any() ? minutes.Min() : 0;
        var last = minutes.Any() ? minutes.Max() : -1;
        // With no finishers, first is 0 and last is -1, which gives a count of 0. The labels and
        // values are then empty, with no special case. With times spanning minutes 17 to 25, the
        // count is 9 columns.
        var range = Enumerable.Range(first, last - first + 1).ToList();

        XAxes =
        [
            new Axis
            {
                // Label i and value i in the column series both come from range[i], so each label
                // sits under the column for its minute.
                Labels = range.Select(x => TimeParser.FormatTime(TimeSpan.FromMinutes(x))).ToList(),
                TextSize = 8,
                LabelsPaint = labelSolidColorPaint
            }
        ];

        YAxes =
        [
            new Axis
            {
                // The count axis is pinned at zero, and its labels are cast to whole numbers
                // because finisher counts are integers.
                MinLimit = 0,
                Labeler = value => ((int)value).ToString(),
                LabelsPaint = labelSolidColorPaint,
                TextSize = 8
            }
        ];

        var colour = Colours.ColourPrimaryLabelColour;

        FinishTimesSeries =
        [
            new ColumnSeries<int>
            {
                // Each minute in range counts the finishers in that minute, so gaps become zeros.
                // Example: minutes 17, 17 and 19 give the range 17 to 19 and the values 2, 0 and
                // 1.
                Values = range.Select(x => minutes.Count(y => y == x)).ToList(),
                IsHoverable = false,
                Fill = new SolidColorPaint(SKColor.Parse(colour.ToHex())),
                MaxBarWidth = 10
            }
        ];
    }

    /// <summary>
    /// Each slice is its own single-value pie series; a chart bound to the whole list draws them as
    /// one pie. Hovering is off, and the MAUI colour reaches SkiaSharp through its hex string.
    /// </summary>
    private static ISeries PieSlice(string name, int value, Color colour)
    {
        return new PieSeries<int>
        {
            Name = name,
            Values = [value],
            IsHoverable = false,
            Fill = new SolidColorPaint(SKColor.Parse(colour.ToHex()))
        };
    }
}
