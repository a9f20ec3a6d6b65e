using Xunit;

namespace DalriVik.Tests
{
    // What a visitor reaches from the home screen, run as a visitor would.
    public class SiteTests : PhoneTest
    {
        public SiteTests(Backend backend) : base(backend)
        {
        }

        [Fact]
        public void HomeOpensEachSitePage()
        {
            Start();
            var church = Run("tap Visit the Piedigrotta Church", "show");
            // Each page shows the QrCode toolbar item and a menu with home, both sites, the
            // scanner, credits and the two languages.
            Assert.Contains("== Piedigrotta Church ==\ntoolbar: QrCode\nmenu: Home | Visit the Piedigrotta Church | Visit the Murat Castle | QR code | Credits | Italiano | English\n", church);
            // The site page shows the share, info and navigate actions, then the image and the
            // guide's play button.
            Assert.Contains("share-alt\nShare\ninfo-circle\nInfo\nlocation-arrow\nNavigate\n(image " + backend.Url + "/images/piedigrotta-1.jpg)\n[play]\n", church);
            Assert.Contains("A church carved into the tufa rock", church);
            Assert.EndsWith("[button.png]\nVisit the steps\n", church);

            // The second Start gives a fresh app, so the castle is reached from the home screen
            // again.
            Start();
            Assert.Contains("== Murat Castle ==", Run("tap Visit the Murat Castle", "show"));
        }

        [Fact]
        public void MenuOpensSitesScannerCreditsHomeAndLanguages()
        {
            Start();
            Run("tap Visit the Piedigrotta Church");
            Assert.Contains("== Murat Castle ==", Run("tap Visit the Murat Castle", "show"));
            Assert.Contains("camera: scanning", Run("tap QR code", "show"));
            Assert.Contains("== Credits ==", Run("tap Credits", "show"));
            Assert.Contains("Visit the Murat Castle", Run("tap Home", "show"));
            // Choosing Italiano shows the page's texts in Italian.
            Run("tap Visit the Murat Castle", "tap Italiano");
            Assert.Contains("Visita il Castello Murat", Show());
        }

        [Fact]
        public void ShareSendsTheSiteNameAndLink()
        {
            Start();
            // The share title is the Italian site name, the text is built from the English name,
            // and the link is the app address passed to Start.
            Assert.Contains("share: \"Chiesa di Piedigrotta\" \"Discover Piedigrotta Church - Download the app and get all the information.\" " + backend.Url + "/app\n",
                Run("tap Visit the Piedigrotta Church", "tap Share"));
        }

        [Fact]
        public void InfoShowsPinAddressContactHoursAndNotices()
        {
            Start();
            var info = Run("tap Visit the Piedigrotta Church", "tap Info", "show");
            // A single pin centres the map on itself; tapping it asks the map to navigate there
            // under the English name.
            Assert.Contains("map: 1 pins around 38.7447;16.1614 spanning 0.0289;0.0371\npin 1: Chiesa di Piedigrotta at 38.7447;16.1614", info);
            Assert.Contains("Address\nVia Riviera Prangi, 89812 Pizzo (VV)\nContacts\nPhone: +39 0963 531 111\n", info);
            Assert.Contains("Opening hours\nEstate - 9:00 - 13:00, 15:00 - 20:00\nInverno - 9:00 - 13:00, 15:00 - 17:30\nNotices\nLavori - ", info);
            Assert.Contains("map: navigate to 38.7447;16.1614 \"Piedigrotta Church\"", Run("pin 1"));
        }

        [Fact]
        public void NavigationAsksFirst()
        {
            Start();
            // "answer no" sets the reply to the next question, so Navigate opens no map; after
            // "answer yes" it does, and the latitude prints as 38.735 with no trailing zero.
            Run("tap Visit the Murat Castle", "answer no");
            Assert.DoesNotContain("map:", Run("tap Navigate"));
            Run("answer yes");
            Assert.EndsWith("-> Yes\nmap: navigate to 38.735;16.1596 \"Murat Castle\"\n", Run("tap Navigate"));
        }

        [Fact]
        public void AudioGuidePlaysPausesSeeksAndStopsOnLeaving()
        {
            Start();
            Run("tap Visit the Piedigrotta Church");
            Assert.Equal("audio: play " + backend.Url + "/media/piedigrotta-en.wav\n", Run("tap play"));
            // Times print as minutes.seconds: the 90 s guide shows 1.30, and after a seek to 65 s
            // the position shows 1.05 with the slider at 65 of 90.
            Assert.Contains("[pause]\n0.00\n1.30\nslider: 0 of 90\n", Show());
            Assert.Equal("audio: seek to 65 s\n", Run("slide 65"));
            Assert.Contains("[pause]\n1.05\n1.30\nslider: 65 of 90\n", Show());
            Assert.Contains("[play]\n1.05", Run("tap pause", "show"));
            // Leaving the page for the steps stops the audio.
            Assert.Contains("audio: stop", Run("tap Visit the steps"));
            // Played again after the stop, the guide runs to its end and stops once.
            Run("back", "tap play", "slide 89");
            // From 89 s of 90 the guide ends within about a second; the wait leaves time for it,
            // and the empty command returns what was printed in the meantime: the finish and then
            // a single stop.
            Thread.Sleep(2500);
            Assert.Equal("audio: finished " + backend.Url + "/media/piedigrotta-en.wav\naudio: stop\n", Run(""));
        }

        [Fact]
        public void StepsListOpensAStepWithItsSubSteps()
        {
            Start();
            var list = Run("tap Visit the Piedigrotta Church", "tap Visit the steps", "show");
            // Step rows show image, number, name and chevron; sub-steps are numbered under their
            // parent, as in 1.1.
            Assert.Contains("Select a step of the visit\n-\n  (image " + backend.Url + "/images/tappa-10-1.jpg)\n  Step 1\n  The cave entrance\n  [chevron-right]\n-", list);
            var step = Run("tap The cave entrance", "show");
            Assert.Contains("== The cave entrance ==", step);
            Assert.Contains("STEPS\n-\n  (image " + backend.Url + "/images/tappa-11-1.jpg)\n  Step 1.1\n  Chapel of Saint Francis", step);
            // A step with sub-steps lists them under STEPS and shows no Previous link.
            Assert.DoesNotContain("Previous", step);
        }

        [Fact]
        public void StepPagesStepThroughSiblingsAndPastTheEndsToTheList()
        {
            Start();
            Run("tap Visit the Piedigrotta Church", "tap Visit the steps", "tap The cave entrance");
            var chapel = Run("tap Chapel of Saint Francis", "show");
            // A sub-step without children shows Previous and Next in place of STEPS.
            Assert.Contains("Chapel of Saint Francis\nThe chapel devoted to Saint Francis of Paola.\nchevron-left\nPrevious\nNext\nchevron-right\n", chapel);
            Assert.DoesNotContain("STEPS", chapel);
            // Previous from the first sub-step goes back to the steps list, and Next past the last
            // one does the same.
            Assert.Contains("Select a step of the visit", Run("tap Previous", "show"));
            Assert.Contains("== Statue of Saint George ==", Run("back", "tap Next", "show"));
            var altar = Run("tap Next", "show");
            Assert.Contains("== High altar ==", altar);
            // Dropping the first line checks that High altar appears only in the page title.
            Assert.DoesNotContain("High altar\n", altar.Substring(altar.IndexOf('\n')));
            Assert.Contains("Select a step of the visit", Run("tap Next", "show"));
        }

        [Fact]
        public void GalleryOpensOnTheShownImageAndExits()
        {
            Start();
            Run("tap Visit the Murat Castle");
            // A swipe moves the site's image to the second one.
            Assert.Contains("(image " + backend.Url + "/images/murat-2.jpg)\n[play]", Run("swipe", "show"));
            // Tapping the shown image opens the gallery on that image, with an empty title and an
            // exit button; a swipe moves to the next image and exit returns to the page.
            Assert.EndsWith("==  ==\ntoolbar: QrCode\n(image " + backend.Url + "/images/murat-2.jpg)\n[exit.png]\n", Run("tap murat-2.jpg", "show"));
            Assert.Contains("/images/murat-3.jpg)\n[exit.png]", Run("swipe", "show"));
            Assert.Contains("== Murat Castle ==", Run("tap exit.png", "show"));
            Start();
            // The same holds from a step page.
            Run("tap Visit the Piedigrotta Church", "tap Visit the steps", "tap The cave entrance", "swipe");
            Assert.Contains("/images/tappa-10-2.jpg)\n[exit.png]", Run("tap tappa-10-2.jpg", "show"));
            Assert.Contains("== The cave entrance ==", Run("tap exit.png", "show"));
        }

        [Fact]
        public void ScannerOpensSitesAndStepsAndReportsBadCodes()
        {
            Start();
            Run("tap Visit the Piedigrotta Church", "tap QR code");
            // Text that cannot be read as a code gives the invalid-code alert, a non-numeric id
            // gives the number parse message, and an unknown t gives the invalid-code alert again.
            Assert.Equal("alert: Error: Invalid qr-code [ok] -> ok\n", Run("scan x"));
            Assert.Contains("alert: Error: The input string 'abc' was not in a correct format.", Run("scan t=poi&id=abc"));
            Assert.Equal("alert: Error: Invalid qr-code [ok] -> ok\n", Run("scan t=foo&id=1"));
            Assert.Contains("== Murat Castle ==", Run("scan t=poi&id=2", "show"));
            // The QrCode toolbar item reopens the scanner, and t=structure opens a step page.
            Assert.Contains("== Statue of Saint George ==", Run("tap QrCode", "scan t=structure&id=12", "show"));
        }

        [Fact]
        public void CreditsPageShowsItsAuthor()
        {
            Start();
            Assert.Contains("== Credits ==\ntoolbar: QrCode\n", Run("tap Visit the Murat Castle", "tap Credits", "show"));
            Assert.Contains("(image credits.png)\nApp created by :\nnordaVo s.r.l.\nVersion 1.0\n", Show());
        }

        [Fact]
        public void PushOfAnEventOpensItsPageAndOtherShapesAreIgnored()
        {
            Start();
            // Text not shaped like number_event opens nothing, so the screen keeps its empty
            // title.
            Assert.Contains("==  ==", Run("push hello", "show"));
            var page = Run("push 2_event", "show");
            Assert.Contains("== Concert at the Castle ==", page);
            Assert.Contains("Chamber music in the castle courtyard.", page);
        }

        [Fact]
        public void UnknownSiteAndRefusedKeyEndInTheAppsAlert()
        {
            Start();
            // An id the backend does not know, and any site at all under a refused key, end in the
            // same Italian alert.
            Assert.Contains("alert: Errore: Attrazione non valida [ok] -> ok", Run("tap Visit the Murat Castle", "tap QR code", "scan t=poi&id=999"));
            Start(key: "wrong");
            Assert.Contains("alert: Errore: Attrazione non valida [ok] -> ok", Run("tap Visit the Murat Castle"));
        }

        [Fact]
        public void EventShareSendsTheEventTitle()
        {
            Start();
            // An event share uses the English event title, while a site share uses the Italian
            // site name.
            Assert.Contains("share: \"Concert at the Castle\" \"Discover Concert at the Castle - ", Run("push 2_event", "tap Share"));
            Start();
            Assert.Contains("share: \"Castello Murat\" ", Run("tap Visit the Murat Castle", "tap Share"));
        }
    }
}
