/*
 * Builds a fixed detail layout inside a vertical ScrollView. A three-row Grid holds a dark
 * AbsoluteLayout in its first row, with an 80-unit bar pinned to that layout's bottom. Its third
 * row holds a white Frame with an HTML label and two bordered Frames labelled as buttons. No data
 * is bound and no tap handlers are attached, so the label shows nothing until its Text is set. The
 * page derives from ContentPage, so BasePage's scanner toolbar item and loading box are not added
 * here.
 */
using Xamarin.Forms;
using Constant = DalriVik.Views.Constant;

namespace DalriVik.Views
{
    public class DetailsPage : ContentPage
    {
        ScrollView mainScrollView;
        Grid mainGrid;
        AbsoluteLayout absoluteLayout;

        public DetailsPage()
        {
            mainScrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // The first row is 35% of App.ScreenHeight, so 700 gives 245 units. The second row is
            // a fixed 80 and gets no child, leaving a gap. The star row takes the remaining space.
            mainGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition{ Height = new GridLength(App.ScreenHeight * .35, GridUnitType.Absolute) },
                    new RowDefinition{ Height = new GridLength(80, GridUnitType.Absolute) },
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Star) },
                }
            };

            var mapImageFrame = new Frame
            {
                BackgroundColor = Color.Black
            };

            var contentFrame = new Frame
            {
                BackgroundColor = Color.White,
            };
            // TextType.Html renders markup in Text, and MaxLines 6 with TailTruncation cuts
            // anything past the sixth line.
            var label = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 6,
                TextColor = Color.Orange,
                TextType = TextType.Html,
            };

            // The first column is 3% of App.ScreenWidth, so 360 gives 10.8 units for the red box.
            // The star column takes the rest of the width and holds nothing. The last column is a
            // fixed 60 for the icon frame.
            var compassGrid = new Grid()
            {
                BackgroundColor = (Color)Application.Current.Resources["DarkText"],
                ColumnDefinitions =
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(App.ScreenWidth * .03, GridUnitType.Absolute)
                    },
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    },
                    new ColumnDefinition()
                    {
                        Width = new GridLength(60, GridUnitType.Absolute)
                    }
                }
            };
            var filledBox = new BoxView()
            {
                BackgroundColor = Color.Red
            };

            // A 25x25 white frame with a corner radius above half its size. The -80 top margin
            // pulls it upward from its cell in the 80-unit bar.
            var myIconFrame = new Frame()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 25,
                WidthRequest = 25,
                CornerRadius = 33,
                BackgroundColor = Color.White,
                HasShadow = false,
                Margin = new Thickness(1, -80, 0, 1),
                Content = new Label()
                {
                    Text = "\uf3c5",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 25,
                    FontFamily = Helper.Helper.FindResource("FontAwesomeSolid")
                }
            };

            compassGrid.Children.Add(filledBox, 0, 0);
            compassGrid.Children.Add(myIconFrame, 2, 0);

            absoluteLayout = new AbsoluteLayout()
            {
                BackgroundColor = (Color)Application.Current.Resources["DarkText"],
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // X, Y and width are proportional: the bar spans full width at a fixed height of 80. Y
            // = 1 puts its top at 1*(height-80), so its bottom edge meets the layout's bottom.
            AbsoluteLayout.SetLayoutBounds(compassGrid, new Rectangle(0, 1, 1, 80));
            AbsoluteLayout.SetLayoutFlags(compassGrid, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);

            absoluteLayout.Children.Add(compassGrid);

            var readMoreGrid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                }
            };

            // These are styled Frames rather than Buttons, and no gesture recognizer is attached,
            // so taps do nothing.
            var buttonRead = new Frame()
            {
                BackgroundColor = Color.White,
                Content = new Label()
                {
                    Text = "Leggi tutto",
                    TextColor = Color.Orange,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                },
                HasShadow = false,
                BorderColor = Color.Orange
            };

            var buttonInfo = new Frame()
            {
                BackgroundColor = Color.White,
                Content = new Label()
                {
                    Text = "Informazioni",
                    TextColor = Color.Orange,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                },
                HasShadow = false,
                BorderColor = Color.Orange
            };

            readMoreGrid.Children.Add(buttonInfo, 0, 0);
            readMoreGrid.Children.Add(buttonRead, 1, 0);

            var contentStack = new StackLayout();
            contentStack.Children.Add(label);
            contentStack.Children.Add(readMoreGrid);
            contentFrame.Content = contentStack;

            // The AbsoluteLayout fills the 35% row, and the content frame fills the star row.
            mainGrid.Children.Add(absoluteLayout, 0, 0);
            mainGrid.Children.Add(contentFrame, 0, 2);

            mainScrollView.Content = mainGrid;

            Content = mainScrollView;
        }
    }
}
