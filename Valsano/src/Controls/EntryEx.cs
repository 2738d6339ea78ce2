/*
 * Adds two bindable properties to Entry, a border colour and an integer border width. Like the
 * editor variant, it only stores them and draws nothing itself, so any visible border depends on
 * code that reads these values.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valsano.Controls;

public class EntryEx : Entry
{
    public static readonly BindableProperty BorderColourProperty = BindableProperty.Create(nameof(BorderColour),
                                    typeof(Color),
                                    typeof(EntryEx),
                                    defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// With no default value given, BorderWidth starts at the int default of 0.
    /// </summary>
    public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth),
                                    typeof(int),
                                    typeof(EntryEx),
                                    defaultBindingMode: BindingMode.OneWay);

    public Color BorderColour
    {
        get => (Color)GetValue(BorderColourProperty);
        set => SetValue(BorderColourProperty, value);
    }

    public int BorderWidth
    {
        get => (int)GetValue(BorderWidthProperty);
        set => SetValue(BorderWidthProperty, value);
    }
}
