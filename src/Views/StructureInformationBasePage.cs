/*
 * Builds a page for one structure: an image carousel fills the top 30% of the main grid, and an
 * audio player, an HTML description and a list of child structures fill the rest, with
 * previous/next buttons in a strip below. The constructor builds the whole view tree first, then
 * creates a StructureDetailsViewModel for the given id and makes it the BindingContext. Every
 * binding in the page is a property-name string resolved against that view model. The previous and
 * next taps either open the parent attraction's structures page or replace this page with a new
 * instance for the neighbouring id. Audio is stopped whenever the page disappears.
 */
using System;
using System.Collections.Generic;
using DalriVik.ViewModels;
using DalriVik.Utils;
using Xamarin.Forms;
using Xamarin.Essentials;
using PanCardView;
using PanCardView.Controls;
using DalriVik.Models;

namespace DalriVik.Views
{
    public class StructureInformationBasePage : BasePage
    {
        protected ImageGalleryViewModel coverGallery;
        private ScrollView mainScrollView;
        AbsoluteLayout absoluteLayoutHeader;
        protected Label date;
        /// <summary>
        /// Not read by any code in this class; anything that fills or reads it is outside this
        /// class.
        /// </summary>
        protected List<Event> events;
        ListView structureList;
        StackLayout bodyStructureList;
        StackLayout contentStack;
        StackLayout bottomButtonLayout;
        StackLayout textAndAudioContentLayout;
        StackLayout scrollStack;
        Grid withChildButton;
        AudioPlayer audioPlayer;
        StructureDetailsViewModel viewModel;
        HVScrollGridView thumbnails;
        StackLayout galleryLayout;
        CardsView cardsView;
        /// <summary>
        /// Holds the constructor's id argument; navigation uses the view model's IdPrev and IdNext
        /// instead.
        /// </summary>
        int id;
        Slider audioSlider;
        /// <summary>
        /// Set on the first successful prev/next replacement so a second tap cannot push another
        /// page while the first push is still running.
        /// </summary>
        bool replaced;

        /// <summary>
        /// The steps run in a fixed order: each define* helper adds to a container created just
        /// before it (cardsView, contentStack, scrollStack, bottomButtonLayout), so moving a helper
        /// ahead of its container gives a null reference.
        /// </summary>
        public StructureInformationBasePage(int id, StructureInformationBasePage previousPage = null)
        {
            this.id = id;

            mainScrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            scrollStack = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Asks for at least a screen's height so a short description and empty list still fill
            // the scroll area.
            scrollStack.MinimumHeightRequest = App.ScreenHeight;

            // The binding resolves only once BindingContext is set to the view model at the end of
            // the constructor.
            this.SetBinding(TitleProperty, "Title");

            Grid mainGrid = new Grid();
            mainGrid.RowSpacing = 0;
            // Star rows split the grid 0.3 to 0.7; for a 1000-unit-high grid the carousel gets 300
            // and the content 700.
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.3, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.7, GridUnitType.Star) });
            mainGrid.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundPage"];

            galleryLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundPage"]
            };

            // Must run before the next line, because it is what assigns cardsView.
            defineCardView();
            mainGrid.Children.Add(cardsView, 0, 0);

            contentStack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundPage"]
            };

            // Runs before the scroll view is added, so the player sits above the scrolling text
            // and list rather than scrolling with them.
            defineAudioPlayer();

            // The description is added to scrollStack before the structure list, so it appears
            // above the list.
            defineTextContent();
            defineStructureList();

            mainScrollView.Content = scrollStack;

            StackLayout stackContentLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            stackContentLayout.Children.Add(mainScrollView);

            contentStack.Children.Add(stackContentLayout);

            mainGrid.Children.Add(contentStack, 0, 1);

            defineBottomButton();

            withChildButton = new Grid();
            withChildButton.RowSpacing = 0;
            withChildButton.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // This star height applies only until the HeightBottomButton binding below resolves
            // and replaces the row height with the view model's value.
            withChildButton.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.1, GridUnitType.Star) });
            withChildButton.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundPage"];
            withChildButton.Children.Add(mainGrid, 0, 0);
            withChildButton.Children.Add(bottomButtonLayout, 0, 1);
            withChildButton.RowDefinitions[1].SetBinding(RowDefinition.HeightProperty, "HeightBottomButton");

            StackLayout stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            stackLayout.Children.Add(withChildButton);
            // mainLayout is assigned before setPageContent is called, since that call comes from
            // the base class and is not defined here.
            mainLayout = stackLayout;

            setPageContent();

            // The view model receives this page as well as the id; it is created only after the
            // tree exists, so its values land on already bound controls.
            viewModel = new StructureDetailsViewModel(id, this);

            if (audioPlayer != null)
            {
                // audioPlayer is always assigned by defineAudioPlayer earlier in the constructor,
                // so this call runs and the player shares the page's view model.
                audioPlayer.SetViewModel(viewModel);
            }

            // Setting it here also replaces the value defineCardView gave BindingContext, so the
            // carousel's Images and CurrentIndex bindings resolve against this view model.
            BindingContext = viewModel;
        }

        private void defineBottomButton()
        {
            bottomButtonLayout = new StackLayout()
            {
                Padding = new Thickness(0, 0, 0, 10),
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            // Sizes are fractions of the screen height: at 800 units this strip requests 56 and
            // each icon and label below requests 80 high with a 24 or 20 font.
            bottomButtonLayout.HeightRequest = App.ScreenHeight * 0.07;
            bottomButtonLayout.BackgroundColor = Color.Transparent;
            // Two equal 0.5-star columns place the previous button on the left and the next button
            // on the right, with 10 units between them.
            Grid buttonGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(0, 0, 0, 5),
                BackgroundColor = Color.Transparent,
                ColumnSpacing = 10
            };



            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(0.5, GridUnitType.Star)
            });

            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(0.5, GridUnitType.Star)
            });

            StackLayout prevLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0)
            };

            // The glyph comes from the FontAwesomeSolid font resource, so the text is an icon code
            // point rather than readable text.
            Label prevIcon = new Label()
            {
                Text = "\uF053",
                FontFamily = DalriVik.Helper.Helper.FindResource("FontAwesomeSolid"),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = App.ScreenHeight * 0.03,
                BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundColor"],
                HeightRequest = App.ScreenHeight * 0.1,
                TextColor = (Color)Xamarin.Forms.Application.Current.Resources["AudioPlayerBackground"]
            };

            Label prevLabel = new Label()
            {
                Text = AppResources.PREV_STEP,
                FontFamily = "Roboto",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = App.ScreenHeight * 0.025,
                BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundColor"],
                HeightRequest = App.ScreenHeight * 0.1,
                TextColor = (Color)Xamarin.Forms.Application.Current.Resources["White"]
            };

            prevLayout.Children.Add(prevIcon);
            prevLayout.Children.Add(prevLabel);

            // The layout stays enabled: past the first step a tap opens the site's steps list.
            // PrevFrameOpacity only dims the frame.

            //NEXT LABEL

            StackLayout nextLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0)
            };

            Label nextIcon = new Label()
            {
                Text = "\uF054",
                FontFamily = DalriVik.Helper.Helper.FindResource("FontAwesomeSolid"),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = App.ScreenHeight * 0.03,
                BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundColor"],
                HeightRequest = App.ScreenHeight * 0.1,
                TextColor = (Color)Xamarin.Forms.Application.Current.Resources["AudioPlayerBackground"]
            };

            Label nextLabel = new Label()
            {
                Text = AppResources.NEXT_STEP,
                FontFamily = "Roboto",
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = App.ScreenHeight * 0.025,
                BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundColor"],
                HeightRequest = App.ScreenHeight * 0.1,
                TextColor = (Color)Xamarin.Forms.Application.Current.Resources["White"]
            };

            // The label comes before the icon here, the reverse of the previous button, so each
            // icon sits on the outer edge.
            nextLayout.Children.Add(nextLabel);
            nextLayout.Children.Add(nextIcon);


            // Same as the previous button: past the last step a tap opens the steps list, and
            // NextFrameOpacity below only controls the look.


            Frame nextFrameButton = new Frame
            {
                Margin = 5,
                Padding = 0,
                BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundColor"],
                Content = nextLayout,
                CornerRadius = (float)(App.ScreenWidth * 0.01),
                IsClippedToBounds = true,
            };

            nextFrameButton.SetBinding(OpacityProperty, "NextFrameOpacity");

            Frame prevFrameButton = new Frame
            {
                Margin = 5,
                Padding = 0,
                BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundColor"],
                CornerRadius = (float)(App.ScreenWidth * 0.01),
                Content = prevLayout,
                IsClippedToBounds = true
            };

            prevFrameButton.SetBinding(OpacityProperty, "PrevFrameOpacity");


            buttonGrid.Children.Add(prevFrameButton, 0, 0);

            buttonGrid.Children.Add(nextFrameButton, 1, 0);

            bottomButtonLayout.Children.Add(buttonGrid);

            // The tap recognizers are attached to the inner layouts, not to the frames that wrap
            // them.
            TapGestureRecognizer tapGestureRecognizerPrev = new TapGestureRecognizer();
            tapGestureRecognizerPrev.Tapped += (s, e) =>
            {
                openPrevStructure();
            };
            prevLayout.GestureRecognizers.Add(tapGestureRecognizerPrev);

            TapGestureRecognizer tapGestureRecognizerNext = new TapGestureRecognizer();
            tapGestureRecognizerNext.Tapped += (s, e) =>
            {
                openNextStructure();
            };
            nextLayout.GestureRecognizers.Add(tapGestureRecognizerNext);


        }

        /// <summary>
        /// The player's view is added straight into contentStack with a height of a tenth of the
        /// screen; it gets its view model later, in the constructor.
        /// </summary>
        void defineAudioPlayer()
        {
            audioPlayer = new AudioPlayer();
            var audioPlayerView = audioPlayer.getView();
            audioPlayerView.HeightRequest = App.ScreenHeight * 0.1;
            contentStack.Children.Add(audioPlayerView);
        }

        private void defineTextContent()
        {
            textAndAudioContentLayout = new StackLayout();
            var titleLabel = new Label()
            {
                FontSize = 22,
                TextColor = (Color)Xamarin.Forms.Application.Current.Resources["LightGray"],
                FontFamily = "RobotoMedium"
            };

            titleLabel.SetBinding(Label.TextProperty, "Title");

            // TextType.Html lets the Description string carry markup that the label renders
            // instead of showing as text.
            var descriptionLabel = new Label()
            {
                FontSize = 16,
                TextType = TextType.Html,
                FontFamily = "RobotoLight",
                LineHeight = 1.3
            };

            descriptionLabel.SetBinding(Label.TextProperty, "Description");

            StackLayout descriptionStack = new StackLayout()
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(20, 10, 20, 10),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            Xamarin.Forms.Grid grid = new Xamarin.Forms.Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            grid.Children.Add(titleLabel, 0, 0);

            descriptionStack.Children.Add(grid);

            descriptionStack.Children.Add(descriptionLabel);

            // The whole white block, title included, is hidden when the view model reports no
            // textual content.
            descriptionStack.SetBinding(IsVisibleProperty, "HasTextualContent");

            scrollStack.Children.Add(descriptionStack);
        }

        private void defineStructureList()
        {
            bodyStructureList = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };

            var headerList = new StackLayout()
            {
                Padding = new Thickness(0, 0, 0, 10)
            };

            Label titleSection = new Label()
            {
                Text = AppResources.STRUCTURES.ToUpper(),
                FontSize = 18,
            };

            headerList.Children.Add(titleSection);


            // Each row asks for a height of 12% of the screen plus 15: at 800 units that is
            // (int)96 + 15 = 111.
            structureList = new ListView()
            {
                Margin = new Thickness(25, 15, 25, 15),
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent,
                RowHeight = (int)(App.ScreenHeight * 0.12) + 15
            };

            // The ListView gets a fixed height instead of growing, so it can sit inside the outer
            // ScrollView: at 800 units it requests (int)480 + 60 = 540.
            structureList.HeightRequest = (int)(App.ScreenHeight * 0.6) + 60;

            structureList.Header = headerList;

            structureList.SetBinding(ListView.ItemsSourceProperty, "Structures");

            // Rows come from ItemListDataTemplate with the "structure" key and this page passed
            // in; the list's own behaviour on tap is defined there.
            structureList.ItemTemplate = new ItemListDataTemplate("structure", this).template;

            bodyStructureList.Children.Add(structureList);

            scrollStack.Children.Add(bodyStructureList);

            // Hidden when the structure has no children, leaving only the description in the
            // scroll area.
            bodyStructureList.SetBinding(IsVisibleProperty, "HasChildren");

        }

        private void defineCardView()
        {

            cardsView = new CardsView
            {
                ItemTemplate = new DataTemplate(() =>
                {
                    var img = new Image { Aspect = Aspect.AspectFill };
                    // "path" is read from each item in the Images collection, not from the page's
                    // view model.
                    img.SetBinding(Image.SourceProperty, "path");

                    // Open gallery
                    TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += (s, e) =>
                    {
                        openGallery();
                    };
                    img.GestureRecognizers.Add(tapGestureRecognizer);

                    return img;
                }),
                BackgroundColor = Color.Black
            };

            cardsView.SetBinding(CardsView.ItemsSourceProperty, "Images");
            // CurrentIndex tracks the card on screen, and openGallery later passes it to the
            // gallery page.
            cardsView.SetBinding(CardsView.SelectedIndexProperty, "CurrentIndex");

            // This value is temporary; the constructor sets BindingContext to the view model after
            // this method returns.
            base.BindingContext = coverGallery;
            // The indicator control is added as a child of the carousel, so it draws over the
            // images.
            cardsView.Children.Add(new IndicatorsControl());

        }


        private async void Thumbnails_SelectedItemChanged(object sender, EventArgs e)
        {

            // Returns early when the selection is cleared; the method has no other statements.
            if (thumbnails.SelectedItem == null)
            {
                return;
            }
        }

        protected void setContent()
        {
            
        }

        async void openPrevStructure()
        {

            // -1 means there is no previous structure: the parent attraction's page opens on its
            // structures section, and this page stays on the stack below it.
            if (viewModel.IdPrev == -1)
            {
                await Navigation.PushAsync(new ItemInformationBasePage("poi", viewModel.MainAttraction.id, "structures"));
            }
            else if (!replaced)
            {
                // The new page is pushed before this one is removed, so the stack is never left
                // without a visible page. Removing this page keeps stepping from filling the back
                // stack: going back returns to whatever opened the first structure. A second tap
                // while the new page opens is ignored, so this page is replaced only once.
                replaced = true;
                // If the push throws, RemovePage never runs and replaced stays true, so later
                // prev/next taps on this page do nothing.
                await Navigation.PushAsync(new StructureInformationBasePage(viewModel.IdPrev, this));
                Navigation.RemovePage(this);
            }
        }

        async void openNextStructure()
        {
            // Mirrors openPrevStructure, with -1 meaning there is no next structure.
            if (viewModel.IdNext == -1)
            {
                await Navigation.PushAsync(new ItemInformationBasePage("poi", viewModel.MainAttraction.id, "structures"));
            }
            else if (!replaced)
            {
                // The same flag guards both directions, so a next tap made after a prev tap has
                // already started is ignored as well.
                replaced = true;
                await Navigation.PushAsync(new StructureInformationBasePage(viewModel.IdNext, this));
                Navigation.RemovePage(this);
            }

        }


        async void openGallery()
        {
            // Pushed as a modal, outside the back stack, starting at the image the carousel
            // currently shows.
            await Navigation.PushModalAsync(new SliderPage(viewModel, viewModel.CurrentIndex));
        }

        /// <summary>
        /// This also runs when another page is pushed over this one, such as the gallery modal or
        /// the next structure, so audio stops whenever the page leaves the screen, not only when it
        /// is closed.
        /// </summary>
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            if (audioPlayer != null)
            {
                // As an async void override, any exception thrown while stopping audio is not
                // returned to the navigation code that triggered the disappearance.
                await viewModel.PerformStopAudio();
            }

        }
    }
}
