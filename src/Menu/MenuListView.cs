/*
 * A transparent list that shows MenuListData as rows, each with an icon followed by an uppercase
 * white title and an optional white line beneath. The row template binds Title, IconSource and
 * bottomSeparator from each MenuElement, so the data decides both the content and where the
 * separators go. Sizes scale with App.ScreenHeight, which is read each time a row is created.
 */
using System.Collections.Generic;
using Xamarin.Forms;


namespace DalriVik.Menu
{
    public class MenuListView : ListView
    {
        public MenuListView()
        {
            // Each MenuListView builds its own new copy of the entries.
            List<MenuElement> data = new MenuListData();


            this.ItemsSource = data;
            VerticalOptions = LayoutOptions.FillAndExpand;
            this.BackgroundColor = Color.Transparent;
            // The built-in separators are turned off; the template's BoxView draws a line only on
            // rows whose bottomSeparator is true.
            this.SeparatorVisibility = SeparatorVisibility.None;

            var dataTemplate = new DataTemplate(() =>
            {
                var title = new Label
                {
                    TextColor=Color.White,
                    VerticalTextAlignment=TextAlignment.Center,
                    TextTransform=TextTransform.Uppercase,
                    FontSize=15,
                    FontFamily="RobotoLight"

                };
                title.SetBinding(Label.TextProperty, "Title");

                var icon = new Image
                {
                    Aspect=Aspect.AspectFit,
                };
                icon.SetBinding(Image.SourceProperty, "IconSource");
                // The icon is 2% of the screen height on each side; for example, an 800-unit
                // screen gives a 16 by 16 icon.
                icon.HeightRequest = App.ScreenHeight * 0.02;
                icon.WidthRequest = App.ScreenHeight * 0.02;

                //Separatore inferiore
                var separator = new BoxView{
                    HeightRequest=1,
                    Color=Color.White,
                    HorizontalOptions=LayoutOptions.FillAndExpand
                };
                separator.SetBinding(BoxView.IsVisibleProperty, "bottomSeparator");

                StackLayout mainView = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(35, 0, 35, 0),
                    HeightRequest = App.ScreenHeight * 0.15,
                    Children =
                {

                    //Crea l'oggetto del menù con immagine a sinistra e testo a destra
                    new StackLayout
                    {
                        Orientation=StackOrientation.Horizontal,
                        VerticalOptions=LayoutOptions.FillAndExpand,
                        HorizontalOptions=LayoutOptions.FillAndExpand,
                        Children=
                        {
                            icon,
                            title
                        }
                    },

                    separator
                }
                };

                return new ViewCell { View = mainView };
            });

            ItemTemplate = dataTemplate;
        }


    }
}
