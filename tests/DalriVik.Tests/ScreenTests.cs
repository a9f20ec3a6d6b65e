using DalriVik.Models;
using DalriVik.Views;
using Xunit;

namespace DalriVik.Tests
{
    // The screens a caller pushes, opened from a site page.
    public class ScreenTests : PhoneTest
    {
        public ScreenTests(Backend backend) : base(backend)
        {
        }

        /// <summary>
        /// Starts a fresh app, enters the church page, then opens the page type named by page and
        /// returns what the open and show commands printed.
        /// </summary>
        string openFromSite(string page)
        {
            Start();
            Run("tap Visit the Piedigrotta Church");
            return Run("open " + page, "show");
        }

        /// <summary>
        /// Counts the lines of show output that begin with "pin ", one per map pin.
        /// </summary>
        static int pins(string screen) => screen.Split('\n').Count(l => l.StartsWith("pin "));

        [Fact]
        public void MapShowsPinsCardsAndEventsAndOpensTheLists()
        {
            var map = openFromSite("PoiEventPage");
            // The lists loaded for the map start with a "Tutte" entry ahead of the backend's types
            // and organizations, even on an English device.
            Assert.Equal("Tutte", App.attractionTypes[0].name);
            Assert.Equal("Tutte", App.organizations[0].name);
            Assert.Equal(6, pins(map));
            Assert.Contains("map: 6 pins around 38.7109;16.0284 spanning 0.1077;0.3061\n", map);
            Assert.Contains("Upcoming events\n(image filter_white.png)\n-\n  (image " + backend.Url + "/images/festa-piedigrotta.jpg)\n  02/07/2024 - 18:30\n  Piedigrotta Feast", map);

            // Tapping pin 2 replaces the List button with a card showing city, name and a chevron;
            // tapping the map hides the card and brings List back.
            var card = Run("pin 2", "show");
            Assert.Contains("  Pizzo\n  Murat Castle\n  [chevron-right]", card);
            Assert.DoesNotContain("List\n", card);
            Assert.Contains("List\n", Run("tap map", "show"));
            Assert.Contains("== Murat Castle ==", Run("pin 2", "tap Murat Castle", "show"));
            Assert.Contains("== Points of interest ==", Run("back", "tap map", "tap List", "show"));
            Assert.Contains("== Events ==", Run("back", "tap Explore events", "show"));
            // The filter page's title stays Italian on an English device.
            Assert.Contains("== Filtra per ==", Run("back", "tap filter_white.png", "show"));
        }

        [Fact]
        public void TypePanelTogglesTypesAsTheRuleSays()
        {
            openFromSite("PoiEventPage");
            // The type panel lists Tutte first, then the types. Starting from all six pins, Chiese
            // alone shows 2; adding Castelli gives 3; tapping Chiese again drops it and leaves the
            // castle's 1; Tutte brings back all 6.
            Assert.Contains("[close.png]\n-\n  Tutte\n-\n  Chiese\n", Run("tap filter_map_icon.png", "show"));
            Assert.Equal(2, pins(Run("tap Chiese", "show")));
            Assert.Equal(3, pins(Run("tap Castelli", "show")));
            Assert.Equal(1, pins(Run("tap Chiese", "show")));
            Assert.Equal(6, pins(Run("tap Tutte", "show")));
            // Tapping the map closes the type panel.
            Assert.DoesNotContain("close.png", Run("tap map", "show"));
        }

        [Fact]
        public void PointListSearchesAndFilters()
        {
            openFromSite("PoiEventPage");
            // Every list row ends with a chevron line, so counting those counts rows: six points,
            // as on the map.
            Assert.Equal(6, Run("tap List", "show").Split('\n').Count(l => l == "  [chevron-right]"));
            // Search ignores case, so "mus" matches Sea Museum and Diocesan Museum; a bare "type"
            // later clears the search.
            Assert.Contains("  Sea Museum\n  [chevron-right]\n-\n  (image no_image.png)\n  Tropea\n  Diocesan Museum\n", Run("type mus", "show"));
            Assert.Contains("No points of interest found", Run("type zzz", "show"));
            var tropea = Run("type", "tap filter_icon.png", "pick Tropea", "tap Applica", "show");
            Assert.DoesNotContain("Pizzo", tropea);
            Assert.Contains("Diocesan Museum", tropea);
            // A distance with no GPS fix gives the Italian position alert and no distance filter,
            // so Sea Museum still shows.
            var withoutGps = Run("tap filter_icon.png", "pick Pizzo", "slide 5", "tap Applica", "show");
            Assert.Contains("alert: Errore Posizione: Non è stato possibile rilavare la tua posizione", withoutGps);
            Assert.Contains("Sea Museum", withoutGps);
            // Five km from a point north of Pizzo, with a first fix that takes a second.
            Environment.SetEnvironmentVariable("GPS_POSITION", "38.782;16.155");
            Environment.SetEnvironmentVariable("GPS_DELAY", "1");
            // Only Applica is tapped, so the filter keeps the Pizzo and 5 km choices made above;
            // with a fix in place, Seggiola Beach is within reach and Sea Museum is not.
            var near = Run("tap filter_icon.png", "tap Applica", "show");
            Assert.Contains("Seggiola Beach", near);
            Assert.DoesNotContain("Sea Museum", near);
            // Without the permission there is no position, so no distance applies.
            Environment.SetEnvironmentVariable("LOCATION_PERMISSION", "denied");
            var denied = Run("tap filter_icon.png", "tap Applica", "show");
            Assert.DoesNotContain("alert:", denied);
            Assert.Contains("Sea Museum", denied);
        }

        [Fact]
        public void EventListSearchesAndFiltersByDatesCityAndDistance()
        {
            openFromSite("PoiEventPage");
            Run("tap Explore events");
            // Searching "festa" finds the feast; Market Walk is absent from this list until the
            // dates are touched and cancelled below.
            Assert.Contains("  Piedigrotta Feast\n  [chevron-right]\n", Run("type festa", "show"));
            Assert.DoesNotContain("Market Walk", Show());
            var filter = Run("type", "tap filter_icon.png", "dates 2028-01-01 2027-06-01", "show");
            // Each date line prints the value and, in brackets, the picker's minimum: the start
            // 2028-01-01 may go no earlier than today, and the end, set to 2027-06-01 before that
            // start, is kept at 2028-01-01 with that day as its minimum.
            Assert.Contains("date: 2028-01-01 (from " + DateTime.Now.ToString("yyyy-MM-dd") + ")\ndate: 2028-01-01 (from 2028-01-01)\n", filter);
            Assert.Contains("Market Walk", Run("tap Annulla", "show"));
            // With 2028 to 2029 and Pizzo, the concert and the festival remain and the feast drops
            // out.
            var range = Run("tap filter_icon.png", "dates 2028-01-01 2029-12-31", "pick Pizzo", "tap Applica", "show");
            Assert.Contains("Concert at the Castle", range);
            Assert.Contains("Tartufo Festival", range);
            Assert.DoesNotContain("Piedigrotta Feast", range);
            // Five km west of the castle: the concert lies just within, the festival just beyond.
            Environment.SetEnvironmentVariable("GPS_POSITION", "38.7462;16.104");
            // Adding a 5 km distance around the set position keeps the concert and drops the
            // festival.
            var near = Run("tap filter_icon.png", "slide 5", "tap Applica", "show");
            Assert.Contains("Concert at the Castle", near);
            Assert.DoesNotContain("Tartufo Festival", near);
            // Reset brings the feast back and hides Market Walk again, as in the unfiltered list.
            var reset = Run("tap filter_icon.png", "tap Reset", "show");
            Assert.Contains("Piedigrotta Feast", reset);
            Assert.DoesNotContain("Market Walk", reset);
        }

        [Fact]
        public void EventAndDatePagesWithTheirInfo()
        {
            openFromSite("PoiEventPage");
            Assert.Contains("== Concert at the Castle ==", Run("tap Concert at the Castle", "show"));
            // The castle concert's info uses its site's address and phone, prints N.D. for a
            // missing email and lists its dated occurrences as rows.
            var info = Run("tap Info", "show");
            Assert.Contains("Piazza Castello, Pizzo (VV)\nContacts\nPhone: +39 0963 532 523\nEmail: N.D.\n", info);
            Assert.Contains("Date:\n-\n  (image no_image.png)\n  10/08/2025 - 21:00\n  Concerto d'estate 2025\n", info);
            Assert.Contains("== Concerto a Tropea ==", Run("tap Concerto a Tropea", "show"));
            // An occurrence with its own position and phone shows those, with its single date and
            // its notices.
            var own = Run("tap Info", "show");
            Assert.Contains("pin 1: Concerto a Tropea at 38.6793;15.8953", own);
            Assert.Contains("Phone: +39 0963 600 000\n", own);
            Assert.Contains("Date\n10/08/2031 - 21:30\nNotices\nNavetta - Navetta gratuita da Pizzo alle 20:00\n", own);
            // An occurrence with no address or contacts of its own falls back to the castle's, and
            // its time shows both start and end.
            var inherited = Run("back", "back", "tap Concerto d'estate 2028", "tap Info", "show");
            Assert.Contains("Piazza Castello, Pizzo (VV)\nContacts\nPhone: +39 0963 532 523\n", inherited);
            Assert.Contains("10/08/2028 - 21:00 - 23:00", inherited);
        }

        [Fact]
        public void SungPathsListSearchAndPlayOneTrackAtATime()
        {
            // The sung path list matches "cantata" but not "tarantella", and a path's stops appear
            // as numbered pins.
            Assert.Contains("  Sung Pizzo\n  [chevron-right]\n-\n", openFromSite("SungPathListPage"));
            Assert.Contains("No sung paths found", Run("type tarantella", "show"));
            var found = Run("type cantata", "show");
            Assert.Contains("Sung Pizzo", found);
            Assert.DoesNotContain("Tropea in song", found);
            var path = Run("tap Sung Pizzo", "show");
            Assert.Contains("pin 1: The tuna fishery at 38.7362;16.1575 [1]\npin 2: The square at 38.7349;16.1601 [2]\npin 3: Piedigrotta at 38.7447;16.1614 [3]\n", path);
            // Tapping a stop plays its English audio; tapping another moves the pause icon there,
            // so one track plays at a time, and tapping the playing stop stops it.
            Assert.Contains("audio: play " + backend.Url + "/media/tappa-31-en.wav", Run("tap La tonnara"));
            Run("tap La piazza");
            var playing = Show();
            Assert.Contains("La tonnara\n  slider: 0 of 100\n  00:00\n  00:00\n  [play_icon.png]", playing);
            Assert.Contains("La piazza\n  slider: 0 of 100\n  00:00\n  00:00\n  [pause_icon.png]", playing);
            Assert.Contains("audio: stop", Run("tap La piazza"));
            Assert.DoesNotContain("pause_icon", Show());
        }

        [Fact]
        public void BookstoreShowsTheWebOrOniOSWithoutConsentTheAlert()
        {
            // On Android the bookstore shows its web page; with PLATFORM=iOS and tracking not
            // allowed, it shows the Italian alert and no web page.
            Assert.Contains("== Bookstore ==\ntoolbar: QrCode\nmenu: Home", openFromSite("LibreriesPage"));
            Assert.Contains("web: https://www.bibliando.it", Show());
            Environment.SetEnvironmentVariable("PLATFORM", "iOS");
            var refused = openFromSite("LibreriesPage");
            Assert.Contains("alert: Tracciamento dati: Devi consentire il tracciamento", refused);
            Assert.DoesNotContain("web:", refused);
        }

        [Fact]
        public void DetailsAndItemListPagesShowTheirLayoutAndRows()
        {
            Assert.Contains("map-marker-alt\nInformazioni\nLeggi tutto\n", openFromSite("DetailsPage"));
            var items = new List<Attraction>
            {
                new Attraction { name = "Chiesa", organizations = new List<Organization> { new Organization { name = "Pizzo" } }, position = new GeoPosition { address = "Via Prangi" }, type = new AttractionType { color = "#8E44AD" } }
            };
            // phone.Open shows a page built here from one attraction that does not come from the
            // backend; the row prints an empty image name, the city, the name and the address.
            phone.Open(() => new ItemListBasePage<Attraction>(items, "poi"));
            Assert.Contains("entry:  (Cerca...)\n(image search.png)\n(image filter_icon.png)\n-\n  (image )\n  Chiesa\n  Pizzo\n  Via Prangi\n", Show());
        }
    }
}
