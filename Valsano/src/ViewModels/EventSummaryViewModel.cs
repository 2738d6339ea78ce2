/*
 * Turns two collections, runs in Valsanos and volunteer entries in Volunteers, into summary text
 * and chart data for a tab. Both collections must be assigned before activation, because
 * OnActivateAsync enumerates them straight away. Activation writes each figure as text into
 * properties that raise change notifications. When there is at least one run, it also builds
 * preview charts for the latest six years and the latest six runs, and a percentile for the latest
 * run. The expand commands rebuild full-history chart data and pass it to the navigator to open a
 * larger chart. Several steps treat the first run as the latest, so Valsanos is expected to be
 * ordered newest first.
 */
using System.ComponentModel;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Util;

namespace Valsano.ViewModels;

public class EventSummaryViewModel : TabViewModel
{
    private string _totalRuns;
    private string _pb;
    private string _bestAgeGrading;
    private string _bestOverallPosition;
    private string _totalDistance;
    private string _lastVisit;
    private string _volunteerCredits;
    private string _distinctVolunteerRoles;
    private string _volunteerRatio;
    private string _averageTime;
    private string _averageFinishPosition;
    private string _totalDaysAttendance;
    /// <summary>
    /// Starts at 50. BuildCharts is the only code that changes it, so it keeps this value when
    /// there are no runs.
    /// </summary>
    private double _mostRecentPercentileOverall = 50;
    private LineChartConfig _annualLineChartConfig;
    private CandlestickChartConfig _annualCandlestickChartConfig;
    private LineChartConfig _timeChartConfig;
    private LineChartConfig _ageGradeChartConfig;
    private LineChartConfig _paceChartConfig;
    /// <summary>
    /// Stays false until BuildCharts runs, which happens only when at least one run exists.
    /// </summary>
    private bool _chartsVisible;
    private readonly INavigator _navigationService;
    private readonly IValsanoSettingsManager _settingsManager;

    public string TotalRuns
    {
        get => _totalRuns;
        set
        {
            _totalRuns = value;
            NotifyOfPropertyChange(() => TotalRuns);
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

    public string BestAgeGrading
    {
        get => _bestAgeGrading;
        set
        {
            _bestAgeGrading = value;
            NotifyOfPropertyChange(() => BestAgeGrading);
        }
    }

    public string BestOverallPosition
    {
        get => _bestOverallPosition;
        set
        {
            _bestOverallPosition = value;
            NotifyOfPropertyChange(() => BestOverallPosition);
        }
    }

    public string TotalDistance
    {
        get => _totalDistance;
        set
        {
            _totalDistance = value;
            NotifyOfPropertyChange(() => TotalDistance);
        }
    }

    public string LastVisit
    {
        get => _lastVisit;
        set
        {
            _lastVisit = value;
            NotifyOfPropertyChange(() => LastVisit);
        }
    }

    public string VolunteerCredits
    {
        get => _volunteerCredits;
        set
        {
            _volunteerCredits = value;
            NotifyOfPropertyChange(() => VolunteerCredits);
        }
    }

    public string DistinctVolunteerRoles
    {
        get => _distinctVolunteerRoles;
        set
        {
            _distinctVolunteerRoles = value;
            NotifyOfPropertyChange(() => DistinctVolunteerRoles);
        }
    }

    public string VolunteerRatio
    {
        get => _volunteerRatio;
        set
        {
            _volunteerRatio = value;
            NotifyOfPropertyChange(() => VolunteerRatio);
        }
    }

    public double MostRecentPercentileOverall
    {
        get => _mostRecentPercentileOverall;
        set
        {
            _mostRecentPercentileOverall = value;
            NotifyOfPropertyChange(() => MostRecentPercentileOverall);
        }
    }

    public string AverageTime
    {
        get => _averageTime;
        set
        {
            _averageTime = value;
            NotifyOfPropertyChange(() => AverageTime);
        }
    }

    public string AverageFinishPosition
    {
        get => _averageFinishPosition;
        set
        {
            _averageFinishPosition = value;
            NotifyOfPropertyChange(() => AverageFinishPosition);
        }
    }

    public string TotalDaysAttendance
    {
        get => _totalDaysAttendance;
        set
        {
            _totalDaysAttendance = value;
            NotifyOfPropertyChange(() => TotalDaysAttendance);
        }
    }

    public LineChartConfig AnnualLineChartConfig
    {
        get => _annualLineChartConfig;
        set
        {
            _annualLineChartConfig = value;
            NotifyOfPropertyChange(() => AnnualLineChartConfig);
        }
    }

    public CandlestickChartConfig AnnualCandlestickChartConfig
    {
        get => _annualCandlestickChartConfig;
        set
        {
            _annualCandlestickChartConfig = value;
            NotifyOfPropertyChange(() => AnnualCandlestickChartConfig);
        }
    }

    public LineChartConfig TimeChartConfig
    {
        get => _timeChartConfig;
        set
        {
            _timeChartConfig = value;
            NotifyOfPropertyChange(() => TimeChartConfig);
        }
    }

    public LineChartConfig AgeGradeChartConfig
    {
        get => _ageGradeChartConfig;
        set
        {
            _ageGradeChartConfig = value;
            NotifyOfPropertyChange(() => AgeGradeChartConfig);
        }
    }

    public LineChartConfig PaceChartConfig
    {
        get => _paceChartConfig;
        set
        {
            _paceChartConfig = value;
            NotifyOfPropertyChange(() => PaceChartConfig);
        }
    }
    
    public bool ChartsVisible
    {
        get => _chartsVisible;
        set
        {
            _chartsVisible = value;
            NotifyOfPropertyChange(() => ChartsVisible);
        }
    }

    /// <summary>
    /// Must be set before activation. First() and Take(6) read it as newest first.
    /// </summary>
    public IEnumerable<ValsanonerRecentSummary> Valsanos { get; set; }

    public IEnumerable<VolunteerSummary> Volunteers { get; set; }

    public ICommand ExpandAnnualLineChartCommand { get; set; }

    public ICommand ExpandAnnualCandlestickChartCommand { get; set; }

    public ICommand ExpandTimeChartCommand { get; set; }

    public ICommand ExpandAgeChartCommand { get; set; }

    public ICommand ExpandPaceChartCommand { get; set; }

    public EventSummaryViewModel(INavigator navigationService, IValsanoSettingsManager settingsManager)
    {
        _navigationService = navigationService;
        _settingsManager = settingsManager;

        DisplayName = "Summary tab";
        Icon = "show_chart_light.png";
        Label = "Summary";

        // Each command wraps its expand method, so the UI binds to an ICommand while the chart
        // data is built on demand.
        ExpandAnnualLineChartCommand = new Command(async () =>  await ExpandAnnualLineChart());
        ExpandAnnualCandlestickChartCommand = new Command(async () => await ExpandAnnualCandlestickChart());
        ExpandTimeChartCommand = new Command(async () => await ExpandTimeChart());
        ExpandAgeChartCommand = new Command(async () => await ExpandAgeChart());
        ExpandPaceChartCommand = new Command(async () => await ExpandPaceChart());
    }
    
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Despite its name, this holds the fastest run, because it orders by ascending seconds. It
        // is null only when there are no runs, so the later null checks work as "has at least one
        // run".
        var mostRecentTime = Valsanos.OrderBy(x => x.Time.TotalSeconds).FirstOrDefault();
        var mostRecentAgeGrading = Valsanos.OrderByDescending(x => x.AgeGrade).FirstOrDefault();

        TotalRuns = $"Total runs {Valsanos.Count()}";
        // The fastest run gives both the time and the date for the personal best.
        PB = mostRecentTime != null ? $"PB {mostRecentTime.FormattedTime}\non {mostRecentTime.FormattedDate}" : $"PB unavailable";
        BestAgeGrading = mostRecentAgeGrading != null ? $"Best age grading {mostRecentAgeGrading.FormattedAgeGrade}" : $"Best age grading unavailable";
        // The best position is the lowest OverallPosition over all runs, not the position of the
        // fastest run.
        BestOverallPosition = mostRecentTime != null ? $"Best finish position {Valsanos.Min(x => x.OverallPosition)}" : $"Best position unavailable";
        var totalDistance = Valsanos.Sum(x => x.Distance);
        // Metric shows the raw sum in km. Otherwise the sum is divided by 1.609 and rounded to a
        // whole mile, so 50 km gives 31.07 and is shown as 31mi.
        TotalDistance = $"Total distance {(_settingsManager.Settings.UnitsOfMeasure == UnitsOfMeasure.Metric ? totalDistance + "km" : Math.Round(totalDistance / 1.609) + "mi")}";
        // With runs, this is the first run's date. Without runs, it falls back to the first
        // volunteer entry, and then to "unknown".
        LastVisit = $"Last visit {(mostRecentTime != null ? Valsanos.First().FormattedDate : Volunteers.Any() ? Volunteers.First().FormattedDate : "unknown")}";

        if (mostRecentTime != null)
        {
            // Ticks are averaged as a double and then cast back to long, which drops the
            // fractional tick.
            var averageTime = Valsanos.Average(x => x.Time.Ticks);
            AverageTime = $"Average time {TimeParser.FormatTime(new TimeSpan((long)averageTime))}";

            // Math.Round uses banker's rounding by default, so an average of 2.5 becomes 2 and 3.5
            // becomes 4.
            var averageFinishPosition = (int)Math.Round(Valsanos.Average(x => x.OverallPosition));
            AverageFinishPosition = $"Average finish position {averageFinishPosition}{Ordinal.Calculate(averageFinishPosition)}";
        }
        else
        {
            AverageTime = $"Average time unavailable";
            AverageFinishPosition = $"Average finish position unavailable";
        }
        
        // Volunteer entries per run, as a percentage. For example, 3 entries over 12 runs gives
        // 25. It is 100 when there are no runs but some volunteering, and 0 when there is neither.
        // The later int cast truncates, so 33.3 shows as 33.
        var volunteeringRatio = Valsanos.Any() ? ((double)Volunteers.Count() / (double)Valsanos.Count() * 100) : !Valsanos.Any() && Volunteers.Any() ? 100 : 0;

        // GroupBy makes each date unique, so ToDictionary cannot throw on a duplicate key. The
        // dictionary also lets the loop look up neighbouring days.
        var grouped = Volunteers
            .GroupBy(x => x.Date)
            .ToDictionary(key => key.Key, value => value.ToList());

        // Each date earns credits under one of three rules, and the credits are summed over all
        // dates.
        VolunteerCredits = grouped.Sum(x =>
        {
            // A day holding a single "UNSET" entry earns 1 credit. It earns 0 if either of the two
            // days before it has an entry of type Volunteer.
            if (x.Value.Count == 1 && x.Value[0].EventShortName == "UNSET")
            {
                var previousDate = x.Value[0].Date.AddDays(-1);
                var previousPreviousDate = x.Value[0].Date.AddDays(-2);

                if (!grouped.ContainsKey(previousDate)
                    || !grouped[previousDate].Any(d => d.EventType == EventType.Volunteer))
                {
                    if (!grouped.ContainsKey(previousPreviousDate)
                        || !grouped[previousPreviousDate].Any(e => e.EventType == EventType.Volunteer))
                    {
                        return 1;
                    }
                }

                return 0;
            }
            
            // On or before the cutoff date, a day earns one credit per distinct EventId. Roles at
            // two different events on the same day give 2, while two roles at the same event give
            // 1.
            if (x.Key <= Constants.StartOfOneVolunteerCreditPerDayDate)
            {
                return x.Value.GroupBy(y => y.EventId).Count();
            }

            // After the cutoff, any day with volunteering earns exactly 1 credit, however many
            // roles or events it holds.
            return 1;
        }).ToString();
        
        // The property is set twice: first to the bare number, then to the labelled text. Each set
        // raises a change notification.
        VolunteerCredits = $"Volunteer credits {VolunteerCredits}";
        DistinctVolunteerRoles = $"Distinct volunteer roles {Volunteers.DistinctBy(x => x.RoleId).Count()}";
        VolunteerRatio = $"Volunteer ratio {(int)volunteeringRatio}%";

        // Union removes duplicate dates, so a day with both a run and volunteering counts once.
        var totalDaysAttendance = Valsanos.Select(x => x.Date).Union(Volunteers.Select(x => x.Date)).Count();
        TotalDaysAttendance = $"Total days attendance {totalDaysAttendance}";

        // Without runs, no chart is built, ChartsVisible stays false and the percentile keeps its
        // default.
        if (mostRecentTime != null)
        {
            BuildCharts();
        }

        // The base activation is returned only after every property has been filled in.
        return base.OnActivateAsync(cancellationToken);
    }

    public async Task ExpandAnnualLineChart()
    {
        // One point per calendar year, in ascending year order: the fastest time that year, in
        // seconds. First() cannot fail, because every group has at least one run.
        var items = Valsanos.GroupBy(x => x.Date.Year)
            .OrderBy(x => x.Key)            
            .Select(x => new
            {
                x.Key,
                Fastest = x.OrderBy(y => y.Time.TotalSeconds).First()
            }).Select(x => new LineChartItem
            {
                Value = (float)x.Fastest.Time.TotalSeconds,
                XLabel = x.Key.ToString()
            }).ToList();

        // No y-axis labeler is passed, unlike the other line charts.
        await _navigationService.NavigateToLineChart(
            "All Years",
            items);
    }
    
    public async Task ExpandAnnualCandlestickChart()
    {
        // Covers every year, unlike the six-year preview that BuildCharts makes with the same
        // calculation.
        var items = Valsanos
            .GroupBy(x => x.Date.Year)
            .OrderBy(x => x.Key)
            .Select(x =>
            {
                // Sorting by time makes the first item the year's fastest time and the last item
                // its slowest. These become the candle's Min and Max.
                var timesOrdered = x.OrderBy(y => y.Time).ToList();
                var standardDeviation = ValsanoStatsCalculator.CalculateStandardDeviation(timesOrdered.Select(y => y.Time.TotalSeconds));
                var avg = standardDeviation.Average;
                var stdDev = standardDeviation.StandardDeviation;
                
                // The body spans the average plus or minus half a standard deviation. For example,
                // an average of 1500 s with a deviation of 60 gives a body from 1470 to 1530.
                return new CandlestickChartItem
                {
                    Min = timesOrdered.First().Time.TotalSeconds,
                    Max = timesOrdered.Last().Time.TotalSeconds,
                    MinStdDiv = avg - (stdDev / 2),
                    MaxStdDiv = avg + (stdDev / 2),
                    XLabel = x.Key.ToString()
                };
            })
            .ToList();

        await _navigationService.NavigateToCandlestickChart(
            "All Years",
            items);
    }

    public async Task ExpandTimeChart()
    {
        // Reverse puts the points oldest first, given the newest-first order of Valsanos. Labels
        // use the full four-digit year.
        var items = Valsanos
            .Select(x => new LineChartItem { Value = (float)x.Time.TotalSeconds, XLabel = x.Date.ToString("dd/MM/yyyy") })
            .Reverse().ToList();

        await _navigationService.NavigateToLineChart("All Times", items);
    }

    public async Task ExpandAgeChart()
    {
        var items = Valsanos
            .Select(x => new LineChartItem { Value = x.AgeGrade, XLabel = x.Date.ToString("dd/MM/yyyy") })
            .Reverse().ToList();

        // The labeler rounds each age grade to one decimal place and adds a percent sign.
        await _navigationService.NavigateToLineChart("All Age Grades", items, value => $"{Math.Round(value, 1)}%");
    }

    public async Task ExpandPaceChart()
    {
        // The plotted values are finish times in seconds. The labeler then turns each one into
        // pace text, passing false as the second argument.
        var items = Valsanos
            .Select(x => new LineChartItem { Value = (float)x.Time.TotalSeconds, XLabel = x.Date.ToString("dd/MM/yyyy") })
            .Reverse().ToList();

        await _navigationService.NavigateToLineChart("All Paces", items, value => TimeParser.CalculateAndFormatPace(TimeSpan.FromSeconds(value), false));
    }
    
    private void BuildCharts()
    {
        ChartsVisible = true;
        
        // Groups runs by year, takes the six latest years, then reverses them so the chart reads
        // oldest to newest. The query is deferred, so it is run again each time one of the Select
        // projections over it is enumerated.
        var last6Years = Valsanos
            .GroupBy(x => x.Date.Year)
            .OrderByDescending(x => x.Key)
            .Take(6)
            .Reverse();

        // Each year's point is that year's fastest time, in seconds, and the axis labels are
        // formatted as times.
        AnnualLineChartConfig = new LineChartConfig
        {
            Items = last6Years.Select(x => new LineChartItem
            {
                Value = x.OrderBy(y => y.Time).First().Time.TotalSeconds,
                XLabel = x.Key.ToString()
            }),
            YAxisLabeler = value => TimeParser.FormatTime(TimeSpan.FromSeconds(value))
        };

        // Uses the same min, max and half-deviation band as ExpandAnnualCandlestickChart, limited
        // to the six latest years.
        AnnualCandlestickChartConfig = new CandlestickChartConfig
        {
            Items = last6Years.Select(x =>
            {
                var timesOrdered = x.OrderBy(y => y.Time).ToList();
                var standardDeviation = ValsanoStatsCalculator.CalculateStandardDeviation(timesOrdered.Select(y => y.Time.TotalSeconds));
                var avg = standardDeviation.Average;
                var stdDev = standardDeviation.StandardDeviation;
                
                return new CandlestickChartItem
                {
                    Min = timesOrdered.First().Time.TotalSeconds,
                    Max = timesOrdered.Last().Time.TotalSeconds,
                    MinStdDiv = avg - (stdDev / 2),
                    MaxStdDiv = avg + (stdDev / 2),
                    XLabel = x.Key.ToString()
                };
            }),
            YAxisLabeler = value => TimeParser.FormatTime(TimeSpan.FromSeconds(value))
        };

        // The six newest runs, reversed to oldest first. This list feeds the time, age-grade and
        // pace previews.
        var timesLast6 = Valsanos.Take(6).Reverse();

        TimeChartConfig = new LineChartConfig
        {
            Items = timesLast6.Select(x => new LineChartItem
            {
                Value = x.Time.TotalSeconds,
                XLabel = x.Date.ToString("dd/MM/yy")
            }),
            YAxisLabeler = value => TimeParser.FormatTime(TimeSpan.FromSeconds(value))
        };

        AgeGradeChartConfig = new LineChartConfig
        {
            Items = timesLast6.Select(x => new LineChartItem
            {
                Value = x.AgeGrade,
                XLabel = x.Date.ToString("dd/MM/yy")
            }),
            YAxisLabeler = value => $"{Math.Round(value, 1)}%"
        };

        // Pace is computed from the finish time, with the junior flag set for JuniorValsano runs.
        // The labeler casts the value to int before formatting it.
        PaceChartConfig = new LineChartConfig
        {
            Items = timesLast6.Select(x => new LineChartItem
            {
                Value = TimeParser.CalculatePace(x.Time, x.EventType == EventType.JuniorValsano),
                XLabel = x.Date.ToString("dd/MM/yy")
            }),
            YAxisLabeler = value => TimeParser.FormatPace((int)value)
        };

        // The first run is taken as the latest. BuildCharts runs only when Valsanos is non-empty,
        // so First() does not throw here.
        var mostRecentTime = Valsanos.First();

        var ordered = Valsanos.OrderBy(x => x.Time);

        // Counts runs strictly faster than the latest one, since a smaller time sorts first.
        var timesWorseThanMostRecent = ordered.Count(x => x.Time < mostRecentTime.Time);

        // Always at least 1, because the latest run equals itself.
        var timesAsBadAsMostRecent = ordered.Count(x => x.Time == mostRecentTime.Time);

        // Mid-rank percentile with ties split in half. With 10 runs, 3 faster and only itself
        // tied, the result is 100 - (3 + 0.5) / 10 * 100 = 65. The run count is at least 1, so
        // there is no division by zero.
        MostRecentPercentileOverall = 100 - ((timesWorseThanMostRecent + (timesAsBadAsMostRecent / 2.0)) / ordered.Count() * 100);
    }
}
