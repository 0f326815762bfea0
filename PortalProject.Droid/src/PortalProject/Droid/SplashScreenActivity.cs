/*
 * Launcher screen that shows the splash theme and starts MainActivity each time it resumes.
 * NoHistory keeps it out of the back stack.
 */
using Android.App;
using Android.Content;

namespace PortalProject.Droid
{
    [Activity(Label = "Portal ELVIFEN",
        Icon = "@drawable/icon_logo_elvifen",
        Theme = "@style/splashscreen",
        MainLauncher = true,
        NoHistory = true)]
    public class SplashScreenActivity : Activity
    {
        protected override void OnResume()
        {
            base.OnResume();
            StartActivity(typeof(MainActivity));
        }
    }
}
