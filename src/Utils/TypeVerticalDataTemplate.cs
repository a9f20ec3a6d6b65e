/*
 * List cell for an attraction type: a colored dot followed by the type name, in a row whose
 * background follows the type's BackgroundColor. Because of change notification, calling SetColors
 * on the bound AttractionType repaints the row.
 */
using Xamarin.Forms;

namespace DalriVik.Utils
{
    public class TypeVerticalDataTemplate
    {
        public DataTemplate template;
        public TypeVerticalDataTemplate()
        {
            template = new DataTemplate(() =>
            {

                Label lblTypeName = new Label
                {
                    TextColor = (Color)Application.Current.Resources["DarkText"],
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                lblTypeName.SetBinding(Label.TextProperty, "name");

                BoxView boxView = new BoxView
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 25,
                    WidthRequest = 25,
                    CornerRadius = 13,
                };
                // The dot takes its color from the type's color field.
                boxView.SetBinding(BoxView.ColorProperty, "color");

                StackLayout stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(8, 5, 5, 8)
                };

                stackLayout.Children.Add(boxView);
                stackLayout.Children.Add(lblTypeName);

                // The row background tracks BackgroundColor, which SetColors sets to light grey
                // when selected and white otherwise.
                stackLayout.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

                return new ViewCell { View = stackLayout };
            });
        }
    }
}
