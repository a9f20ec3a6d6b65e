/*
 * The side menu page: a dark column with a padded header view above a MenuListView. The list is
 * exposed as the public Menu property. The header shows the text "Menu", and the page's own Icon
 * and Title are set for its host to display.
 */
using DalriVik;
using Xamarin.Forms;

namespace DalriVik.Menu
{
    /// <summary>
    /// Questa pagina rappresenta la struttura del menu principale
    /// </summary>
    public class MenuPage : ContentPage
    {
        public ListView Menu { get; set; }
        public MenuPage()
        {
            // The top padding of 36 moves the header down from the top edge of the page.
            ContentView view = new ContentView { Padding = new Thickness(10, 36, 0, 5) };

            Icon = "menu.png";
            Title = "Menu";


            



            Menu = new MenuListView();
            Menu.SeparatorVisibility = SeparatorVisibility.None;
            var titleLabel = new Label { Text = "Menu", FontSize = 20, TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center};

            var titleStacklayout = new StackLayout
            {

                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 0, 78),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,

                Children = { titleLabel }
            };

            // The header view holds the label directly.
            view.Content = titleLabel;

            Content = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor =(Color) Application.Current.Resources["DarkText"],
                Children =
                {
                    view,
                    this.Menu



                }
            };
        }
    }
}
