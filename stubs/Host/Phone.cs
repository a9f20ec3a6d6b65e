// Stand-in for the phone around the app: it starts the App as a platform project does, then takes
// the touch and device commands (show, tap, type, pick, slide, swipe, dates, back, open, answer,
// scan, pin, push) one at a time, each returning what was printed once the app is idle again.
using System.Globalization;
using DalriVik.Interfaces;
using DalriVik.Utils;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;
using ZXing;
using ZXing.Common;
using ZXing.Net.Mobile.Forms;
using ZXing.QrCode;
using Map = Xamarin.Forms.GoogleMaps.Map;
using PanCardView;

namespace DalriVik.Host
{
    public class Phone
    {
        readonly MainLoop loop = new MainLoop();
        readonly Screen screen = new Screen();
        bool answer = true;

        public static string Setting(string name, string fallback) => Environment.GetEnvironmentVariable(name) is string value && value.Length > 0 ? value : fallback;

        // What Forms.Init and the platform project do, then the App is created and started.
        public string Start(string backendUrl, string backendKey, string shareUrl)
        {
            return capture(() =>
            {
                string platform = Setting("PLATFORM", "Android") == "iOS" ? Device.iOS : Device.Android;
                Device.PlatformServices = new PhonePlatform(loop, platform);
                Device.Info = new PhoneDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                if (platform == Device.iOS)
                    DependencyService.RegisterSingleton<IAppTrackingTransparencyPermission>(new TrackingPermission(Setting("TRACKING", "denied") == "granted"));
                // One phone answers at a time, so a restart takes the place of the one before.
                MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(typeof(Phone), Page.ActionSheetSignalName);
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName, (page, args) => alert(args));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Phone), Page.ActionSheetSignalName, (page, args) => actionSheet(args));
                loop.AfterEachStep = screen.Update;

                StaticParameters.BASE_URL = backendUrl;
                StaticParameters.xAuthKey = backendKey;
                StaticParameters.SHARE_URL = shareUrl;
                App.ScreenWidth = 411;
                App.ScreenHeight = 823;

                var app = new App();
                app.SendStart();
            }, show: true);
        }

        public string Run(string line)
        {
            var words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            return capture(() =>
            {
                switch (words[0])
                {
                    case "show": Console.Write(screen.Show()); break;
                    case "tap": tap(argument); break;
                    // Only Text is set, and no search button press is sent, so SearchButtonPressed
                    // and SearchCommand do not run, unlike typing followed by the keyboard's
                    // search key on a phone.
                    case "type": the<SearchBar>().Text = argument; break;
                    case "pick": pick(argument); break;
                    case "slide": slide(double.Parse(argument, CultureInfo.InvariantCulture)); break;
                    case "swipe": swipe(argument == "back" ? -1 : 1); break;
                    case "dates": dates(argument.Split(' ')); break;
                    case "back": back(); break;
                    case "open": open(argument); break;
                    case "answer": answer = argument == "yes"; break;
                    case "scan": scan(argument); break;
                    case "pin": var map = the<Map>(); map.SendPinClicked(map.Pins[int.Parse(argument) - 1]); break;
                    case "push": CrossFirebasePushNotification.Current.OpenNotification(new Dictionary<string, object> { ["body"] = argument }); break;
                    case "": break;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }, show: false);
        }

        string capture(Action action, bool show)
        {
            var previousOut = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            var previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(loop);
            try
            {
                loop.Thread = Thread.CurrentThread;
                try
                {
                    action();
                }
                catch (Exception e) when (e is InvalidOperationException || e is System.FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is MissingMethodException)
                {
                    Console.WriteLine("cannot: " + e.Message);
                }
                screen.Update();
                if (!loop.RunUntilIdle(TimeSpan.FromSeconds(20)))
                    Console.WriteLine("(still busy)");
                screen.Update();
                if (show)
                    Console.Write(screen.Show());
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
                Console.SetOut(previousOut);
            }
            return output.ToString();
        }

        void alert(AlertArguments args)
        {
            // The alert is answered at once and no person is asked: the result is true only when
            // the alert has an Accept button and answer is set, so a Cancel-only alert always gets
            // false, unlike Xamarin.Forms on a phone, which shows a dialog and waits for a tap.
            bool result = args.Accept != null && answer;
            Console.WriteLine("alert: " + args.Title + ": " + args.Message + " [" + (args.Accept != null ? args.Accept + "/" : "") + args.Cancel + "] -> " + (result ? args.Accept : args.Cancel));
            args.SetResult(result);
        }

        void actionSheet(ActionSheetArguments args)
        {
            // The first button stands in for the user's choice when answer is set, otherwise
            // Cancel; for example, buttons Share and Copy with answer yes give Share, and with no
            // buttons the result is Cancel either way, where a phone waits for the user to pick.
            string result = answer ? args.Buttons.FirstOrDefault() ?? args.Cancel : args.Cancel;
            Console.WriteLine("choose: " + args.Title + ": " + string.Join(" | ", args.Buttons) + " -> " + result);
            args.SetResult(result);
        }

        IEnumerable<Element> onPage() => screen.Items().Where(i => !i.InMenu).Select(i => i.Element);

        T the<T>() where T : Element => onPage().OfType<T>().FirstOrDefault()
            ?? throw new InvalidOperationException("no " + typeof(T).Name + " on the screen");

        // A tap lands on the first thing showing the text (the same text, else a text containing it).
        void tap(string text)
        {
            var items = screen.Items();
            var target = items.FirstOrDefault(i => string.Equals(i.Text, text, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(i => i.Text != null && i.Text.Contains(text, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException("nothing shows \"" + text + "\"");
            Touch.Tap(target.Element);
        }

        void pick(string text)
        {
            var picker = the<Picker>();
            int index = picker.Items.IndexOf(text);
            if (index < 0)
                throw new InvalidOperationException("the picker has no " + text);
            picker.SelectedIndex = index;
        }

        void slide(double value)
        {
            var slider = the<Slider>();
            // Only Value is set and DragCompleted is sent; DragStarted never is, unlike a finger
            // drag on a platform slider, which sends both.
            slider.Value = value;
            ((ISliderController)slider).SendDragCompleted();
        }

        // A finger swipes the visible carousel one image on, or back: at either end the gallery
        // follows its Loop property and the cards stop.
        void swipe(int step)
        {
            var carousel = onPage().FirstOrDefault(e => e is CardsView || e is CarouselView)
                ?? throw new InvalidOperationException("no carousel on the screen");
            if (carousel is CarouselView gallery)
            {
                int count = gallery.ItemsSource.Cast<object>().Count();
                int position = gallery.Position + step;
                gallery.Position = gallery.Loop ? (position + count) % count : Math.Clamp(position, 0, count - 1);
            }
            else
            {
                var cards = (CardsView)carousel;
                cards.SelectedIndex = Math.Clamp(cards.SelectedIndex + step, 0, cards.ItemsSource.Count - 1);
            }
        }

        void dates(string[] range)
        {
            var pickers = onPage().OfType<DatePicker>().ToList();
            pickers[0].Date = DateTime.ParseExact(range[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            pickers[1].Date = DateTime.ParseExact(range[1], "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        // The hardware back button: a modal page first, then the pages beneath; with nothing left
        // to close the app goes to the background.
        void back()
        {
            var navigation = Application.Current.MainPage.Navigation;
            if (navigation.ModalStack.Count > 0)
            {
                if (!navigation.ModalStack[navigation.ModalStack.Count - 1].SendBackButtonPressed())
                    navigation.PopModalAsync();
            }
            else if (!Application.Current.MainPage.SendBackButtonPressed())
                Console.WriteLine("app: in the background");
        }

        // As a caller would: a new page of that class pushed onto the visible navigation.
        void open(string name)
        {
            var type = typeof(App).Assembly.GetType("DalriVik.Views." + name) ?? throw new InvalidOperationException("no page " + name);
            push((Page)Activator.CreateInstance(type));
        }

        void push(Page page)
        {
            var navigation = Screen.Chain().OfType<NavigationPage>().LastOrDefault() ?? throw new InvalidOperationException("no navigation on this screen");
            navigation.PushAsync(page);
        }

        // A caller's own page, such as a generic one that open can't build.
        public string Open(Func<Page> create) => capture(() => push(create()), show: false);

        // The camera films a QR code holding the text.
        void scan(string text)
        {
            var code = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 240, 240);
            var pixels = new byte[code.Width * code.Height];
            for (int y = 0; y < code.Height; y++)
                for (int x = 0; x < code.Width; x++)
                    pixels[y * code.Width + x] = code[x, y] ? (byte)0 : (byte)255;
            the<ZXingScannerView>().ProcessFrame(new RGBLuminanceSource(pixels, code.Width, code.Height, RGBLuminanceSource.BitmapFormat.Gray8));
        }
    }

    // What the iOS project hands in: the tracking consent, answered from the TRACKING setting.
    public class TrackingPermission : IAppTrackingTransparencyPermission
    {
        readonly bool grant;
        Xamarin.Essentials.PermissionStatus status = Xamarin.Essentials.PermissionStatus.Unknown;

        public TrackingPermission(bool grant)
        {
            this.grant = grant;
        }

        public Task<Xamarin.Essentials.PermissionStatus> CheckStatusAsync() => Task.FromResult(status);

        public void RequestAsync(Action<Xamarin.Essentials.PermissionStatus> completion)
        {
            // Each request prints and answers again from grant, while iOS shows the prompt only
            // while the status is undetermined and afterwards returns the stored choice.
            status = grant ? Xamarin.Essentials.PermissionStatus.Granted : Xamarin.Essentials.PermissionStatus.Denied;
            Console.WriteLine("tracking: asked -> " + status);
            completion(status);
        }
    }
}
