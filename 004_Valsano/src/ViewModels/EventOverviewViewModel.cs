using Caliburn.Micro;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using Valsano.Common;
using SkiaSharp;

namespace Valsano.ViewModels;

/// <summary>
/// Overview of one run of an event, built from the results list the results screen passes:
/// fastest time, highest age grade, and pie charts of athletes and volunteers, gender, PBs and
/// first timers, with a column chart of finishers by minute of finish time.
/// </summary>
public class EventOverviewViewModel : Screen
{
    public List<ValsanoResult> Results { get; set; }
    public string EventShortName { get; set; }
    public DateTime Date { get; set; }
    public int RunNumber { get; set; }

    public string EventDetails { get; private set; }
    public string FastestTime { get; private set; }
    public string HighestAgeGrade { get; private set; }

    public List<ISeries> RunnersToVolunteersSeries { get; private set; }
    public List<ISeries> GenderSeries { get; private set; }
    public List<ISeries> PBSeries { get; private set; }
    public List<ISeries> FirstTimersSeries { get; private set; }
    public List<ISeries> FinishTimesSeries { get; private set; }
    public List<Axis> XAxes { get; private set; }
    public List<Axis> YAxes { get; private set; }

    public EventOverviewViewModel()
    {
        DisplayName = string.Empty;
    }

    /// <summary>
    /// Navigation sets Results, EventShortName, Date and RunNumber before activation, so
    /// everything shown is worked out here once and announced with a single refresh.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayName = $"{EventShortName} #{RunNumber}";

        var results = Results ?? new List<ValsanoResult>();
        // Volunteer rows and unknown runners carry no time, so only timed rows count as finishers.
        var finishers = results.Where(x => x.ResultType != ValsanoResultType.Volunteer && x.Time != TimeSpan.MaxValue).ToList();
        var runnerBarcodes = results.Where(x => x.ResultType != ValsanoResultType.Volunteer).Select(x => x.Barcode).ToHashSet();
        var volunteerBarcodes = results.Where(x => x.ResultType == ValsanoResultType.Volunteer).Select(x => x.Barcode).ToHashSet();
        var both = volunteerBarcodes.Count(x => runnerBarcodes.Contains(x));

        EventDetails = $"Event #{RunNumber}, {Date:dd MMMM yyyy}\n{results.Count(x => x.ResultType != ValsanoResultType.Volunteer)} finishers, {volunteerBarcodes.Count} volunteers";

        var fastest = finishers.OrderBy(x => x.Time).FirstOrDefault();
        FastestTime = fastest == null ? "-" : $"{fastest.Name} ({fastest.FormattedTime})";

        var highest = finishers.Where(x => x.HasAgeGrade).OrderByDescending(x => x.AgeGrade).FirstOrDefault();
        HighestAgeGrade = highest == null ? "-" : $"{highest.Name} ({highest.FormattedAgeGrade})";

        RunnersToVolunteersSeries = Pie(
            (runnerBarcodes.Count - both, SKColors.LightBlue),
            (volunteerBarcodes.Count - both, SKColors.Orange),
            (both, SKColors.LightGreen));

        GenderSeries = Pie(
            (finishers.Count(x => x.Gender == "Male"), SKColors.LightBlue),
            (finishers.Count(x => x.Gender == "Female"), SKColors.Orange),
            (finishers.Count(x => x.Gender != "Male" && x.Gender != "Female"), SKColors.LightGreen));

        PBSeries = Pie(
            (finishers.Count(x => x.IsPB), SKColors.LightBlue),
            (finishers.Count(x => !x.IsPB), SKColors.Orange));

        // A first timer with one run in total is at their first ever event; with more runs it is
        // their first time at this one.
        FirstTimersSeries = Pie(
            (finishers.Count(x => x.IsFirstTimer && x.TotalRuns <= 1), SKColors.LightBlue),
            (finishers.Count(x => x.IsFirstTimer && x.TotalRuns > 1), SKColors.Orange),
            (finishers.Count(x => !x.IsFirstTimer), SKColors.LightGreen),
            (results.Count(x => x.ResultType == ValsanoResultType.Unknown), SKColors.Pink));

        // Finishers counted by whole minute of finish time, from the fastest minute to the slowest.
        var byMinute = finishers.GroupBy(x => (int)x.Time.TotalMinutes).ToDictionary(x => x.Key, x => x.Count());
        var minutes = byMinute.Any()
            ? Enumerable.Range(byMinute.Keys.Min(), byMinute.Keys.Max() - byMinute.Keys.Min() + 1).ToList()
            : new List<int>();

        FinishTimesSeries = new List<ISeries>
        {
            new ColumnSeries<int>
            {
                Values = minutes.Select(x => byMinute.TryGetValue(x, out var count) ? count : 0).ToList(),
                Fill = new SolidColorPaint(SKColors.LightBlue),
                IsHoverable = false
            }
        };
        XAxes = new List<Axis> { new Axis { Labels = minutes.Select(x => $"{x}:00").ToList(), TextSize = 8 } };
        YAxes = new List<Axis> { new Axis { MinLimit = 0, TextSize = 8 } };

        Refresh();

        return base.OnActivateAsync(cancellationToken);
    }

    private static List<ISeries> Pie(params (int Count, SKColor Colour)[] slices)
    {
        return slices.Select(x => (ISeries)new PieSeries<int>
        {
            Values = new List<int> { x.Count },
            Fill = new SolidColorPaint(x.Colour),
            IsHoverable = false
        }).ToList();
    }
}
