/*
 * Extends the MAUI map with bindable properties so a view model can move the map, read back which
 * region it shows and react to taps. Each VisibleRegion change notification is copied into
 * CurrentView, Location moves the map through MoveToRegion, and map clicks are forwarded to
 * TappedCommand with the tapped location. CustomPins, CustomPolygons and Theme are only stored; no
 * code here reads them.
 */
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Maps;
using Valsano.Models;

namespace Valsano.Controls;

public class MapEx : Microsoft.Maui.Controls.Maps.Map
{
    public MapEx()
    {
        // The control listens to its own property changes; here this is how it notices the visible
        // region changing.
        PropertyChanged += MapEx_PropertyChanged;
    }

    private void MapEx_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // The match is made by property name string against the map's VisibleRegion notification.
        if (e.PropertyName == "VisibleRegion")
        {
            // CurrentView has no change handler, so this write does not feed back into
            // MoveToRegion.
            CurrentView = VisibleRegion;
        }
    }

    #region CurrentView

    public static readonly BindableProperty CurrentViewProperty = BindableProperty.Create(nameof(CurrentView), typeof(MapSpan), typeof(MapEx), defaultBindingMode: BindingMode.OneWay);

    public MapSpan CurrentView
    {
        get => (MapSpan)GetValue(CurrentViewProperty);
        set => SetValue(CurrentViewProperty, value);
    }

    #endregion

    #region Location

    public static readonly BindableProperty LocationProperty = BindableProperty.Create(nameof(Location), typeof(MapSpan), typeof(MapEx), defaultBindingMode: BindingMode.OneWay, propertyChanged: OnLocationChanged);

    public MapSpan Location
    {
        get => (MapSpan)GetValue(LocationProperty);
        set => SetValue(LocationProperty, value);
    }

    private static void OnLocationChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var self = bindable as MapEx;
        // Values that are not a MapSpan, such as null, are ignored, so clearing Location leaves
        // the map where it is.
        if (newValue is MapSpan mapSpan)
        {
            self.MoveToRegion(mapSpan);
        }
    }

    #endregion

    #region TappedCommand

    public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(MapEx), defaultBindingMode: BindingMode.OneWay, propertyChanged: OnTappedCommandChanged);

    public ICommand TappedCommand
    {
        get => (ICommand)GetValue(TappedCommandProperty);
        set => SetValue(TappedCommandProperty, value);
    }

    private static void OnTappedCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var self = bindable as MapEx;
        if (newValue is ICommand)
        {
            // Removing the handler before adding it keeps one subscription when the command is
            // replaced. Setting the command to null leaves the handler attached, and the
            // null-conditional call below then does nothing.
            self.MapClicked -= Map_MapClicked;
            self.MapClicked += Map_MapClicked;
        }
    }

    /// <summary>
    /// The handler is static and finds the control through sender, then passes the tapped map
    /// position as the command parameter.
    /// </summary>
    private static void Map_MapClicked(object sender, MapClickedEventArgs e)
    {
        (sender as MapEx).TappedCommand?.Execute(e.Location);
    }

    #endregion

    #region CustomPins

    public static readonly BindableProperty CustomPinsProperty = BindableProperty.Create(nameof(CustomPins), typeof(List<MapPin>), typeof(MapEx), defaultBindingMode: BindingMode.OneWay);

    public List<MapPin> CustomPins
    {
        get => (List<MapPin>)GetValue(CustomPinsProperty);
        set => SetValue(CustomPinsProperty, value);
    }

    #endregion

    #region CustomPolygons

    public static readonly BindableProperty CustomPolygonsProperty = BindableProperty.Create(nameof(CustomPolygons), typeof(List<Polygon>), typeof(MapEx), defaultBindingMode: BindingMode.OneWay);

    public List<Polygon> CustomPolygons
    {
        get => (List<Polygon>)GetValue(CustomPolygonsProperty);
        set => SetValue(CustomPolygonsProperty, value);
    }

    #endregion

    #region Theme

    /// <summary>
    /// Theme has no change handler, so setting it does not restyle the map within this class.
    /// </summary>
    public static readonly BindableProperty ThemeProperty = BindableProperty.Create(nameof(Theme), typeof(AppTheme), typeof(MapEx), defaultBindingMode: BindingMode.OneWay);

    public AppTheme Theme
    {
        get => (AppTheme)GetValue(ThemeProperty);
        set => SetValue(ThemeProperty, value);
    }
    #endregion
}
