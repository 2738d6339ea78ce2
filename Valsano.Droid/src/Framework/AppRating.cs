/*
 * Opens the app's store listing so the user can rate it, first through the market scheme and, if
 * that launch throws, through the web address.
 */
using System;
using Android.Content;
using Android.Net;
using Valsano.Framework;
using Uri = Android.Net.Uri;

namespace Valsano.Droid.Framework
{
    public class AppRating : IAppRating
    {
        /// <summary>
        /// Set from outside this class and called on each use to get the current context.
        /// </summary>
        internal static Func<Context> Context { get; set; }

        public void RateApp()
        {
            var context = Context();
            var appPackageName = context.PackageName;

            var marketUri = Uri.Parse($"market://details?id={appPackageName}");
            var marketIntent = new Intent(Intent.ActionView, marketUri);
            // The store opens as its own task and document and is kept out of the history.
            marketIntent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.NewDocument | ActivityFlags.MultipleTask);
            try
            {
                context.StartActivity(marketIntent);
            }
            catch
            {
                context.StartActivity(new Intent(Intent.ActionView, Uri.Parse("http://play.google.com/store/apps/details?id=" + appPackageName)));
            }
        }
    }
}
