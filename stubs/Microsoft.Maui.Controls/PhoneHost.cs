// Stand-in for MAUI: the hooks through which the phone host (stubs/Phone) plays the device for the app.
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Networking;

namespace Microsoft.Maui.StandIn
{
    public static class PhoneHost
    {
        /// <summary>The phone's screen, which every page is given when it is shown.</summary>
        public const double ScreenWidth = 390, ScreenHeight = 844;

        /// <summary>Folder that holds the app's Preferences and SecureStorage files.</summary>
        public static string DataDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "melvoza");

        /// <summary>Where device calls are told (launcher, dialer, notifications, calendar ...).</summary>
        public static Action<string, string> Reporter { get; set; } = (kind, text) => Console.WriteLine($"[{kind}] {text}");

        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;

        /// <summary>The phone's position; null means location is switched off.</summary>
        public static Location Location { get; set; }

        /// <summary>Path of the photo the user picks or takes next; null means none.</summary>
        public static string PickedPhoto { get; set; }

        public static void Report(string kind, string text) => Reporter?.Invoke(kind, text);
    }
}
