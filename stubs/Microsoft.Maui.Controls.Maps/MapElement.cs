// Stand-in for Microsoft.Maui.Controls.Maps, which no registry serves: the shapes drawn on a map
// (polygons and lines) as plain bindable elements holding their outline, colours and points.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.Maps
{
    /// <summary>
    /// A shape on a map, with the outline colour and width the app sets (MapViewModel's Voronoi
    /// polygons, MainPage's run line).
    /// </summary>
    public abstract class MapElement : Element
    {
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(
            nameof(StrokeColor), typeof(Color), typeof(MapElement), default(Color));

        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(
            nameof(StrokeWidth), typeof(float), typeof(MapElement), 5f);

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        public float StrokeWidth
        {
            get => (float)GetValue(StrokeWidthProperty);
            set => SetValue(StrokeWidthProperty, value);
        }
    }

    /// <summary>A closed, filled shape given by its corners in order (MapViewModel's Voronoi cells).</summary>
    public class Polygon : MapElement
    {
        public static readonly BindableProperty FillColorProperty = BindableProperty.Create(
            nameof(FillColor), typeof(Color), typeof(Polygon), default(Color));

        private readonly ObservableCollection<Location> _geopath = new();

        public Color FillColor
        {
            get => (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        /// <summary>The corners, in order; the last joins back to the first.</summary>
        public IList<Location> Geopath => _geopath;
    }

    /// <summary>An open line through points in order (MainPage's line through the runs).</summary>
    public class Polyline : MapElement
    {
        private readonly ObservableCollection<Location> _geopath = new();

        /// <summary>The points the line goes through, in order.</summary>
        public IList<Location> Geopath => _geopath;
    }
}
