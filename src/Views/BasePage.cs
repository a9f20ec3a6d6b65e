/*
 * A base page for other pages: a subclass assigns mainLayout and then calls setPageContent. That
 * call places the layout full-screen inside a new AbsoluteLayout and keeps the loading box the
 * layout creates. When toolbarEnabled is set, it also adds a toolbar item that pushes a
 * ScannerPage.
 */
using System;
using DalriVik.Helper;
using Xamarin.Forms;

namespace DalriVik.Views 
{
    public class BasePage : ContentPage
    {
        AbsoluteLayout absoluteLayout;
        public StackLayout boxLoading;

        /// <summary>
        /// This is true by default, so a subclass must clear it before calling setPageContent to
        /// leave out the scanner item.
        /// </summary>
        protected bool toolbarEnabled;
        protected Layout<View> mainLayout;

        public BasePage()
        {
            toolbarEnabled = true;
        }

        /// <summary>
        /// mainLayout must already be assigned, because it becomes the AbsoluteLayout's first
        /// child.
        /// </summary>
        protected void setPageContent()
        {
            if (toolbarEnabled)
            {
                var i = new ToolbarItem
                {
                    Name = "QrCode",
                    Icon = "qr_code_t.png",
                    Priority = 1,
                    Order = ToolbarItemOrder.Primary
                };
                i.Clicked += OpenScanner;
                ToolbarItems.Add(i);
            }

            absoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)Application.Current.Resources["BackgroundPage"]
            };
            absoluteLayout.Children.Add(mainLayout);
            absoluteLayout.BackgroundColor = Color.White;

            mainLayout.setToPointOfTheScreen(0,0,1,1);

            boxLoading = absoluteLayout.createActivityIndicatorContainer();
            Content = absoluteLayout;
        }

        private async void OpenScanner(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ScannerPage());
        }
    }
}
