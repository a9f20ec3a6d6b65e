// Stand-in for the Xam.Plugin.Geolocator package, which no registry here serves. It plays the
// GPS: its fix comes from the GPS_POSITION setting ("LAT;LON") after the GPS_DELAY setting's
// seconds, it is unavailable while GPS_POSITION is empty, and it reads nothing without the
// location permission.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static bool IsSupported => true;
        public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation
    {
        static string setting => Environment.GetEnvironmentVariable("GPS_POSITION");

        public bool IsGeolocationAvailable => !string.IsNullOrEmpty(setting);
        public double DesiredAccuracy { get; set; }

        public async Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            if (!IsGeolocationAvailable)
                throw new InvalidOperationException("No GPS position");
            if (!CrossPermissions.Current.LocationGranted)
                throw new InvalidOperationException("No location permission");
            var delay = Environment.GetEnvironmentVariable("GPS_DELAY") is string seconds && seconds.Length > 0
                ? TimeSpan.FromSeconds(double.Parse(seconds, CultureInfo.InvariantCulture)) : TimeSpan.Zero;
            if (timeout.HasValue && timeout.Value < delay)
            {
                await Task.Delay(timeout.Value);
                throw new TaskCanceledException("No GPS fix within the timeout");
            }
            await Task.Delay(delay);
            var parts = setting.Split(';');
            return new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            };
        }
    }
}
