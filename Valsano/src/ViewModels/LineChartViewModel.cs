/*
 * Shows a list of labelled values as a line chart, drawn with LiveCharts and SkiaSharp, while the
 * device is held in landscape. The caller sets Title, ChartItems and optionally YAxisLabeler
 * before activation. Activation then copies the title, switches to landscape, supplies a default
 * labeler and calls BuildChart. BuildChart replaces XAxes, YAxes and Series, and each setter
 * raises a change notification. Deactivation returns the device to portrait.
 */
using Caliburn.Micro;
using CommunityToolkit.Maui.Core;
using LiveChartsCore;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.Painting.Effects;
using Microsoft.Maui.Graphics.Platform;
using Valsano.Common;
using Valsano.Framework;
using Valsano.Themes;
using SkiaSharp;

namespace Valsano.ViewModels;

public class LineChartViewModel : Screen
{
    public string Title { get; set; }
    public IList<LineChartItem> ChartItems { get; set; }
    public Func<double, string> YAxisLabeler { get; set; }

    private List<ISeries> _series;

    public List<ISeries> Series
    {
        get => _series;
        set
        {
            _series = value;
            NotifyOfPropertyChange(() => Series);
        }
    }

    /// <summary>
    /// Starts with one default axis so there is an axis list to bind before BuildChart replaces it;
    /// YAxes starts the same way.
    /// </summary>
    private List<Axis> _xAxes = new List<Axis> { new Axis() };

    public List<Axis> XAxes
    {
        get => _xAxes;
        set
        {
            _xAxes = value;
            NotifyOfPropertyChange(() => XAxes);
        }
    }



    private List<Axis> _yAxes = new List<Axis> { new Axis() };

    public List<Axis> YAxes
    {
        get => _yAxes;
        set
        {
            _yAxes = value;
            NotifyOfPropertyChange(() => YAxes);
        }
    }

    private readonly IOrientationService _orientationService;

    public LineChartViewModel(IOrientationService orientationService)
    {
        _orientationService = orientationService;

        DisplayName = String.Empty;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayName = Title;

        _orientationService.Landscape();

        // A labeler is filled in only when none was supplied. The default reads each axis value as
        // seconds, so 125 becomes a TimeSpan of 2 minutes 5 seconds before TimeParser.FormatTime
        // turns it into text.
        YAxisLabeler ??= value => TimeParser.FormatTime(TimeSpan.FromSeconds(value));

        BuildChart();

        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _orientationService.Portrait();

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    /// <summary>
    /// Returns the mean of the value at index and up to four values before it, so the window is
    /// shorter near the start. For example, index 2 averages items 0 to 2 (count 3) and index 7
    /// averages items 3 to 7 (count 5). index must be a valid position in ChartItems.
    /// </summary>
    private double CalculateAverage(int index)
    {
        double sum = 0;
        int count = 0;

        for (int i = index; i >= 0 && i >= index - 4; i--)
        {
            sum += ChartItems[i].Value;
            count++;
        }

        return sum / count;
    }

    private void BuildChart()
    {
        // Label text is black under the light theme and white under any other theme value.
        var labelSolidColorPaint = new SolidColorPaint(
            SKColor.Parse(AppInfo.RequestedTheme == AppTheme.Light
            ? Colors.Black.ToHex()
            : Colors.White.ToHex()));

        XAxes = new List<Axis>
        {
            new Axis
            {
                Labels = ChartItems.Select(x => x.XLabel).ToList(),
                TextSize = 8,
                LabelsPaint = labelSolidColorPaint
            }
        };

        // The Y range runs from the smallest value to the largest, so ChartItems must hold at
        // least one item, because Max and Min throw on an empty sequence.
        YAxes = new List<Axis>
        {
            new Axis
            {
                Labeler = YAxisLabeler,
                MaxLimit = ChartItems.Max(x => x.Value),
                MinLimit = ChartItems.Min(x => x.Value),
                LabelsPaint = labelSolidColorPaint,
                TextSize = 8
            }
        };

        var colour = Colours.ColourPrimaryLabelColour;

        // The first series draws the raw values with a semi-transparent fill (alpha 130 of 255).
        // The second draws one trailing average per item as a thinner, unfilled line, so both
        // series share the same X labels.
        Series = new List<ISeries>
        {
            new LineSeries<double>
            {
                Values = ChartItems.Select(x => x.Value).ToList(),
                IsHoverable = false,
                Stroke = new SolidColorPaint(SKColor.Parse(colour.ToHex())) { StrokeThickness = 2 },
                Fill = new SolidColorPaint(SKColor.Parse(colour.ToHex()).WithAlpha(130)),
                GeometrySize = 0,
                LineSmoothness = 1,
                DataPadding = new(0.1, 0.1)
            },
            new LineSeries<double>
            {
                Values = ChartItems.Select((x, index) => CalculateAverage(index)).ToList(),
                IsHoverable = false,
                Stroke = new SolidColorPaint(SKColor.Parse("#FFA533")) { StrokeThickness = 1 },
                Fill = null,
                GeometrySize = 0,
                LineSmoothness = 1,
                DataPadding = new(0.1, 0.1)
            }
        };
    }
}
