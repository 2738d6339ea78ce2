/*
 * Bindable chart view that rebuilds its Microcharts line chart whenever Entries is assigned. The
 * change callback scales the chart from the smallest to the largest entry value, draws it on a
 * transparent background with no point markers, and writes the entries into the accessibility help
 * text. A null or empty list removes the chart instead.
 */
using Microcharts;
using Microcharts.Forms;
using Entry = Microcharts.Entry;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Valsano.Controls
{
    public class ChartEx : ChartView
    {
        public static readonly BindableProperty EntriesProperty =
            BindableProperty.Create(nameof(Entries), typeof(IList<Entry>), typeof(ChartEx), defaultValue: null, BindingMode.OneWay, propertyChanged: OnItemsChanged);

        public IList<Entry> Entries
        {
            get { return (IList<Entry>)GetValue(EntriesProperty); }
            set { SetValue(EntriesProperty, value); }
        }

        static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ChartEx;
            var data = newValue as IList<Entry>;

            if (data != null && data.Any())
            {
                control.Chart = new LineChart
                {
                    Entries = data,
                    MinValue = data.Min(x => x.Value),
                    MaxValue = data.Max(x => x.Value),
                    BackgroundColor = SkiaSharp.SKColor.Parse("#00FFFFFF"),
                    LabelTextSize = 24,
                    LineSize = 10,
                    PointMode = PointMode.None
                };

                // Each entry adds its label, a space, its value label and a comma, so entries
                // Mon/5 and Tue/7 give "Mon 5,Tue 7,".
                control.SetValue(AutomationProperties.HelpTextProperty, data.Aggregate(new StringBuilder(), (current, next) => current.Append(next.Label + " " + next.ValueLabel + ",")).ToString());
                return;
            }

            control.Chart = null;
        }
    }
}
