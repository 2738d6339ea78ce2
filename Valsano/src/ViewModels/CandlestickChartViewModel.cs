/*
 * Shows a candlestick chart with one candle per ChartItems entry, and holds the screen in
 * landscape while active before returning it to portrait on deactivation. Title, ChartItems and,
 * if wanted, YAxisLabeler must be set before activation. OnActivateAsync copies the title and
 * calls BuildChart, which replaces Series, XAxes and YAxes and raises a change notification for
 * each.
 */
using Caliburn.Micro;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Painting;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Framework;
using Valsano.Themes;

namespace Valsano.ViewModels;

public class CandlestickChartViewModel : Screen
{
    private List<ISeries> _series;
    private readonly IOrientationService _orientationService;

    public string Title { get; set; }
    public IList<CandlestickChartItem> ChartItems { get; set; }
    public Func<double, string> YAxisLabeler { get; set; }

    public List<ISeries> Series
    {
        get => _series;
        set
        {
            _series = value;
            NotifyOfPropertyChange(() => Series);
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

    /// <summary>
    /// Both lists hold one default Axis until BuildChart assigns the configured ones.
    /// </summary>
    private List<Axis> _xAxes = [new Axis()];
    private List<Axis> _yAxes = [new Axis()];
    
    public CandlestickChartViewModel(IOrientationService orientationService)
    {
        // Ref: https://livecharts.dev/docs/Maui/2.0.0-rc2/basic.types.candlestick_chart
        _orientationService = orientationService;
        DisplayName = string.Empty;
    }
    
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayName = Title;
        _orientationService.Landscape();

        // This is filled only when the caller gave no labeler. The default treats each Y value as
        // a number of seconds and formats it through TimeParser.
        if (YAxisLabeler == null)
        {
            YAxisLabeler = value => TimeParser.FormatTime(TimeSpan.FromSeconds(value));
        }
        
        BuildChart();
        
        return base.OnActivateAsync(cancellationToken);
    }
    
    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _orientationService.Portrait();
        return base.OnDeactivateAsync(close, cancellationToken);
    }

    private void BuildChart()
    {
        // Label colour follows the app theme read at build time, black for light and white
        // otherwise. A later theme change shows only after the next activation rebuilds the chart.
        var skColour =
            new SolidColorPaint(SkiaSharp.SKColor.Parse(AppInfo.RequestedTheme == AppTheme.Light
                ? Colors.Black.ToHex()
                : Colors.White.ToHex()));
        
        XAxes =
        [
            new Axis
            {
                // There is one label per item in ChartItems order, so each label lines up with the
                // candle at the same index.
                Labels = ChartItems.Select(x => x.XLabel).ToList(),
                TextSize = 8,
                LabelsPaint = skColour
            }
        ];
        YAxes =
        [
            new Axis
            {
                // The Y range is pinned to the overall extremes. With item Min values of 1100 and
                // 1200 and Max values of 1500 and 1600, the axis runs from 1100 to 1600. Max and
                // Min throw if ChartItems is empty.
                Labeler = YAxisLabeler,
                MaxLimit = ChartItems.Max(x => x.Max),
                MinLimit = ChartItems.Min(x => x.Min),
                LabelsPaint = skColour,
                TextSize = 8
            }
        ];
        var green = Colours.ColourPrimaryLabelColour;
        
        Series =
        [
            new CandlesticksSeries<FinancialPointI>
            {
                // Each point takes Max, MaxStdDiv, MinStdDiv and Min in that order. Up and down
                // paints share one colour, so rising and falling candles look the same, and
                // strokes use alpha 130 of 255 over an opaque fill.
                Values = ChartItems.Select(x =>
                        new FinancialPointI(x.Max, x.MaxStdDiv, x.MinStdDiv, x.Min))
                    .ToList(),
                IsHoverable = false,
                UpStroke = new SolidColorPaint(SkiaSharp.SKColor.Parse(green.ToHex()).WithAlpha(130)),
                UpFill = new SolidColorPaint(SkiaSharp.SKColor.Parse(green.ToHex())),
                DownStroke = new SolidColorPaint(SkiaSharp.SKColor.Parse(green.ToHex()).WithAlpha(130)),
                DownFill = new SolidColorPaint(SkiaSharp.SKColor.Parse(green.ToHex())),
                MaxBarWidth = 10,
                DataPadding = new LvcPoint(0.1, 0.1)
            }
        ];
    }
}
