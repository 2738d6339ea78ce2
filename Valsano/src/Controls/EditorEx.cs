/*
 * Adds two bindable properties to Editor, a border colour and an integer border width. The class
 * only stores them through the bindable property system and draws nothing itself, so any border
 * has to come from code that reads these values.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valsano.Controls;

public class EditorEx : Editor
{
    public static readonly BindableProperty BorderColourProperty = BindableProperty.Create(nameof(BorderColour),
                                    typeof(Color),
                                    typeof(EntryEx),
                                    defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// No default value is given, so the width falls back to the int default of 0 until something
    /// sets it.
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
