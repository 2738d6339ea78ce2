/*
 * Draws map pins as square custom markers whose icon is picked from the pin's label. The
 * constructor decodes and scales five drawables once, and every marker reuses those shared
 * descriptors. For each pin, CreateMarker parses the label into a PinIconType and GetIcon maps
 * that value to one of the prebuilt icons.
 */
using System;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Valsano.Models;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;

namespace Valsano.Droid.CustomRenderers
{
    public class CustomMapRenderer : MapRenderer
    {
        /// <summary>
        /// Edge length in pixels for every marker icon, so a 70 here gives 70x70 bitmaps whatever
        /// the source drawable's size.
        /// </summary>
        private const int _iconSize = 70;

        private readonly BitmapDescriptor _valsanoIcon;
        private readonly BitmapDescriptor _valsanoJuniorIcon;
        private readonly BitmapDescriptor _valsanoVisitedIcon;
        private readonly BitmapDescriptor _valsanoCancelledThisWeekIcon;
        private readonly BitmapDescriptor _valsanoCancelledInFutureIcon;

        /// <summary>
        /// Builds all icons up front, so CreateMarker only has to look them up.
        /// </summary>
        public CustomMapRenderer(Context context) : base(context)
        {
            _valsanoIcon = BuildIcon(Resource.Drawable.valsano_map_icon);
            _valsanoJuniorIcon = BuildIcon(Resource.Drawable.valsano_junior_map_icon);
            _valsanoVisitedIcon = BuildIcon(Resource.Drawable.valsano_visited_map_icon);
            _valsanoCancelledThisWeekIcon = BuildIcon(Resource.Drawable.valsano_cancelled_today);
            _valsanoCancelledInFutureIcon = BuildIcon(Resource.Drawable.valsano_cancelled_map_icon);
        }
        
        protected override MarkerOptions CreateMarker(Pin pin)
        {
            // The label must be the exact name of a PinIconType member, because Enum.Parse throws
            // on any other text.
            var pinIconType = Enum.Parse<PinIconType>(pin.Label);

            var markerOption = new MarkerOptions();
            markerOption.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));
            markerOption.SetIcon(GetIcon(pinIconType));
            return markerOption;
        }

        /// <summary>
        /// Decodes the drawable, scales it to the fixed icon size without filtering, and wraps the
        /// result for use as a marker icon.
        /// </summary>
        private BitmapDescriptor BuildIcon(int drawable)
        {
            var originalBitmap = BitmapFactory.DecodeResource(Context.Resources, drawable);
            var scaledBitmap = Bitmap.CreateScaledBitmap(originalBitmap, _iconSize, _iconSize, false);
            // CreateScaledBitmap can return the same bitmap when it already has the target size,
            // so the original is recycled only when it differs from the one returned.
            if (!originalBitmap.Equals(scaledBitmap))
                originalBitmap.Recycle();
            return BitmapDescriptorFactory.FromBitmap(scaledBitmap);
        }

        /// <summary>
        /// Any value not matched by an arm, such as the plain type, falls through to the standard
        /// icon.
        /// </summary>
        private BitmapDescriptor GetIcon(PinIconType pinIconType) => pinIconType switch
        {
            PinIconType.CancelledInFuture => _valsanoCancelledInFutureIcon,
            PinIconType.CancelledThisWeek => _valsanoCancelledThisWeekIcon,
            PinIconType.Visited => _valsanoVisitedIcon,
            PinIconType.Junior => _valsanoJuniorIcon,
            _ => _valsanoIcon,
        };
    }
}
