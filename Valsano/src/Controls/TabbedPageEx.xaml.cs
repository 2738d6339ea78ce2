/*
 * A tabbed page with one extra bindable colour, TabBorderColour, bound one-way with a null
 * default; nothing here reads it.
 */
namespace Valsano.Controls;

public class TabbedPageEx : TabbedPage
{
    public static readonly BindableProperty TabBorderColourProperty =
        BindableProperty.Create(nameof(TabBorderColour), typeof(Color), typeof(TabbedPageEx), null, BindingMode.OneWay);

    public Color TabBorderColour
    {
        get => (Color)GetValue(TabBorderColourProperty); 
        set => SetValue(TabBorderColourProperty, value);
    }
}
