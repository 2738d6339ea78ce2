/*
 * Draws a read-only candlestick chart from a bindable config. Whenever Config is set,
 * OnItemsChanged rebuilds the X labels, the Y step and formatter, one candlestick series and the
 * screen-reader description from config.Items. Each item becomes a candle: the wick spans Min to
 * Max and the body spans the two standard-deviation values. Setting Config to null clears only the
 * series and leaves the previous axes in place.
 */
using System.Linq;
using System.Text;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using Valsano.Themes;
using Valsano.Common;

namespace Valsano.Controls;

public class CandlestickChart : LiveChartsCore.SkiaSharpView.Maui.CartesianChart
{
    public static readonly BindableProperty ConfigProperty = BindableProperty.Create(nameof(Config), typeof(CandlestickChartConfig),
        typeof(CandlestickChart), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnItemsChanged);

    public CandlestickChartConfig Config
    {
        get => (CandlestickChartConfig)GetValue(ConfigProperty);
        set => SetValue(ConfigProperty, value);
    }

    private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        CandlestickChart? control = bindable as CandlestickChart;
        if (newValue is CandlestickChartConfig config)
        {
            // The label colour is read from the app theme only when Config changes, so a later
            // theme switch keeps the old colour until a new config is bound.
            SolidColorPaint titlePaint = new(SkiaSharp.SKColor.Parse(AppInfo.RequestedTheme == AppTheme.Light ? Colors.Black.ToHex() : Colors.White.ToHex()));

            // The Y step is a third of the overall range; for example, Min 30 and Max 90 give 20.
            // An empty list uses 1, because Max and Min throw on an empty sequence.
            double minStep = config.Items.Any() ? (config.Items.Max(x => x.Max) - config.Items.Min(x => x.Min)) / 3 : 1;

            control!.XAxes = [
                new()
                {
                Labels = config.Items.Select(x => x.XLabel).ToList(),
                TextSize=8,
                LabelsPaint = titlePaint,
                ForceStepToMin=true,
                } ];

            control!.YAxes = [
                new()
                {
                    Labeler = config.YAxisLabeler,
                    MinStep=minStep,
                    LabelsPaint=titlePaint,
                    TextSize=8,
                    ForceStepToMin=config.Items.Count()>1,
                }];

            Color color = Colours.ColourPrimaryLabelColour;
            control!.Series =
            [
                    new CandlesticksSeries<FinancialPointI>
                    {
                        // FinancialPointI takes high, open, close and low in that order. The up
                        // and down paints are identical, so which standard-deviation value is
                        // larger does not change the candle's colour.
                        Values = config.Items.Select(x=> new FinancialPointI(x.Max,x.MaxStdDiv, x.MinStdDiv, x.Min)).ToList() ,
                        IsHoverable = false,
                        UpStroke = new SolidColorPaint(SkiaSharp.SKColor.Parse(color.ToHex()).WithAlpha(130)) ,
                        UpFill = new SolidColorPaint(SkiaSharp.SKColor.Parse(color.ToHex())) ,
                        DownStroke = new SolidColorPaint(SkiaSharp.SKColor.Parse(color.ToHex()).WithAlpha(130)),
                        DownFill = new SolidColorPaint(SkiaSharp.SKColor.Parse(color.ToHex())),
                        MaxBarWidth = 10,
                        DataPadding  = new LvcPoint(0.1,0.1)
                    }
            ];

            control.IsEnabled = false;
            // Each item is read out as its label, min, max and both deviations, all formatted by
            // the same labeler as the Y axis, with a comma after every item.
            SemanticProperties.SetDescription(control, config.Items.Aggregate(new StringBuilder(), (current, next) => current.Append($"{next.XLabel} Min {config.YAxisLabeler(next.Min)}" +
            $" Max {config.YAxisLabeler(next.Max)} Standard Deviation Min {config.YAxisLabeler(next.MinStdDiv)} Standard Deviation Max {config.YAxisLabeler(next.MaxStdDiv)},")).ToString());

        }
        else
        {
            control!.Series = null;
        }
    }
}
