/*
 * Shows a headline and a detail text in two labels that the XAML declares. Each bindable property
 * has a change callback that copies the new string straight into its label, so the labels are
 * pushed to from here rather than bound in XAML.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EmptyView
{
    /// <summary>
    /// The callback only fires when the value really changes, so the label keeps its XAML text
    /// until Headline is first set to something different.
    /// </summary>
    public static readonly BindableProperty HeadlineProperty = BindableProperty.Create(
        nameof(Headline),
        typeof(string),
        typeof(EmptyView),
        propertyChanged: OnHeadlinePropertyChanged,
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty DetailProperty = BindableProperty.Create(
        nameof(Detail),
        typeof(string),
        typeof(EmptyView),
        propertyChanged: OnDetailPropertyChanged,
        defaultBindingMode: BindingMode.OneWay);

    public string Headline
    {
        get => (string)GetValue(HeadlineProperty);
        set => SetValue(HeadlineProperty, value);
    }

    public string Detail
    {
        get => (string)GetValue(DetailProperty);
        set => SetValue(DetailProperty, value);
    }

    public EmptyView()
    {
        // Creates HeadlineLabel and DetailLabel, which the change callbacks write to.
        InitializeComponent();
    }

    /// <summary>
    /// The type check skips any bindable that is not an EmptyView; a null value simply clears the
    /// label text.
    /// </summary>
    private static void OnHeadlinePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is EmptyView view)
        {
            view.HeadlineLabel.Text = (string)newValue;
        }
    }

    private static void OnDetailPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is EmptyView view)
        {
            view.DetailLabel.Text = (string)newValue;
        }
    }
}
