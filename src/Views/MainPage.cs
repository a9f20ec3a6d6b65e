/*
 * Builds the start screen as a full-screen grid. The second row holds a centred logo, and the
 * third and fourth rows each hold an image button with a caption laid over it. Each button
 * replaces the application's MainPage with a RootPage wrapping an ItemInformationBasePage for a
 * different id. The toolbar is switched off before setPageContent builds the page.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace DalriVik.Views
{
    public class MainPage : BasePage
    {
        public MainPage()
        {
            AbsoluteLayout mainAbsoluteLayout = new AbsoluteLayout();
            // Colours are looked up by key in the application resources. A missing key makes the
            // ResourceDictionary indexer throw KeyNotFoundException.
            mainAbsoluteLayout.BackgroundColor = (Color)Application.Current.Resources["DarkText"];

            // The 35-unit padding keeps the logo away from the frame edges. AspectFit scales the
            // whole image to fit inside without cropping it.
            var logoFrame = new Frame()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                CornerRadius = 0,
                Padding = new Thickness(35),
                IsClippedToBounds = true,
                BackgroundColor = (Color)Application.Current.Resources["DarkText"],
                Content = new Image
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 0, 0, 0),
                    Source = "logo.png"
                },
            };
            
            Grid mainGrid = new Grid()
            {
                BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"]
            };

            Grid logoGrid = new Grid()
            {
                BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"],
            };

            // The five star weights 0.05, 0.5, 0.2, 0.2 and 0.05 add up to 1. That gives 5% top
            // margin, 50% logo, 20% for each button row and 5% bottom margin.
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.05, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.5, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.2, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.2, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.05, GridUnitType.Star) });

            // Weights of 0.15, 0.70 and 0.15 centre the logo in the middle 70% of the width and
            // leave the outer columns empty as side padding.
            logoGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.15, GridUnitType.Star) });
            logoGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.70, GridUnitType.Star) });
            logoGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.15, GridUnitType.Star) });

            // Bounds (0, 0, 1, 1) with the All flag stretch the main grid over the whole absolute
            // layout.
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);

            var logoStack = new StackLayout()
            {
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    logoFrame
                }
            };

            // The logo grid has no row definitions, so it has a single row, and only its middle
            // column 1 gets content.
            logoGrid.Children.Add(logoStack, 1, 0);

            mainGrid.Children.Add(logoGrid, 0, 1);

            mainGrid.BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"];

            var grid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(.5, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(.5, GridUnitType.Star)}
                }
            };

            var churchButton = new ImageButton()
            {
                Source = "piedigrotta_icon.png",
                BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"]
            };
            churchButton.Clicked += churchButtonClicked;

            var muratButton = new ImageButton()
            {
                Source = "murat_icon.png",
                BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"]
            };
            muratButton.Clicked += muratButtonClicked;

            // The font size scales with screen height: at a height of 800, 0.025 gives 20. The
            // bottom margin scales with width: at a width of 400 it is 10. End alignment places
            // the caption at the bottom of the button's cell. InputTransparent lets taps on the
            // caption reach the button underneath.
            var labelChurchButton = new Label()
            {
                Text = AppResources.VISIT_PIEDIGROTTA,
                InputTransparent = true,
                TextColor = (Color)Application.Current.Resources["White"],
                FontSize = App.ScreenHeight * 0.025,
                FontFamily = "AlfaSlabOne-Regular",
                VerticalTextAlignment = TextAlignment.End,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, App.ScreenWidth * 0.025)
            };

            var labelMuratButton = new Label()
            {
                Text = AppResources.VISIT_MURAT,
                InputTransparent = true,
                TextColor = (Color)Application.Current.Resources["White"],
                FontSize = App.ScreenHeight * 0.025,
                FontFamily = "AlfaSlabOne-Regular",
                VerticalTextAlignment = TextAlignment.End,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, App.ScreenWidth * 0.025)
            };

            // Each caption is added after its button in the same cell, so it is drawn on top of
            // the button.
            mainGrid.Children.Add(churchButton, 0, 2);
            mainGrid.Children.Add(labelChurchButton, 0, 2);
            mainGrid.Children.Add(muratButton, 0, 3);
            mainGrid.Children.Add(labelMuratButton, 0, 3);

            mainAbsoluteLayout.Children.Add(mainGrid);

            this.mainLayout = mainAbsoluteLayout;
            this.toolbarEnabled = false;
            setPageContent();
        }

        /// <summary>
        /// The new RootPage becomes the application's MainPage instead of being pushed onto a
        /// navigation stack, so this page is no longer shown once the new page is set.
        /// </summary>
        private void churchButtonClicked(object sender, EventArgs e)
        {
            // The two handlers differ only in the id passed to ItemInformationBasePage: 1 here and
            // 2 for the other button.
            Application.Current.MainPage = new RootPage(new ItemInformationBasePage("poi", 1, "poi"));
        }

        private void muratButtonClicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new RootPage(new ItemInformationBasePage("poi", 2, "poi"));
        }
        /// <summary>
        /// The override only calls the base implementation.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
