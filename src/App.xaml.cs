/*
 * Sets the UI culture from a saved "language" preference, falling back to the device's two-letter
 * language and saving it, then shows MainPage and attaches Firebase push handlers. Static
 * properties hold state that any page can read or replace: data lists, current selections,
 * distances, a date range and screen size. On iOS, OnStart checks the tracking-transparency status
 * and sets isTrackingPermission only once it is Granted. An opened notification whose body reads
 * "<id>_event" replaces the main page with that event's RootPage.
 */
using DalriVik.Interfaces;
using DalriVik.Models;
using DalriVik.Views;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Plugin.FirebasePushNotification;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Multilingual;
using System.Globalization;

namespace DalriVik
{
    public partial class App : Application
    {
        /// <summary>
        /// Static, so one copy is shared by the whole app; each stays null until something assigns
        /// it.
        /// </summary>
        public static List<AttractionType> attractionTypes { get; set; }
        public static List<Attraction> pois { get; set; }
        public static List<Event> events { get; set; }
        public static List<Organization> organizations { get; set; }
        public static Organization selectedOrganization { get; set; }
        public static AttractionType selectedAttractionType { get; set; }
        public static Organization eventSelectedOrganization { get; set; }

        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }

        public static string brownText = "#66451F";

        /// <summary>
        /// Only trackingPermission sets this, and nothing here sets it back to false.
        /// </summary>
        public static bool isTrackingPermission = false;

        public static double distance { get; set; } = 0;
        public static double eventDistance { get; set; } = 0;

        /// <summary>
        /// Both start at the time the type is initialized.
        /// </summary>
        public static DateTime AppDateStart { get; set; } = DateTime.Now;
        public static DateTime AppDateEnd { get; set; } = DateTime.Now;

        public App()
        {
            InitializeComponent();

            // Passing null as the default makes a missing key come back as null, which selects the
            // device-language fallback.
            var lang = Xamarin.Essentials.Preferences.Get("language", null);

            if (lang == null)
            {
                lang = CrossMultilingual.Current.DeviceCultureInfo.TwoLetterISOLanguageName;
                // Saving it means later launches skip the fallback and reuse this value.
                Xamarin.Essentials.Preferences.Set("language", lang);
            }

            // Set before MainPage is built, so strings read during its construction use this
            // culture.
            AppResources.Culture = new CultureInfo(lang);
            MainPage = new MainPage();

            startPushNotification();
        }

        public static void ChangeLanguage(string langCode)
        {
            // Pages already on screen are not rebuilt here; only text read after this call uses
            // the new culture.
            Xamarin.Essentials.Preferences.Set("language", langCode);

            AppResources.Culture = new CultureInfo(langCode);
        }

        /// <summary>
        /// async void, so the awaits below cannot be observed by the caller; nothing runs on other
        /// platforms.
        /// </summary>
        protected async override void OnStart()
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                var service = DependencyService.Get<IAppTrackingTransparencyPermission>();
                var status = await service.CheckStatusAsync();

                if (status != PermissionStatus.Granted)
                {
                    // The result arrives through the callback rather than a return value, so the
                    // flag is set whenever the prompt is answered.
                    service.RequestAsync((s) =>
                    {
                        trackingPermission(s);
                    });
                }
                else
                {
                    trackingPermission(status);
                }
            }
        }

        void trackingPermission(PermissionStatus status)
        {
            // Denied or other statuses leave the flag unchanged.
            if (status == PermissionStatus.Granted)
            {
                isTrackingPermission = true;
            }
        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {
            
        }

        void startPushNotification()
        {
            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
            {
            };

            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                try
                {
                    // Checking the key first avoids a lookup exception; any other exception is
                    // swallowed by the catch.
                    if (p.Data.ContainsKey("body"))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var notice = $"{p.Data["body"]}";
                        });
                    }
                }
                catch (Exception e) { }
            };

            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                foreach (var data in p.Data)
                {
                }

                // A non-empty Identifier takes this branch, and the body parsing below is skipped.
                if (!string.IsNullOrEmpty(p.Identifier))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                    });
                }
                else
                {
                    if (p.Data.ContainsKey("body"))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var notice = $"{p.Data["body"]}";
                            // Example: "42_event" splits into ["42", "event"]; "42_event_x" gives
                            // three parts and is ignored.
                            string[] split = notice.Split(new string[] { "_" }, StringSplitOptions.None);

                            if (split.Length == 2)
                            {
                                // split[0] must parse as an int, since int.Parse throws otherwise.
                                if (split[1] == "event")
                                {
                                    // Opens the event the way the home buttons open a site.
                                    Application.Current.MainPage = new RootPage(new ItemInformationBasePage("event", int.Parse(split[0]), "poi"));
                                }
                            }
                        });
                    }
                    else if (p.Data.ContainsKey("aps.alert.title"))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            
                        });
                    }
                }
            };

            CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) =>
            {
                // Entries are only visited when an action Identifier is present.
                if (!string.IsNullOrEmpty(p.Identifier))
                {
                    foreach (var data in p.Data)
                    {
                    }
                }
            };
        }
    }
}
