using System.Globalization;
using DalriVik.Host;
using DalriVik.Models;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalriVik.Tests
{
    // The backend stand-in, in-process on a loopback port, once for all tests.
    public sealed class Backend : IDisposable
    {
        public const string Key = "test-key";
        public readonly WebApplication Server = BackendApp.Create(new[] { "--Urls=http://127.0.0.1:0", "--ApiKey=" + Key });
        public readonly string Url;

        public Backend()
        {
            Server.StartAsync().GetAwaiter().GetResult();
            Url = Server.Urls.First();
        }

        public void Dispose() => Server.StopAsync().GetAwaiter().GetResult();
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<Backend>
    {
    }

    // Each test is a fresh start of the app's process on the stand-in phone.
    [Collection("phone")]
    public abstract class PhoneTest
    {
        protected readonly Backend backend;
        protected readonly string preferences = Path.Combine(Path.GetTempPath(), "dalrivik-test-" + Guid.NewGuid() + ".txt");
        protected Phone phone;

        protected PhoneTest(Backend backend)
        {
            this.backend = backend;
            Environment.SetEnvironmentVariable("PREFERENCES_FILE", preferences);
            foreach (var setting in new[] { "PLATFORM", "TRACKING", "GPS_POSITION", "GPS_DELAY", "LOCATION_PERMISSION" })
                Environment.SetEnvironmentVariable(setting, null);
        }

        // Starts the app on a device in the given language and returns the home screen.
        protected string Start(string deviceLanguage = "en", string key = Backend.Key)
        {
            App.attractionTypes = null;
            App.pois = null;
            App.events = null;
            App.organizations = null;
            App.distance = App.eventDistance = 0;
            App.AppDateStart = App.AppDateEnd = DateTime.Now;
            App.isTrackingPermission = false;
            CultureInfo.CurrentUICulture = new CultureInfo(deviceLanguage);
            phone = new Phone();
            return phone.Start(backend.Url, key, backend.Url + "/app");
        }

        // Runs the commands one after the other and returns all they printed.
        protected string Run(params string[] commands) => string.Concat(commands.Select(c => phone.Run(c)));

        protected string Show() => phone.Run("show");
    }
}
