/*
 * Shows a percentile as two progress bars split at 50, plus a rounded title. The constructor and
 * every change to Percentile run the same recalculation, so the bars and title follow the bound
 * value.
 */
using Valsano.Common;

namespace Valsano.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PercentileChart : ContentView
{
    public static readonly BindableProperty PercentileProperty = BindableProperty.Create(nameof(Percentile), typeof(double), typeof(PercentileChart), null, BindingMode.OneWay, propertyChanged: OnItemsChanged);

    public double Percentile
    {
        get => (double)GetValue(PercentileProperty);
        set => SetValue(PercentileProperty, value);
    }

    public PercentileChart()
	{
		InitializeComponent();

        // Runs once at construction so the bars and title match the initial Percentile before any
        // binding changes it.
        CalculatePercentile();
    }

    private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        (bindable as PercentileChart).CalculatePercentile();
    }

    private void CalculatePercentile()
    {
        if (Percentile < 50)
        {
            // Below 50 the lower bar grows as the value falls toward 0. For example, 30 gives (100
            // - 60) / 100 = 0.4, and 0 gives 1.
            ZeroToFifty.Progress = (100 - (Percentile * 2)) / 100;
            FiftyToOneHundred.Progress = 0;
        }
        else if (Percentile > 50)
        {
            ZeroToFifty.Progress = 0;
            // Above 50 the upper bar grows with the distance from 50. For example, 80 gives (30 *
            // 2) / 100 = 0.6.
            FiftyToOneHundred.Progress = ((Percentile - 50) * 2) / 100;
        }
        else
        {
            ZeroToFifty.Progress = 0;
            FiftyToOneHundred.Progress = 0;
        }

        // Math.Round rounds halves to even by default, so 50.5 becomes 50 and 51.5 becomes 52.
        var rounded = (int)Math.Round(Percentile);

        Title.Text = $"{rounded}{Ordinal.Calculate(rounded)} Percentile";
    }
}
