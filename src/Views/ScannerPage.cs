/*
 * Shows a full-screen camera scanner and turns a scanned QR code into navigation to a
 * point-of-interest or structure detail page. The scan handler stops analysis, parses the text and
 * pushes the matching page. On any parse or type error it shows an alert and resumes analysis.
 * OnAppearing and OnDisappearing start and stop the camera as the page is shown and hidden.
 */
using DalriVik.Models;
using DalriVik.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace DalriVik.Views
{
    public class ScannerPage : BasePage
    {
        private ZXingScannerView zxing;
        private ZXingDefaultOverlay overlay;
        private Button exitButton;
        private AbsoluteLayout mainAbsoluteLayout;

        private int entity_id; //it represents poi or structure's id

        public ScannerPage()
        {
            toolbarEnabled = false;
            Title = "QR-CODE";
            mainAbsoluteLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(2, 2, 2, 10), BackgroundColor= Color.Black };

            zxing = new ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "zxingScannerView",
                IsAnalyzing = true,
                IsScanning = true,
            };
            // Analysis stays off here even though the initializer enables it, and OnAppearing
            // switches it on once the page is shown.
            zxing.IsAnalyzing = false;
            // Each result is handled on the UI thread, where pushing pages and showing alerts must
            // happen.
            zxing.OnScanResult += (result) =>
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Analysis is switched off first so that further frames raise no more results
                    // while this one is handled. It comes back on only in the catch block or
                    // through OnAppearing.
                    zxing.IsAnalyzing = false;
                    await Task.Delay(100);
                    try
                    {

                        // The text is expected as key=value&key=value, so "type=structure&id=42"
                        // gives infoType "structure" and entity_id 42. The key names are never
                        // compared, and any parts after the second are ignored.
                        string[] qr_code = result.Text.Split('&');
                        if (qr_code.Length < 2)
                            throw new Exception("Invalid qr-code"); 
                        string[] type = qr_code[0].Split('=');
                        if(type.Length < 2)
                            throw new Exception("Invalid qr-code");
                        string[] entity = qr_code[1].Split('=');
                        if (entity.Length < 2)
                            throw new Exception("Invalid qr-code");

                        string infoType = type[1];
                        // A non-numeric id makes int.Parse throw, and the catch block reports it
                        // like any other invalid code.
                        entity_id = int.Parse(entity[1]);

                        switch (infoType)
                        {
                            case "poi":
                                await Navigation.PushAsync(new ItemInformationBasePage("poi", entity_id, "poi"));
                                break;
                            case "structure":
                                await Navigation.PushAsync(new StructureInformationBasePage(entity_id, null));
                                break;
                            default:
                                throw new Exception("Invalid qr-code");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception message is shown as it is, so the explicit checks above
                        // appear to the user as "Invalid qr-code".
                        await DisplayAlert("Error", ex.Message, "ok");
                        zxing.IsAnalyzing = true;
                    }
                });

            // The flash button is offered only when the device reports a torch, and each click
            // toggles the torch.
            overlay = new ZXingDefaultOverlay
            {
                AutomationId = "zxingDefaultOverlay",
                BottomText = AppResources.SCAN,
                ShowFlashButton = zxing.HasTorch,
            };

            overlay.FlashButtonClicked += (sender, e) =>
            {
                zxing.IsTorchOn = !zxing.IsTorchOn;
            };

            exitButton = new Button
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Text = AppResources.EXIT,
                TextColor = Color.White,
            };

            // The scanner and the overlay share the grid's single cell, with the overlay drawn
            // over the camera view.
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        zxing,
                        overlay
                    }
            };

            // Proportional bounds of 0,0,1,1 with AbsoluteLayoutFlags.All make the grid fill the
            // whole absolute layout.
            mainAbsoluteLayout.Children.Add(grid, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            mainLayout = mainAbsoluteLayout;
            setPageContent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Turns the camera and analysis back on each time the page reappears, including after
            // returning from a detail page opened by a scan.
            zxing.IsScanning = true;
            zxing.IsAnalyzing = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // The camera stops while the page is hidden, and OnAppearing starts it again.
            zxing.IsScanning = false;

        }
    }
}
