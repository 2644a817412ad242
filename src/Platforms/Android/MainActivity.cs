/*
 * Declares the Android launcher activity that hosts the MAUI app, locked to portrait orientation.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;

namespace melvoza
{
    /// <summary>
    /// SingleTop reuses this activity when relaunched while on top, and the listed configuration
    /// changes are handled without recreating it.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize, ScreenOrientation = ScreenOrientation.Portrait, Exported = true, Label = "BRIGHT STUDIO")]
    public class MainActivity : MauiAppCompatActivity
    {
    }
}
