/*
 * Displays a full-screen image carousel for either a point-of-interest or a structure view model
 * and opens it at that view model's CurrentIndex. An exit button closes the page by popping it
 * from the modal stack. Each constructor stores one view model as the binding context and calls
 * defineUI. defineUI builds the layout, adds the carousel and then the exit button, and finally
 * hands the result to setPageContent.
 */
using DalriVik.ViewModels;
using System;
using Xamarin.Forms;

namespace DalriVik.Views
{
    public class SliderPage : BasePage
    {
        AbsoluteLayout mainAbsoluteLayout;
        Grid mainGrid;
        StackLayout mainStackLayout;

        CarouselView slider;
        PoiEventDetailsViewModel poiViewModel;
        StructureDetailsViewModel structureViewModel;
       

        public SliderPage(PoiEventDetailsViewModel viewM, int index)
        {
            poiViewModel = viewM;
            BindingContext = poiViewModel;
            defineUI(index);
        }

        public SliderPage(StructureDetailsViewModel viewM, int index)
        {
            structureViewModel = viewM;
            BindingContext = structureViewModel;
            defineUI(index);
        }

        private void defineUI(int index)
        {
            mainAbsoluteLayout = new AbsoluteLayout();
            mainStackLayout = new StackLayout();
           
            mainGrid = new Grid();
            // The stack layout holding the carousel and the exit button's stack both sit in cell
            // 0,0. The button is added later, so it is drawn above the images.
            mainGrid.Children.Add(mainStackLayout, 0, 0);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            mainAbsoluteLayout.Children.Add(mainGrid);
            mainLayout = mainAbsoluteLayout;
            defineSlider(index);
            defineExitButton();
            setPageContent();
        }

        private void defineSlider(int index)
        {
            slider = new CarouselView
            {
                BackgroundColor = Color.Black,

            };
            // Only one view model is set, depending on which constructor ran. If neither is set,
            // the carousel gets no items.
            if (poiViewModel != null)
            {
                slider.ItemsSource = poiViewModel.Images;
                slider.Position = poiViewModel.CurrentIndex;
            }
            else if (structureViewModel != null)
            {
                slider.ItemsSource = structureViewModel.Images;
                slider.Position = structureViewModel.CurrentIndex;
            }    
            slider.ItemTemplate = Utils.ImageDataTemplate.getImageDataTemplate();
            // Requests the full screen height and width for the carousel.
            slider.HeightRequest = App.ScreenHeight;
            slider.WidthRequest = App.ScreenWidth;
            mainStackLayout.Children.Add(slider);
        }

        private void defineExitButton()
        {
            var exitImageButton = new ImageButton
            {
                Source = "exit.png",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };

            var close = new StackLayout
            {
                Padding = new Thickness(30),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Children={exitImageButton}
            };
            mainGrid.Children.Add(close, 0, 0);

            exitImageButton.Clicked += BtnClose_Clicked;

        }

        private async void BtnClose_Clicked(object sender, EventArgs e)
        {
            // Closing pops the modal stack, so this page is expected to be opened with
            // PushModalAsync.
            await Navigation.PopModalAsync();
        }
    }
}
