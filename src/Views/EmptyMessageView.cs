/*
 * Shows an empty-state placeholder: an image scaled to fit the whole view, with one centered
 * message label laid over it at a chosen height.
 */
using Xamarin.Forms;

namespace DalriVik.Views
{
    public class EmptyMessageView : ContentView
    {
        /// <summary>
        /// y is a proportional position, so the label's top is y*(height-25); with the default .7
        /// on a 500-unit view that is 332.5. colorText must be a hex string that Color.FromHex
        /// accepts, and null keeps the default label color.
        /// </summary>
        public EmptyMessageView(string source, string message, double y = .7, string colorText = null)
        {
            var absoluteLayout = new AbsoluteLayout();

            var image = new Image 
            {
                Source = source,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);

            var emptyLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "RobotoMedium",
                FontSize = 15
            };

            emptyLabel.Text = message;

            if(colorText != null){
                emptyLabel.TextColor = Color.FromHex(colorText);
            }

            AbsoluteLayout.SetLayoutBounds(emptyLabel, new Rectangle(0, y, 1, 25));
            AbsoluteLayout.SetLayoutFlags(emptyLabel, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);

            // The image is added first so the label, added after it, draws on top.
            absoluteLayout.Children.Add(image);
            absoluteLayout.Children.Add(emptyLabel);

            Content = absoluteLayout;
        }
    }
}
