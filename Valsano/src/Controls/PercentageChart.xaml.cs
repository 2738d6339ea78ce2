/*
 * Shows a bindable percentage as both a progress bar and a rounded text label, and refreshes both
 * whenever the Percentage property changes.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valsano.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PercentageChart : ContentView
{
    public static readonly BindableProperty PercentageProperty =
        BindableProperty.Create(nameof(Percentage), typeof(double), typeof(PercentageChart), propertyChanged: OnItemsChanged);

    public PercentageChart()
    {
        InitializeComponent();
    }

    public double Percentage
    {
        get => (double)GetValue(PercentageProperty);

        set => SetValue(PercentageProperty, value);
    }

    private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        (bindable as PercentageChart).ConfigureChart();
    }

    private void ConfigureChart()
    {
        // Percentage is on a 0–100 scale while Progress takes a fraction, so 45 becomes 0.45.
        PercentageBar.Progress = Percentage / 100;

        // Math.Round rounds midpoints to even by default, so 42.5 shows as 42%.
        int percentage = (int)Math.Round(Percentage);

        Title.Text = $"{percentage}%";
    }
}
