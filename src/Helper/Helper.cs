/*
 * Static helpers used by pages. They resolve a platform-specific string from the application
 * resources, read the device location after checking or asking for permission, and open the system
 * map app at a location. The methods keep no shared state and can be called in any order.
 * currentPosition needs a page so it can show its explanation alert.
 */
using DalriVik.Views;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Position = Plugin.Geolocator.Abstractions.Position;

namespace DalriVik.Helper
{
    public class Helper
    {
        public Helper()
        {

        }

        /// <summary>
        /// A null or empty key gives null. A resource that is not an OnPlatform&lt;string&gt; gives
        /// an empty string. Otherwise the result is the first value whose platform list contains
        /// the current runtime platform, or "NOFONT" if no platform matches.
        /// </summary>
        public static string FindResource(string resourceKey)
        {
            if (string.IsNullOrEmpty(resourceKey))
                return null;

            var stringWithFont = Application.Current.Resources[resourceKey] as OnPlatform<string>;

            if (stringWithFont == null)
                return string.Empty;

            return stringWithFont.Platforms
                .Where(c => c.Platform.Contains(Device.RuntimePlatform))
                .Select(c => c.Value)
                .FirstOrDefault() as string ?? "NOFONT";
        }

        public static bool IsLocationAvailable()
        {
            // Support is checked first so that Current is only read where the plugin works.
            if (!CrossGeolocator.IsSupported)
                return false;

            return CrossGeolocator.Current.IsGeolocationAvailable;
        }

        /// <summary>
        /// Gives "latitude;longitude". For example, 38.7 and 16.1 give "38.7;16.1", though ToString
        /// uses the current culture, so the decimal separator may be a comma. Null means permission
        /// was refused or no fix was obtained.
        /// </summary>
        public static async Task<String> currentPosition(BasePage p) 
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationPermission>();
            // Only requests permission when not already granted; if it is still not granted, no
            // position is read and null is returned.
            if (status != PermissionStatus.Granted)
            {
                
                // The explanation alert appears on page p only when the platform reports that a
                // rationale should be shown, and it always comes before the request.
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                {
                    await p.DisplayAlert("Need location", "Gonna need that location", "OK");
                }

                status = await CrossPermissions.Current.RequestPermissionAsync<LocationPermission>();

            } 
            if (status != PermissionStatus.Granted)
                return null;

            var locator = CrossGeolocator.Current;
            // The accuracy target is 50 metres.
            locator.DesiredAccuracy = 50;

            await Task.Delay(100);

            // Ten-second timeout, time enough for a first fix; the last argument asks the plugin to
            // include heading data.
            var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);

            // No position gives null too.
            if (position == null)
                return null;
            return position.Latitude.ToString() + ";" + position.Longitude.ToString();
           
        }

        /*Questa funzione apre la mappa alla posizione indicata*/
        public static async Task NavigateToLocation(Location location, string attractionName)
        {
      
            // The attraction name labels the spot in the map app.
            var options = new MapLaunchOptions {  Name = attractionName};

            try
            {
                await Xamarin.Essentials.Map.OpenAsync(location, options);
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Errore", ex.Message, "ok");
            }
        }


    }
}
