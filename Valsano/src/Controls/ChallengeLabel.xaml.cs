/*
 * Shows newline-separated text as alternating bold headings and grey detail lines. Text longer
 * than two lines is collapsed to its first pair plus a count until it is tapped. Changes to Text
 * or IsExpanded, and taps that flip IsExpanded, all rebuild the formatted text through
 * GenerateLabel.
 */
using Microsoft.Maui.Controls;

namespace Valsano.Controls;

public partial class ChallengeLabel : ContentView
{
    public ChallengeLabel()
    {
        InitializeComponent();
        // Tapping the label switches between the collapsed summary and the full list.
        TextField.GestureRecognizers.Add(new TapGestureRecognizer()
        {
            Command = new Command(() => { IsExpanded = !IsExpanded; GenerateLabel(); })
        });
    }

    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ChallengeLabel), null, BindingMode.TwoWay, null, OnTextChanged), IsExpandedProperty =
        BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ChallengeLabel), false, BindingMode.TwoWay, null, OnIsExpandedChanged);


    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    private static void OnTextChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        (bindable as ChallengeLabel)?.GenerateLabel();
    }

    public bool IsExpanded
    {
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    private static void OnIsExpandedChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        (bindable as ChallengeLabel)?.GenerateLabel();
    }

    private void GenerateLabel()
    {
        FormattedString label = new();
        if (Text is not null)
        {
            var items = Text.Split('\n');
            if (items.Length > 2 && !IsExpanded)
            {
                // Counts the hidden heading/detail pairs using integer division: 6 lines give "+ 2
                // more", and 5 lines give "+ 1 more".
                var cont = (items.Length / 2) - 1;
                label.Spans.Add(new Span() { Text = items[0], Style = (Style)Resources["BlackLabelStyle"], FontSize = 14, FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold });
                label.Spans.Add(new Span() { Text = $" + {cont} more\n", Style = (Style)Resources["PrimaryLabelStyle"], FontSize = 12, FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold });
                label.Spans.Add(new Span() { Text = items[1], Style = (Style)Resources["GreyLabelStyle"], FontSize = 12, FontAttributes = Microsoft.Maui.Controls.FontAttributes.None });
            }
            else
            {
                for (int x = 0; x < items.Length; x++)
                {
                    bool even = x % 2 == 0;
                    bool last = x == items.Length - 1;
                    // Even lines are bold 14-point headings and odd lines are grey 12-point
                    // details. Every line except the last keeps its newline. The style keys must
                    // exist in this view's Resources, or the lookup throws.
                    label.Spans.Add(new Span() { Text = items[x] + (last ? string.Empty : "\n"), Style = even ? (Style)Resources["BlackLabelStyle"] : (Style)Resources["GreyLabelStyle"], FontSize = even ? 14 : 12, FontAttributes = even ? Microsoft.Maui.Controls.FontAttributes.Bold : Microsoft.Maui.Controls.FontAttributes.None });
                }
            }
        }
        // A null Text leaves the label with an empty formatted string.
        TextField.FormattedText = label;
    }
}
