/*
 * Locks the current activity to landscape or portrait by setting its requested orientation.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Valsano.Framework;

namespace Valsano.Droid.Framework
{
    public class OrientationService : IOrientationService
    {
        /// <summary>
        /// Must return an Activity, since both methods cast its result.
        /// </summary>
        internal static Func<Context> Context { get; set; }

        public void Landscape()
        {
            ((Activity)Context()).RequestedOrientation = ScreenOrientation.Landscape;
        }

        public void Portrait()
        {
            ((Activity)Context()).RequestedOrientation = ScreenOrientation.Portrait;
        }
    }
}
