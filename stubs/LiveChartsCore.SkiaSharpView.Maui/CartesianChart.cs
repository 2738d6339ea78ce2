// Stand-in for LiveChartsCore.SkiaSharpView.Maui, which no registry serves: the cartesian chart
// control as a plain view. Its bindable properties hold the series, axes and zoom mode the app sets,
// so the app's code runs and a host can read them; nothing is drawn.
using System.Collections.Generic;
using LiveChartsCore;
using LiveChartsCore.Measure;
using Microsoft.Maui.Controls;

namespace LiveChartsCore.SkiaSharpView.Maui
{
    /// <summary>
    /// A chart on X and Y axes. The app binds Series, XAxes and YAxes from its view models
    /// (List&lt;ISeries&gt;, List&lt;Axis&gt;), sets ZoomMode in XAML, and its LineChart and
    /// CandlestickChart controls derive from it and assign the same properties in code.
    /// </summary>
    public class CartesianChart : View
    {
        public static readonly BindableProperty SeriesProperty = BindableProperty.Create(
            nameof(Series), typeof(IEnumerable<ISeries>), typeof(CartesianChart));

        /// <summary>
        /// Typed on Axis, not on an axis interface, because the app fills it with target-typed
        /// collection expressions such as <c>[ new() { Labels = … } ]</c>.
        /// </summary>
        public static readonly BindableProperty XAxesProperty = BindableProperty.Create(
            nameof(XAxes), typeof(IEnumerable<Axis>), typeof(CartesianChart));

        public static readonly BindableProperty YAxesProperty = BindableProperty.Create(
            nameof(YAxes), typeof(IEnumerable<Axis>), typeof(CartesianChart));

        public static readonly BindableProperty ZoomModeProperty = BindableProperty.Create(
            nameof(ZoomMode), typeof(ZoomAndPanMode), typeof(CartesianChart), ZoomAndPanMode.None);

        public IEnumerable<ISeries> Series
        {
            get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public IEnumerable<Axis> XAxes
        {
            get => (IEnumerable<Axis>)GetValue(XAxesProperty);
            set => SetValue(XAxesProperty, value);
        }

        public IEnumerable<Axis> YAxes
        {
            get => (IEnumerable<Axis>)GetValue(YAxesProperty);
            set => SetValue(YAxesProperty, value);
        }

        public ZoomAndPanMode ZoomMode
        {
            get => (ZoomAndPanMode)GetValue(ZoomModeProperty);
            set => SetValue(ZoomModeProperty, value);
        }
    }
}
