/*
 * Rebuilds a line chart's axes, series and accessibility description from a bound config each time
 * Config is set. Label and point colours follow the app's light or dark theme as read at that
 * moment, so a later theme switch shows only after Config is set again. Setting Config to null
 * clears the series but leaves the previous axes in place.
 */
using System.Text;
using LiveChartsCore;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Themes;
using SkiaSharp;

namespace Valsano.Controls;

public class LineChart : LiveChartsCore.SkiaSharpView.Maui.CartesianChart
{
    #region Config

    public static readonly BindableProperty ConfigProperty = BindableProperty.Create(nameof(Config), typeof(LineChartConfig), typeof(LineChart), defaultBindingMode: BindingMode.OneWay, propertyChanged: OnItemsChanged);

    public LineChartConfig Config
    {
        get => (LineChartConfig)GetValue(ConfigProperty);
        set => SetValue(ConfigProperty, value);
    }

    private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var self = bindable as LineChart;

        if (newValue is LineChartConfig config)
        {
            // Axis labels are black on the light theme and white on the dark theme.
            var paint = new SolidColorPaint(SKColor.Parse(AppInfo.RequestedTheme == AppTheme.Light ? Colors.Black.ToHex() : Colors.White.ToHex()));

            // The Y step is a third of the value range, e.g. values 20 to 32 give a step of 4;
            // with no items, or when all values are equal, it falls back to 1.
            var yStep = config.Items.Any() ? (config.Items.Max(x => x.Value) - config.Items.Min(x => x.Value)) / 3 : 1;
            if (yStep == 0) yStep = 1;

            self.XAxes = new List<Axis>
            {
                new Axis
                {
                    // There is one X label per item, in item order, so each label lines up by
                    // index with the value at the same position in the series.
                    Labels = config.Items.Select(x => x.XLabel).ToList(),
                    TextSize = 8,
                    LabelsPaint = paint,
                    ForceStepToMin = true
                }
            };

            // Forcing the step to yStep is turned on only with two or more items; a single point
            // has no range, so the step would just be the fallback of 1.
            self.YAxes = new List<Axis>
            {
                new Axis
                {
                    // The same labeler formats the Y tick labels and, further down, each value in
                    // the spoken description.
                    Labeler = config.YAxisLabeler,
                    MinStep = yStep,
                    LabelsPaint = paint,
                    TextSize = 8,
                    ForceStepToMin = config.Items.Count() > 1
                }
            };

            // The line, the point outlines and the fill (alpha 130 of 255) all use the primary
            // label colour; point interiors take the colour opposite to the axis labels, white on
            // light and black on dark.
            var colour = Colours.ColourPrimaryLabelColour;

            self.Series =
            [
                new LineSeries<double>
                {
                    // Values keep the item order, so they match the X labels above.
                    Values = config.Items.Select(x => x.Value).ToList(),
                    IsHoverable = false,
                    Stroke = new SolidColorPaint(SKColor.Parse(colour.ToHex())) { StrokeThickness = 2 },
                    Fill = new SolidColorPaint(SKColor.Parse(colour.ToHex()).WithAlpha(130)),
                    GeometryStroke = new SolidColorPaint(SKColor.Parse(colour.ToHex())) { StrokeThickness = 2 },
                    GeometryFill = new SolidColorPaint(SKColor.Parse(AppInfo.RequestedTheme == AppTheme.Light ? Colors.White.ToHex() : Colors.Black.ToHex())),
                    GeometrySize = 8,
                    DataPadding = new LvcPoint(0.1, 0.1)
                }
            ];

            // Turns off input to the chart; hover is already off on the series.
            self.IsEnabled = false;

            // Each point is added as its label, a space, its formatted value and a comma. For
            // example, items Mon 20 and Tue 32 with a labeler that appends " kg" give "Mon 20
            // kg,Tue 32 kg,", keeping the trailing comma.
            SemanticProperties.SetDescription(self, config.Items.Aggregate(new StringBuilder(), (current, next) => current.Append($"{next.XLabel} {config.YAxisLabeler(next.Value)},")).ToString());
        }
        else
        {
            // Only the series is cleared; the axes and the description stay as they were.
            self.Series = null;
        }
    }

    #endregion
}
