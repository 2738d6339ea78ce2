// Stand-in for LiveChartsCore.SkiaSharpView.Maui, which no registry serves: the pie chart control as
// a plain view. Its Series property holds what the app binds, so a host can read it; nothing is drawn.
using System.Collections.Generic;
using LiveChartsCore;
using Microsoft.Maui.Controls;

namespace LiveChartsCore.SkiaSharpView.Maui
{
    /// <summary>
    /// A pie chart; the app binds only Series (EventOverviewView.xaml).
    /// </summary>
    public class PieChart : View
    {
        public static readonly BindableProperty SeriesProperty = BindableProperty.Create(
            nameof(Series), typeof(IEnumerable<ISeries>), typeof(PieChart));

        public IEnumerable<ISeries> Series
        {
            get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }
    }
}
