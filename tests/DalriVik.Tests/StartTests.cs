/*
 * Tests drive the app through the PhoneTest helpers and check its home text, stored language and
 * tracking consent.
 */
using Xunit;

namespace DalriVik.Tests
{
    public class StartTests : PhoneTest
    {
        public StartTests(Backend backend) : base(backend)
        {
        }

        [Fact]
        public void HomeShowsBothSitesInTheDeviceLanguageAndStoresIt()
        {
            var home = Start("it");
            // The expected text pairs each icon with its label in Italian, so both sites must
            // appear in this order.
            Assert.Contains("[piedigrotta_icon.png]\nVisita la Chiesa di Piedigrotta\n[murat_icon.png]\nVisita il Castello Murat", home);
            Assert.Contains("language=it", File.ReadAllText(preferences));
        }

        [Fact]
        public void TheLanguageChosenInTheMenuIsKeptAcrossARestart()
        {
            Start("it");
            // A language is picked after opening a site, then checked on the same screen and after
            // a restart.
            Run("tap Visita il Castello Murat", "tap English");
            Assert.Contains("Visit the Piedigrotta Church", Show());
            // Italian is passed again, yet English must show, so the stored choice wins over the
            // device language.
            Assert.Contains("Visit the Murat Castle", Start("it"));
        }

        [Fact]
        public void OniOSTheTrackingConsentIsAskedAtStart()
        {
            // These process-wide variables select iOS and a granted answer before Start runs.
            Environment.SetEnvironmentVariable("PLATFORM", "iOS");
            Environment.SetEnvironmentVariable("TRACKING", "granted");
            Assert.Contains("tracking: asked -> Granted", Start());
            Assert.True(App.isTrackingPermission);
        }
    }
}
