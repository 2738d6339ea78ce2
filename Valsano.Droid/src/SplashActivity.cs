/*
 * Launcher activity that shows the splash theme and at once hands over to MainActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;

namespace Valsano.Droid
{
    [Activity(
        Label = "@string/app_name",
        Theme = "@style/SplashTheme",
        MainLauncher = true,
        LaunchMode = LaunchMode.SingleTop,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            StartActivity(new Intent(this, typeof(MainActivity)));
            // Finishing the splash keeps it off the back stack, so pressing back from MainActivity
            // does not come back here.
            Finish();
        }
    }
}
