/*
 * A toolbar item that picks its icon from the app's current theme whenever one of its source
 * properties is set. ThemeAwareSource builds a file name from a base name plus a theme suffix.
 * LightSource and DarkSource share one callback that chooses whichever matches the theme. Each
 * callback overwrites IconImageSource, so the last property set decides the icon. The choice is
 * made only when a property changes.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Valsano.Controls;

public class ToolbarItemEx : ToolbarItem
{
    public string ThemeAwareSource
    {
        get { return (string)GetValue(ThemeAwareSourceProperty); }
        set { SetValue(ThemeAwareSourceProperty, value); }
    }

    public static readonly BindableProperty ThemeAwareSourceProperty =
        BindableProperty.Create(
            "LightSource",
            typeof(string),
            typeof(ToolbarItemEx),
            propertyChanged: OnThemeAwareSourceChanged);

    private static void OnThemeAwareSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var toolbarItem = bindable as ToolbarItemEx;
        // For example, base "add" gives "add_dark.png" under the Light theme and "add_light.png"
        // under any other theme.
        var suffix = toolbarItem!.ThemeAwareSource + "_" + (Application.Current!.RequestedTheme == AppTheme.Light ? "dark" : "light") + ".png";
        toolbarItem.IconImageSource = suffix;
    }

    public string LightSource
    {
        get { return (string)GetValue(LightSourceProperty); }
        set { SetValue(LightSourceProperty, value); }
    }

    public static readonly BindableProperty LightSourceProperty =
        BindableProperty.Create(
            "LightSource",
            typeof(string),
            typeof(ToolbarItemEx),
            propertyChanged: OnSourceChanged);

    public string DarkSource
    {
        get { return (string)GetValue(DarkSourceProperty); }
        set { SetValue(DarkSourceProperty, value); }
    }

    public static readonly BindableProperty DarkSourceProperty =
        BindableProperty.Create(
            "DarkSource",
            typeof(string),
            typeof(ToolbarItemEx),
            propertyChanged: OnSourceChanged);

    private static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var toolbarItem = bindable as ToolbarItemEx;
        // Only the Light theme picks LightSource, and Dark or Unspecified pick DarkSource. If
        // LightSource is set first while the theme is Dark, the icon becomes DarkSource, which may
        // still be unset.
        var value = Application.Current!.RequestedTheme == AppTheme.Light ? toolbarItem!.LightSource : toolbarItem!.DarkSource;
        toolbarItem.IconImageSource = value;
    }
}
