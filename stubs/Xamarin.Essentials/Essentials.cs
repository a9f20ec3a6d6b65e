// Stand-in for the phone's side of Xamarin.Essentials, whose served package holds only a reference
// assembly that throws. Same type and member shapes as that assembly for what src/ calls.
// Preferences live in a file (PREFERENCES_FILE), the platform follows the PLATFORM setting, and
// Share and Map print one line of what they were asked to do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Preferences
    {
        static string file => Environment.GetEnvironmentVariable("PREFERENCES_FILE") is string path && path.Length > 0
            ? path : Path.Combine(Path.GetTempPath(), "dalrivik-preferences.txt");

        // One "key=value" a line.
        static Dictionary<string, string> load() => File.Exists(file)
            ? File.ReadAllLines(file).Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
            : new Dictionary<string, string>();

        public static string Get(string key, string defaultValue) => load().TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value)
        {
            var values = load();
            values[key] = value;
            File.WriteAllLines(file, values.Select(v => v.Key + "=" + v.Value));
        }
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string devicePlatform;

        DevicePlatform(string devicePlatform)
        {
            this.devicePlatform = devicePlatform;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static DevicePlatform Create(string devicePlatform) => new DevicePlatform(devicePlatform);

        public bool Equals(DevicePlatform other) => string.Equals(devicePlatform, other.devicePlatform);
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => devicePlatform == null ? 0 : devicePlatform.GetHashCode();
        public override string ToString() => devicePlatform ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Any value but exactly "iOS", an unset variable included, gives Android here, whereas the
        /// real DeviceInfo reports the platform of the device the app runs on.
        /// </summary>
        public static DevicePlatform Platform => Environment.GetEnvironmentVariable("PLATFORM") == "iOS" ? DevicePlatform.iOS : DevicePlatform.Android;
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            // The invariant culture keeps a dot in the coordinates whatever the current culture,
            // which the tests match as in "38.7447;16.1614"; the real Map.OpenAsync opens the maps
            // app and prints nothing.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "map: navigate to {0};{1} \"{2}\"", location.Latitude, location.Longitude, options.Name));
            return Task.CompletedTask;
        }
    }

    public abstract class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine("share: \"" + request.Title + "\" \"" + request.Text + "\" " + request.Uri);
            return Task.CompletedTask;
        }
    }
}
