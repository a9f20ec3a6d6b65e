/*
 * Static helpers that build Xamarin.Forms views in code. They cover a full-screen loading overlay,
 * a centered spinner, a WebView showing HTML text, a list cell template and a font-icon label.
 * Placement inside an AbsoluteLayout uses AbsoluteLayoutFlags.All, so positions and sizes are
 * fractions of the parent from 0 to 1. The loading overlay is added to the caller's layout hidden
 * and handed back, and the caller shows or hides it through IsVisible. The cell template takes its
 * text color from application resources and its text, images and colors from bindings on each list
 * item.
 */
using System;
using DalriVik.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalriVik.Helper
{
	public static class LayoutHelper
    {

        /// <summary>
        /// Extension that builds a dimmed overlay with a white spinner and a label, attaches it to
        /// currentLayout and returns it. It starts with IsVisible false, so nothing appears until
        /// the caller sets IsVisible to true. Each call adds one more overlay to the layout.
        /// </summary>
        public static StackLayout createActivityIndicatorContainer(this AbsoluteLayout currentLayout)
        {

            // Black with alpha 180 out of 255 darkens the content beneath while leaving it faintly
            // visible.
            var stackContainer = new StackLayout
            {
                Padding = 20,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgba(0, 0, 0, 180),
                Children =
                {
                     new StackLayout
                     {
                             // The inner stack is centered horizontally and expands vertically,
                             // which keeps the spinner and label in the middle of the overlay.
                             HorizontalOptions = LayoutOptions.Center,
                             VerticalOptions = LayoutOptions.CenterAndExpand,
                             Children ={
                        new ActivityIndicator{ Color = Color.White, IsRunning = true,IsVisible= true},
                        new Label { TextColor =  Color.White,  Text = "Loading...",FontSize= 18,FontAttributes = FontAttributes.Bold,HorizontalTextAlignment= TextAlignment.Center},
                        }

                }
                }




            };
            currentLayout.Children.Add(stackContainer);
            // With flags All, the rectangle (0, 0, 1, 1) puts the origin at the parent's top-left
            // and makes width and height equal to the whole parent, so the overlay covers the
            // layout.
            AbsoluteLayout.SetLayoutFlags(stackContainer, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(stackContainer, new Rectangle(0, 0, 1, 1));


            return stackContainer;
        }


        /// <summary>
        /// Returns a new AbsoluteLayout whose only child is a running black spinner in its center.
        /// The layout is not attached to anything, so the caller must place it, for example as page
        /// content.
        /// </summary>
        public static AbsoluteLayout showLoadingIndicator()
        {

            var activityIndicator = createActivityIndicator();


            var layout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };


            // The 0.5f literals select the float overload, which centers the spinner and keeps its
            // own size.
            setToPointOfTheScreen(activityIndicator, 0.5f, 0.5f);


            layout.Children.Add(activityIndicator);


            return layout;

        }


        private static ActivityIndicator createActivityIndicator()
        {
            return new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Color = Color.Black,
                IsRunning = true,
                IsVisible = true

            };
        }


        /// <summary>
        /// Under proportional flags, x and y of 0.5 put the view's center on the parent's center,
        /// while 0 aligns it to the left or top edge and 1 to the right or bottom edge. AutoSize
        /// keeps the view's requested width and height.
        /// </summary>
        public static void setToPointOfTheScreen(BindableObject obj, float x, float y)
        {

            AbsoluteLayout.SetLayoutFlags(obj, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(obj, new Rectangle(x, y, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
        }

        /// <summary>
        /// Wraps a title and a body text in one HTML page and returns a WebView that shows it. The
        /// view's height is estimated from the markup length, not measured from the rendered text.
        /// </summary>
        public static WebView getTextInwebView(string title, string textDescription, string background_color, string textColor, int fontSize = 20)
        {

            WebView webView = new WebView();

            webView.HorizontalOptions = LayoutOptions.FillAndExpand;
            webView.VerticalOptions = LayoutOptions.FillAndExpand;
            var htmlSource = new HtmlWebViewSource();
            // Font size, text color and background color are concatenated straight into the CSS,
            // so they must be valid CSS values such as "#333333". The title becomes an h3 heading,
            // and textDescription follows it as HTML inside the body.
            var html = "<html><style type=\"text/css\">@font-face {font-family: Roboto;src: url('Roboto-Regular.ttf')}body {font-family: Roboto;font-size:" + fontSize + "pt;color:" + textColor + ";}</style><body  style=\"text-align: justify; background-color :" + background_color + ";\"><h3>" + title +"</h3>" + textDescription + "</body></html>";
            htmlSource.Html = html;
            webView.Source = htmlSource;
            webView.IsEnabled = true;
            // Half the markup length plus 10% of that half. For a 1001-character page, integer
            // division gives 500, percentage adds 50, and the height request is 550.
            webView.HeightRequest = html.Length / 2 + LayoutHelper.percentage(html.Length / 2, 10);
            webView.BackgroundColor = Color.Transparent;
            return webView;

        }

        /// <summary>
        /// Returns percentageValue percent of originalValue. For example, percentage(500, 10) gives
        /// 500 * 10 / 100 = 50. Because originalValue is a double, fractions are kept.
        /// </summary>
        public static double percentage(double originalValue, int percentageValue)
        {
            return originalValue * percentageValue / 100;
        }

        /// <summary>
        /// Extension overload that takes an explicit proportional width and height. For example,
        /// (0, 0, 1, 0.5) fills the top half of the parent.
        /// </summary>
        public static void setToPointOfTheScreen(this BindableObject obj, double x, double y, double width, double height)
        {

            AbsoluteLayout.SetLayoutFlags(obj, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(obj, new Rectangle(x, y, width, height));
        }

        public static StackLayout createCellStackLayout(LayoutOptions horizontalLayoutOptions, LayoutOptions verticalLayoutOptions)
        {
            var stackLayout = new StackLayout
            {
                HorizontalOptions = horizontalLayoutOptions,
                VerticalOptions = verticalLayoutOptions,
            };


            return stackLayout;
        }

        /// <summary>
        /// The factory runs once for each cell the list creates. Each cell is a white row split 0.4
        /// to 0.6 between a colored icon area and three lines of text. Every item must expose the
        /// binding paths used below. Application resources must contain a "LightGray" color, or the
        /// resource indexer throws when a cell is built.
        /// </summary>
        public static DataTemplate getCellList(string type)
        {
            // Binding paths resolved against each item's BindingContext: the icon image path, the
            // category color and the text of the middle line.
            string imageOrganizationResource = "icon.path";
            string strCategory = "type.color";
            string descriptions = "organization";

            type.Equals("event");

            return new DataTemplate(() =>
            {

                var name = new Label
                {
                    TextColor = (Color)Application.Current.Resources["LightGray"],
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15
                };

                var midData = new Label
                {
                    TextColor = (Color)Application.Current.Resources["LightGray"],
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                };

                var address = new Label
                {
                    TextColor = (Color)Application.Current.Resources["LightGray"],
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 13
                    ,
                    FontAttributes = FontAttributes.Italic
                };

                name.SetBinding(Label.TextProperty, "name");
                midData.SetBinding(Label.TextProperty, descriptions);
                address.SetBinding(Label.TextProperty, "position.address");

                var imageOrganization = new Image
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Aspect = Aspect.AspectFit,
                    Margin = new Thickness(5,0,0,0)
                };

                imageOrganization.SetBinding(Image.SourceProperty, imageOrganizationResource);

                // The image and the grid behind it bind to the same color path, so the whole icon
                // area shows one solid color around the aspect-fitted image.
                imageOrganization.SetBinding(Image.BackgroundColorProperty, strCategory);

                var gridIcon = new Grid();

                gridIcon.SetBinding(Grid.BackgroundColorProperty, strCategory);

                gridIcon.Children.Add(imageOrganization, 0, 0);

                var gridText = new Grid
                {
                    RowSpacing = 0
                };

                // Three equal star rows split the text area's height into thirds for name,
                // organization and address. Only column 0 gets children, so the 0.2 column stays
                // empty as a right-hand gap.
                gridText.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                gridText.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                gridText.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                gridText.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });
                gridText.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
               
                gridText.Children.Add(name, 0, 0);
                gridText.Children.Add(midData, 0, 1);
                gridText.Children.Add(address, 0, 2);


                // The icon takes 40% of the row width and the text takes 60%. The 5-unit margin
                // separates neighboring cells.
                Grid mainGrid = new Grid
                {
                    Margin = new Thickness(5, 5, 5, 5),
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},

                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(0.4, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(0.6, GridUnitType.Star)},
                    }

                    ,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(0, 0, 0, 0)

                };
                mainGrid.Children.Add(gridIcon, 0, 0);
                mainGrid.Children.Add(gridText, 1, 0);

                var viewCell = new ViewCell
                {
                    View = mainGrid,
                };

                viewCell.IsEnabled = true;

                return viewCell;
            });

        }

        /// <summary>
        /// Returns an AbsoluteLayout whose only child is a glyph Label, drawn with the font
        /// resource named by font. Proportional bounds (0, 0, 1, 1) stretch the label over the
        /// whole layout.
        /// </summary>
        public static AbsoluteLayout labelIcon(string indicator = "\uF3C5", int size = 30, string color = "AppBlue", string font = "FontAwesomeSolid")
        {
            var absoluteLayout = new AbsoluteLayout();
            var icon = new Label
            {
                Text = indicator,
                FontFamily = Helper.FindResource(font),
                TextColor = Color.FromHex(color),
                FontSize = size
            };
            AbsoluteLayout.SetLayoutBounds(icon, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(icon, AbsoluteLayoutFlags.All);

            absoluteLayout.Children.Add(icon);

            return absoluteLayout;
        }
}
}
