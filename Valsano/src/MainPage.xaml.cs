/*
 * Shows the main page, bound to a MainPageViewModel taken from the IoC container. On each
 * appearance it rebuilds a map that traces the located activities as a red polyline, with a pin at
 * the top-center of their bounding box. A pan gesture drags InlineResultsMap around by changing
 * its translation.
 */
using System.Threading.Channels;
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.Platform;
using Caliburn.Micro;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Storage;
using Valsano.Common;
using Valsano.Controls;
using Valsano.ViewModels;
using ZXing;
using ZXing.Common;
using Valsano.Website;
using Valsano.Data;
using Microsoft.Maui.Devices.Sensors;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Microsoft.Maui.Controls;
using Polyline = Microsoft.Maui.Controls.Maps.Polyline;

namespace Valsano;

public partial class MainPage : ContentPage
{
	MapSpan? pathBounds;
	Map mapCtrl;

	public MainPage()
	{
		InitializeComponent();

		BindingContext = IoC.Get<MainPageViewModel>();
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		LoadMapOfMyRuns();
	}

	#region Bindings

	private void LoadMapOfMyRuns()
	{
		mapCtrl = new Map();

		// Activities whose Longitude is exactly zero count as unlocated, so they are left out of
		// both the bounds and the path.
		var runs = Valsano.Common.Event.Activities.Where(a => a.Longitude != 0).ToList();
        // With no runs, DefaultIfEmpty yields one null, so every min and max falls back to 0 and
        // the span collapses to a zero-size box at (0, 0) instead of throwing.
        var minLat = runs.DefaultIfEmpty().Min(r => r?.Latitude ?? 0);
        var maxLat = runs.DefaultIfEmpty().Max(r => r?.Latitude ?? 0);
        var midLat = (minLat + maxLat) / 2;

        var minLong = runs.DefaultIfEmpty().Min(r => r?.Longitude ?? 0);
        var maxLong = runs.DefaultIfEmpty().Max(r => r?.Longitude ?? 0);
        var midLong = (minLong + maxLong) / 2;
        var deltaLat = maxLat - minLat;
        var deltaLong = maxLong - minLong;


        // Latitudes 10 to 20 give a center of 15 and a 10-degree span.
        pathBounds = new MapSpan(new Location(midLat, midLong), deltaLat, deltaLong);

		var polyline = new Polyline();

        foreach (var r in runs)
        {
            polyline.Geopath.Add(new Location ( r.Latitude, r.Longitude));
            polyline.StrokeColor = Colors.Red;
        }

		mapCtrl.MapElements.Add(polyline);

		var defaultPin = new Microsoft.Maui.Controls.Maps.Pin();
        // Center plus half the span is the maximum latitude: 15 + 10/2 puts the pin at 20, at the
        // middle longitude.
        defaultPin.Location = new Location((pathBounds.Center.Latitude + pathBounds.LatitudeDegrees / 2), pathBounds.Center.Longitude);
        mapCtrl.Pins.Add(defaultPin);
    }

    double lastX, lastY;
	private async void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
	{
        if (e.StatusType == GestureStatus.Started)
        {
            // Store the current position
            lastX = e.TotalX;
            lastY = e.TotalY;
        }
        else if (e.StatusType == GestureStatus.Running)
        {
            // Calculate the delta.
            var deltaX = e.TotalX - lastX;
            // Totals count from the start of the gesture, so subtracting the previous totals gives
            // the step since the last update: totals of 5 then 12 move the map by 5 then 7.
            var deltaY = e.TotalY - lastY;

            // Get controls actual X,Y on the screen
            var x = InlineResultsMap.TranslationX;
            var y = InlineResultsMap.TranslationY;

            // Calculate new position
            var newX = x + deltaX;
            var newY = y + deltaY;

            // Apply new position
            InlineResultsMap.TranslationX = newX;
            InlineResultsMap.TranslationY = newY;

            lastX = e.TotalX;
            lastY = e.TotalY;
        }
    }
    #endregion
}
