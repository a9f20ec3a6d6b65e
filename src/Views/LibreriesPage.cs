/*
 * Shows a web page that fills the whole screen, except on iOS when tracking permission is missing.
 * In that case only an alert is shown and the page content is an empty AbsoluteLayout. While the
 * web view loads a page, its navigation events show and hide the inherited boxLoading.
 */
using System.Linq;
using DalriVik.Helper;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalriVik.Views
{
    public class LibreriesPage : BasePage
    {
        public LibreriesPage()
        {
            Title = AppResources.BOOKSTORE;

            AbsoluteLayout mainAbsoluteLayout = new AbsoluteLayout();

            // alert for ios to advice that app can track data
            if(!App.isTrackingPermission && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                DisplayAlert("Tracciamento dati", "Devi consentire il tracciamento dei dati per accedere alle alla web app Bibliando", "ok");
            }
            else
            {
                // The web view is created only in this branch.
                WebView webView = new WebView
                {
                    Source = "https://www.bibliando.it",
                    HeightRequest = 1000,
                    WidthRequest = 1000,
                };

                // Proportional bounds (0, 0, 1, 1) with the All flag stretch the web view over the
                // whole layout, so the fixed 1000 size requests do not decide its size.
                AbsoluteLayout.SetLayoutBounds(webView, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(webView, AbsoluteLayoutFlags.All);

                // Navigating fires before each load, including links followed inside the view, and
                // Navigated fires after it. Together they keep the loading box visible for the
                // whole load.
                webView.Navigating += WebView_Navigating;
                webView.Navigated += WebView_Navigated;

                mainAbsoluteLayout.Children.Add(webView);
            }

            this.mainLayout = mainAbsoluteLayout;
            setPageContent();
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            boxLoading.IsVisible = true;
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            boxLoading.IsVisible = false;
        }
    }
}
