// Stand-in for Microsoft.Maui.Essentials: device features are played by the phone host (see PhoneHost).
using Microsoft.Maui.StandIn;
using Newtonsoft.Json;

namespace Microsoft.Maui.Storage
{
    /// <summary>A string dictionary kept in a JSON file under PhoneHost.DataDirectory.</summary>
    internal class FileStore
    {
        readonly string name;
        readonly object gate = new();
        internal FileStore(string name) => this.name = name;
        string FilePath => Path.Combine(PhoneHost.DataDirectory, name);

        Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new()
            : new();

        internal string Get(string key) { lock (gate) return Load().TryGetValue(key, out var v) ? v : null; }

        internal void Set(string key, string value)
        {
            lock (gate)
            {
                var all = Load();
                if (value == null) all.Remove(key); else all[key] = value;
                Directory.CreateDirectory(PhoneHost.DataDirectory);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
            }
        }
    }

    public static class Preferences
    {
        static readonly FileStore store = new("preferences.json");
        public static string Get(string key, string defaultValue) => store.Get(key) ?? defaultValue;
        public static void Set(string key, string value) => store.Set(key, value);
        public static void Remove(string key) => store.Set(key, null);
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values go into a plain JSON file here, unlike MAUI's SecureStorage, which keeps them
        /// encrypted by the platform's keychain or keystore.
        /// </summary>
        static readonly FileStore store = new("securestorage.json");
        public static Task<string> GetAsync(string key) => Task.FromResult(store.Get(key));
        public static Task SetAsync(string key, string value) { store.Set(key, value); return Task.CompletedTask; }
        public static bool Remove(string key) { store.Set(key, null); return true; }
    }

    public class FileResult
    {
        public FileResult(string fullPath) { FullPath = fullPath; FileName = Path.GetFileName(fullPath); }
        public string FullPath { get; }
        public string FileName { get; set; }
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }
}

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public interface IConnectivity { NetworkAccess NetworkAccess { get; } }

    public static class Connectivity
    {
        class Impl : IConnectivity { public NetworkAccess NetworkAccess => PhoneHost.NetworkAccess; }
        public static IConnectivity Current { get; } = new Impl();
        public static NetworkAccess NetworkAccess => Current.NetworkAccess;
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public class FeatureNotSupportedException : Exception
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public class FeatureNotEnabledException : Exception
    {
        public FeatureNotEnabledException() { }
        public FeatureNotEnabledException(string message) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted, Limited }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            /// <summary>
            /// Every permission reports Granted in this stub, while MAUI asks the platform and can
            /// give Denied, Restricted or another status.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
        }
        public class CalendarRead : BasePermission { }
        public class CalendarWrite : BasePermission { }
        public class LocationWhenInUse : BasePermission { }
        public class Camera : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => new T().CheckStatusAsync();
        /// <summary>
        /// No prompt is shown here, and the result is the same as a check, unlike MAUI, which asks
        /// the user when the permission is not yet granted.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => new T().CheckStatusAsync();
    }

    public interface IAppInfo { string VersionString { get; } string Name { get; } }

    public static class AppInfo
    {
        class Impl : IAppInfo
        {
            // the app's own version: that of the assembly holding its Application class
            System.Reflection.AssemblyName App => (Microsoft.Maui.Controls.Application.Current?.GetType().Assembly ?? typeof(AppInfo).Assembly).GetName();
            /// <summary>
            /// The version comes from the app assembly, or 1.0.0 when it has none, and Name is the
            /// assembly name, while MAUI reads both from the installed app package.
            /// </summary>
            public string VersionString => App.Version?.ToString(3) ?? "1.0.0";
            public string Name => App.Name;
        }
        public static IAppInfo Current { get; } = new Impl();
    }

    public static class Launcher
    {
        public static Task<bool> OpenAsync(string uri) => OpenAsync(new Uri(uri));
        public static Task<bool> OpenAsync(Uri uri) { PhoneHost.Report(uri.Scheme == "tel" ? "dialer" : "launcher", uri.ToString()); return Task.FromResult(true); }
        /// <summary>
        /// TryOpenAsync always reports success here, while MAUI returns false when no app can open
        /// the URI.
        /// </summary>
        public static Task<bool> TryOpenAsync(string uri) => OpenAsync(uri);
        public static Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri) { PhoneHost.Report("browser", uri); return Task.FromResult(true); }
        public static Task<bool> OpenAsync(Uri uri) => OpenAsync(uri.ToString());
    }
}

namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public static class Clipboard
    {
        public static string Text { get; private set; }
        public static Task SetTextAsync(string text) { Text = text; PhoneHost.Report("clipboard", text); return Task.CompletedTask; }
    }
}

namespace Microsoft.Maui.ApplicationModel.Communication
{
    public static class PhoneDialer
    {
        public static void Open(string number) => PhoneHost.Report("dialer", number);
    }
}

namespace Microsoft.Maui.Devices
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android { get; } = new("Android");
        public static DevicePlatform iOS { get; } = new("iOS");
        public static DevicePlatform Unknown { get; } = new("Unknown");
        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name;
        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.Equals(b);
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => !a.Equals(b);
    }

    public enum DeviceIdiom { Phone, Tablet }

    public interface IDeviceInfo { DevicePlatform Platform { get; } }

    /// <summary>The phone host plays an Android phone.</summary>
    public static class DeviceInfo
    {
        class Impl : IDeviceInfo { public DevicePlatform Platform => DevicePlatform.Android; }
        public static IDeviceInfo Current { get; } = new Impl();
        public static DevicePlatform Platform => Current.Platform;
    }
}

namespace Microsoft.Maui.Devices.Sensors
{
    public enum DistanceUnits { Kilometers, Miles }
    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public static double CalculateDistance(Location from, Location to, DistanceUnits units)
        {
            const double earthKm = 6371.0;
            double rad(double d) => d * Math.PI / 180;
            var dLat = rad(to.Latitude - from.Latitude);
            var dLon = rad(to.Longitude - from.Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(rad(from.Latitude)) * Math.Cos(rad(to.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var km = earthKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? km * 0.621371 : km;
        }
    }

    public class GeolocationRequest
    {
        public GeolocationRequest() { }
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken = default)
        {
            // The request's accuracy and timeout and the cancel token are not used: the host's
            // location comes back at once.
            if (PhoneHost.Location == null)
                throw new Microsoft.Maui.ApplicationModel.FeatureNotEnabledException("Location services are not enabled on the device.");
            return Task.FromResult(new Location(PhoneHost.Location.Latitude, PhoneHost.Location.Longitude));
        }

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(PhoneHost.Location);
    }
}

namespace Microsoft.Maui.Media
{
    using Microsoft.Maui.Storage;

    public class MediaPickerOptions { public string Title { get; set; } }

    public interface IMediaPicker
    {
        Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null);
        Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null);
    }

    public static class MediaPicker
    {
        class Impl : IMediaPicker
        {
            public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Pick("gallery");
            public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Pick("camera");

            static Task<FileResult> Pick(string from)
            {
                // No picker or camera opens: the photo path set by the host is taken and cleared,
                // so a second pick without a new path gives null.
                var path = PhoneHost.PickedPhoto;
                PhoneHost.PickedPhoto = null;
                PhoneHost.Report("photo", path == null ? $"{from}: nothing picked" : $"{from}: {path}");
                return Task.FromResult(path == null ? null : new FileResult(path));
            }
        }
        public static IMediaPicker Default { get; } = new Impl();
    }
}
