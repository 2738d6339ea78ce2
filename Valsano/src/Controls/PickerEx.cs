/*
 * Extends Picker with a border colour and a border width held in bindable properties, so XAML
 * styles and bindings can set them. This class only stores the values and does no drawing itself.
 */
using Microsoft.Maui.Platform;

namespace Valsano.Controls;

public class PickerEx : Picker
{
    public static readonly BindableProperty BorderColourProperty = BindableProperty.Create(nameof(BorderColour), typeof(Color), typeof(EntryEx), null, BindingMode.OneWay);
    public Color BorderColour
    {
        get => (Color)GetValue(BorderColourProperty);
        set => SetValue(BorderColourProperty, value);
    }

    /// <summary>
    /// The width is an int, so fractional border widths cannot be set.
    /// </summary>
    public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(EntryEx), null, BindingMode.OneWay);
    public int BorderWidth
    {
        get => (int)GetValue(BorderWidthProperty);
        set => SetValue(BorderWidthProperty, value);
    }
}
