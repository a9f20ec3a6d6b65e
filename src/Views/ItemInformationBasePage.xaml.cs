/*
 * Builds a detail page for one item in one of two layouts, chosen by the mode argument. The
 * "structures" mode shows a bound list of structures that fills the page. Any other mode shows the
 * attraction layout: an image carousel with share, info and navigation buttons; an audio player; a
 * scrolling title and HTML description; and a button that opens the structures list. The
 * constructor builds the chosen view tree first, stores it in the inherited mainLayout, and only
 * then creates the PoiEventDetailsViewModel and makes it the BindingContext, so every binding
 * resolves against that view model. Taps either call into the view model or push further pages
 * that reuse this same class with a different mode.
 */
using Xamarin.Forms;
using DalriVik.ViewModels;
using DalriVik.Models;
using DalriVik.Helper;
using System.Collections.Generic;
using PanCardView.Controls;
using System;
using PanCardView;
using DalriVik.Utils;
using Xamarin.Essentials;

namespace DalriVik.Views
{
    public class ItemInformationBasePage : BasePage
    {
        /// <summary>
        /// In this class it is read only once, as a temporary page BindingContext during
        /// defineAttractionUI; the constructor replaces that context with viewModel.
        /// </summary>
        protected ImageGalleryViewModel coverGallery;
        ScrollView mainScrollView;
        AbsoluteLayout absoluteLayoutHeader;
        protected Label date;
        ListView structureList;
        protected List<Event> events;
        /// <summary>
        /// Created at the end of the constructor, so it is still null while the define*UI methods
        /// run; the tap handlers read it only when a tap happens.
        /// </summary>
        PoiEventDetailsViewModel viewModel;
        /// <summary>
        /// Non-null only in attraction mode, because only defineAttractionUI creates it; the
        /// constructor and OnDisappearing check it to tell the two layouts apart.
        /// </summary>
        AudioPlayer audioPlayer;
        HVScrollGridView thumbnails;
        StackLayout galleryLayout;
        CardsView cardsView;
        /// <summary>
        /// Kept so openStructures and openAttraction can push a new page for the same item.
        /// </summary>
        int id;

        Grid mainContentHeader;
        Grid mainContent;
        StackLayout mainScrollLayout;
        StackLayout contentStack;
        ImageButton bottomButton;
        Grid bottomGrid;
        /// <summary>
        /// type and id go to the view model unchanged. The mode argument only picks the layout:
        /// "structures" gives the list, and anything else gives the attraction layout, including
        /// the default "poi" or an empty string. A null mode throws at the Equals call below.
        /// </summary>
        public ItemInformationBasePage(string type, int id, string mode="poi")
        {
            this.id = id;
            mainScrollLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand }; mainScrollLayout.MinimumHeightRequest = App.ScreenHeight;
            mainScrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
            absoluteLayoutHeader = new AbsoluteLayout();
            // Resolves once BindingContext becomes the view model, so the page title follows the
            // view model's Title.
            this.SetBinding(Xamarin.Forms.Page.TitleProperty, "Title");
            contentStack = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, 
                VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = (Color)Application.Current.Resources["BackgroundPage"] };
            // Wraps the scroll view. It is added to contentStack only after the branch below, so
            // in attraction mode the audio view, added during defineAttractionUI, sits above the
            // scrolling text.
            StackLayout layoutScroll = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            layoutScroll.Children.Add(mainScrollView);

            Grid grid = new Grid { RowSpacing = 0 };
            if (mode.Equals("structures"))
            {
                // A single star row holding contentStack at full screen height lets the list take
                // the whole page.
                contentStack.HeightRequest = App.ScreenHeight;
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.Children.Add(contentStack, 0, 0);
                defineStructureUI();
            }
            else
            {
                // Must run before the rows are filled, because it creates mainContentHeader and
                // bottomGrid; without it both would be null when they are added to the grid.
                defineAttractionUI();
                // The star weights split the grid 40/50/10 between header, content and bottom
                // button. For example, 800 units of height become 320, 400 and 80.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.40, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.50, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.10, GridUnitType.Star) });
                grid.Children.Add(mainContentHeader, 0, 0);
                grid.Children.Add(contentStack, 0, 1);
                grid.Children.Add(bottomGrid, 0, 2);
            }

            contentStack.Children.Add(layoutScroll);
            StackLayout pageLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            pageLayout.Children.Add(grid);

            // The finished tree is stored in the inherited mainLayout field before setPageContent
            // runs.
            mainLayout = pageLayout;
            setPageContent();

            // The view model receives this page as well as the type and id. In structure mode
            // there is no audio player, so SetViewModel is skipped.
            viewModel = new PoiEventDetailsViewModel(type, id, this);
            if (audioPlayer != null)
            {
                audioPlayer.SetViewModel(viewModel);
            }
            // Replaces the coverGallery context set in defineAttractionUI. Title, Structures,
            // Images, CurrentIndex and Description all bind against this view model.
            BindingContext = viewModel;

        }

        /// <summary>
        /// Builds a single-row white grid holding the structures list and makes it the scroll
        /// view's content.
        /// </summary>
        void defineStructureUI()
        {
            mainContent = new Grid { RowSpacing = 0 };
            mainContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            mainContent.BackgroundColor = Color.White;

            structureList = new ListView {
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(25, 15),
                RowHeight = (int)(App.ScreenHeight * 0.12) + 15
            };
            structureList.Header = new StackLayout {
                Padding =new Thickness(0,0,0,10), Children = {new Label { Text = AppResources.SELECT_STEP , FontSize = 18 } }
            };
            // Rows come from the view model's Structures collection and use the "structure"
            // template, which also receives this page.
            structureList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Structures");
            structureList.ItemTemplate = new ItemListDataTemplate("structure", this).template;
            

            StackLayout backgroundListLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, 
                VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = (Color)Application.Current.Resources["BackgroundPage"] };
            backgroundListLayout.Children.Add(structureList);
            mainContent.Children.Add(backgroundListLayout, 0, 0);
            mainScrollView.Content = mainContent;
        }

        /// <summary>
        /// Creates the carousel header, the three-button strip, the audio player, the title and
        /// description, and the bottom button. It stores in fields the pieces the constructor
        /// places into the page grid.
        /// </summary>
        void defineAttractionUI()
        {
            // Each card is an image filling its cell, taken from the item's "path" property.
            // Tapping the image opens the full-screen gallery.
            cardsView = new CardsView
            {
                BackgroundColor = Color.Black,
                ItemTemplate = new DataTemplate(() =>
                {
                    var image = new Xamarin.Forms.Image
                    {
                        Aspect = Aspect.AspectFill
                    };
                    image.SetBinding(Xamarin.Forms.Image.SourceProperty, "path");
                    var openBigGallery = new TapGestureRecognizer();
                    openBigGallery.Tapped += (s, e) =>
                    {
                        openGallery();
                    };
                    image.GestureRecognizers.Add(openBigGallery);
                    return image;
                })
            };
            cardsView.SetBinding(CardsView.ItemsSourceProperty, "Images");
            // openGallery later passes viewModel.CurrentIndex to SliderPage, so the gallery opens
            // on the image tied to this index.
            cardsView.SetBinding(CardsView.SelectedIndexProperty, "CurrentIndex");
            BindingContext = coverGallery;
            // Draws the position indicators over the carousel.
            cardsView.Children.Add(new IndicatorsControl());
            mainContentHeader = new Grid { RowSpacing = 0 };
            // Row 0 (70 percent) holds the carousel and row 1 (30 percent) holds the button strip.
            mainContentHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.7, GridUnitType.Star) });
            mainContentHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.3, GridUnitType.Star) });
            mainContentHeader.BackgroundColor = (Color)Application.Current.Resources["BackgroundPage"];


            Grid mainGridCardShare = new Grid() { ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
            },
                ColumnSpacing =0
            };
            // Three equal columns over a 2-unit bottom row that has no child. The 2-unit column
            // spacing and that empty row let the DarkGray background show between and under the
            // buttons.
            Grid grdCardInfo = new Grid() { RowSpacing=0, ColumnSpacing=2,
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                new RowDefinition { Height = new GridLength(2, GridUnitType.Absolute) },
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(0.33, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(0.33, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(0.33, GridUnitType.Star) },
            }
            };
            grdCardInfo.BackgroundColor = (Color)Application.Current.Resources["DarkGray"];
            mainContentHeader.Children.Add(grdCardInfo, 0, 1);
            

            StackLayout stackShare = new StackLayout {
                BackgroundColor= (Color)Application.Current.Resources["BackgroundPage"],
                Padding = new Thickness(0, 10, 0, 10),
                Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

            StackLayout stackInfo = new StackLayout { 
                BackgroundColor = (Color)Application.Current.Resources["BackgroundPage"],
                Padding = new Thickness(0, 10, 0, 10), Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            // The share and info taps hand off to the view model's openShare and openDetail; the
            // navigation tap goes to startNavigation on this page.
            var touchShare = new TapGestureRecognizer();
            touchShare.Tapped += (s, e) => {
                viewModel.openShare();
            };
            stackShare.GestureRecognizers.Add(touchShare);


            var touchInfo = new TapGestureRecognizer();
            touchInfo.Tapped += (s, e) => {
                viewModel.openDetail();
            };
            stackInfo.GestureRecognizers.Add(touchInfo);


            StackLayout stackNavigation = new StackLayout { 
                BackgroundColor = (Color)Application.Current.Resources["BackgroundPage"],
                Padding = new Thickness(0, 10, 0, 10), Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            var touchNavigation = new TapGestureRecognizer();
            touchNavigation.Tapped += (s, e) => {
                startNavigation(s, e);
            };
            stackNavigation.GestureRecognizers.Add(touchNavigation);
            // The icons come from the FontAwesomeSolid font at 4 percent of screen height, and
            // their captions are 2 percent. For a screen height of 800 that is 32 and 16.
            Label share = new Label {
                Text = "\uF1E0",
                FontFamily= Helper.Helper.FindResource("FontAwesomeSolid"),
                FontSize = App.ScreenHeight * 0.04,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Label shareLabel = new Label
            {
                Text = AppResources.SHARE,
                FontFamily= "RobotoLigth",
                FontSize = App.ScreenHeight * 0.02,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            Label info = new Label
            {
                Text = "\uF05A",
                FontFamily = Helper.Helper.FindResource("FontAwesomeSolid"),
                FontSize = App.ScreenHeight * 0.04,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Label infoLabel = new Label
            {
                Text = AppResources.INFO,
                FontFamily= "RobotoLigth",
                FontSize = App.ScreenHeight * 0.02,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            Label navigation = new Label
            {
                Text = "\uF124",
                FontFamily = Helper.Helper.FindResource("FontAwesomeSolid"),
                FontSize = App.ScreenHeight * 0.04,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Label navigationLabel = new Label
            {
                Text = AppResources.NAVIGATION,
                FontFamily= "RobotoLigth",
                FontSize = App.ScreenHeight * 0.02,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            stackShare.Children.Add(share);
            stackShare.Children.Add(shareLabel);

            stackInfo.Children.Add(info);
            stackInfo.Children.Add(infoLabel);

            stackNavigation.Children.Add(navigation);
            stackNavigation.Children.Add(navigationLabel);

            grdCardInfo.Children.Add(stackShare, 0, 0);
            grdCardInfo.Children.Add(stackInfo, 1, 0);
            grdCardInfo.Children.Add(stackNavigation, 2, 0);

            Label titleLabel = new Label { FontSize = 22, TextColor = (Color)Application.Current.Resources["LightGray"], FontFamily = "RobotoMedium" };
            titleLabel.SetBinding(Label.TextProperty, "Title");

            Label descriptionLabel = new Label
            { FontSize = 16, TextType = TextType.Html, FontFamily="RobotoLight", LineHeight=1.3};
            descriptionLabel.SetBinding(Label.TextProperty, "Description");

            BoxView fadeoutLeft = new BoxView {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.FromHex("#000000"),
                Opacity = 0.5
            };
            // The proportional bounds, with all flags set, place the box at x 0.8 and y 0 with
            // full relative width and height.
            AbsoluteLayout.SetLayoutBounds(fadeoutLeft, new Rectangle(0.8, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(fadeoutLeft, AbsoluteLayoutFlags.All);

            galleryLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = (Color)Application.Current.Resources["BackgroundPage"] };
            mainContentHeader.Children.Add(cardsView, 0, 0);
            absoluteLayoutHeader.Children.Add(fadeoutLeft);
            StackLayout labelStack = new StackLayout { Padding = new Thickness(0), VerticalOptions = LayoutOptions.FillAndExpand};

            StackLayout stackScrollGrandFather = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical };

            // Creating the player here is what makes audioPlayer non-null for the constructor and
            // OnDisappearing.
            audioPlayer = new AudioPlayer();
            View audioView = audioPlayer.getView();
            // On Android the player's height is fixed at 15 percent of screen height; other
            // platforms keep the view's own height.
            if (Device.RuntimePlatform == Device.Android)
            {
                audioView.HeightRequest = App.ScreenHeight * 0.15;
            }
            contentStack.Children.Add(audioView);
            stackScrollGrandFather.Children.Add(labelStack);

            StackLayout descriptionBackStack = new StackLayout { BackgroundColor = Color.White, Padding = new Thickness(20,10), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
           
            Grid titleGrid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } } };
            titleGrid.Children.Add(titleLabel, 0, 0);
            descriptionBackStack.Children.Add(titleGrid);
            descriptionBackStack.Children.Add(descriptionLabel);

            labelStack.Children.Add(descriptionBackStack);
            // The title and description become the scroll view's content; the scroll view sits
            // below the audio player in contentStack.
            mainScrollView.Content = stackScrollGrandFather;
            // The image button and its caption share one grid cell. The caption is
            // input-transparent, so taps on the text still reach the button and trigger
            // openStructures.
            bottomButton = new ImageButton { Margin = new Thickness(5), BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.Center };
            bottomButton.Source = "button.png";
            bottomButton.Clicked += openStructures;
            Label lblButton = new Label { Margin = new Thickness(5), InputTransparent = true, Text = AppResources.VISIT_STRUCTURES, TextColor = (Color)Application.Current.Resources["White"], FontSize = App.ScreenHeight * 0.02, FontFamily= "AlfaSlabOne-Regular", VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
            bottomGrid = new Grid { BackgroundColor= Color.Transparent, Padding=new Thickness(0, 0, 0, 10) };
            bottomGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            bottomGrid.Children.Add(bottomButton, 0, 0);
            bottomGrid.Children.Add(lblButton, 0, 0);


            labelStack.BackgroundColor= (Color)Application.Current.Resources["BackgroundPage"];


        }

        private async void Thumbnails_SelectedItemChanged(object sender, EventArgs e)
        {
            if (thumbnails.SelectedItem == null)
            {
                return;
            }
        }

        protected void setContent()
        {
        }

        /// <summary>
        /// Pushes a new page for the same id in "structures" mode, which gets its own view model
        /// and shows the Structures list.
        /// </summary>
        async void openStructures(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ItemInformationBasePage("poi", id, "structures"));
        }

        /// <summary>
        /// An empty mode is not "structures", so the pushed page uses the attraction layout.
        /// </summary>
        async void openAttraction()
        {
            await Navigation.PushAsync(new ItemInformationBasePage("poi", id, ""));
        }

        /// <summary>
        /// Opens the image slider modally with the same view model, starting at the current
        /// carousel index.
        /// </summary>
        async void openGallery()
        {
            await Navigation.PushModalAsync(new SliderPage(viewModel, viewModel.CurrentIndex));
        }

        /// <summary>
        /// Stops audio only in attraction mode, where a player exists. This also runs when another
        /// page is pushed over this one, such as the structures list.
        /// </summary>
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            if (audioPlayer != null) {
                await viewModel.PerformStopAudio();
            }
        }

        /// <summary>
        /// Asks for a yes/no confirmation first. Only on yes does it read the view model's poi
        /// position and pass those coordinates and the page's bound Title to NavigateToLocation.
        /// </summary>
        async void startNavigation(object sender, EventArgs e)
        {
            var answer = await DisplayAlert(AppResources.NAVIGATION, AppResources.START_NAVIGATION, AppResources.YES_OPTION, AppResources.NO_OPTION);
            if (answer)
            {
                await Helper.Helper.NavigateToLocation(new Location(viewModel.poi.position.latitude, viewModel.poi.position.longitude), Title);
            }

        }
    }
}
