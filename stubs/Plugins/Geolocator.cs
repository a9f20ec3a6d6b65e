// Stand-in for the Xam.Plugin.Geolocator package, which no registry here serves. It plays the
// GPS: its fix comes from the GPS_POSITION setting ("LAT;LON"), and it is unavailable while that
// setting is empty.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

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

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            if (!IsGeolocationAvailable)
                throw new InvalidOperationException("No GPS position");
            var parts = setting.Split(';');
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }
    }
}
