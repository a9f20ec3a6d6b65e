/*
 * Builds the credits screen. An image fills the top 80% of an AbsoluteLayout, and three centered
 * white labels sit below it. The page then hands that layout to BasePage as mainLayout and calls
 * setPageContent. That call wraps the layout and adds the scanner toolbar item and the loading
 * box.
 */
using System;
using Xamarin.Forms;
using Constant = DalriVik.Views.Constant;

namespace DalriVik.Views
{
    public class CreditsPage: BasePage
    {
        public CreditsPage()
        {
            Title = "Credits";
            var absoluteLayout = new AbsoluteLayout();
            absoluteLayout.BackgroundColor = (Color)Application.Current.Resources["DarkText"];
            var credits = new Image
            {
                Source = "credits.png",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // With all flags proportional, the image spans the full width and 80% of the layout's
            // height, starting from the top-left corner.
            AbsoluteLayout.SetLayoutBounds(credits, new Rectangle(0, 0, 1, .8));
            AbsoluteLayout.SetLayoutFlags(credits, AbsoluteLayoutFlags.All);

            var createdByLabel = new Label()
            {
                Text = "App created by : ",
                TextColor = Color.White,
                FontFamily = "RobotoMedium",
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            var makerLabel = new Label()
            {
                Text = "nordaVo s.r.l.",
                TextColor = Color.White,
                FontFamily = "RobotoLight",
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            var versionLabel = new Label()
            {
                Text = "Version 1.0",
                FontFamily = "RobotoLight",
                FontSize = 13,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            // X .5 with full proportional width centers each label. The Y values .89, .93 and .97
            // stack the three labels in the lower band. Height stays a fixed 25 because
            // HeightProportional is not set. A proportional Y puts the top at Y*(height-25), so on
            // an 800-unit layout .89 gives 0.89*775 = 689.75.
            AbsoluteLayout.SetLayoutBounds(createdByLabel, new Rectangle(.5, .89, 1, 25));
            AbsoluteLayout.SetLayoutFlags(createdByLabel, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);

            AbsoluteLayout.SetLayoutBounds(makerLabel, new Rectangle(.5, .93, 1, 25));
            AbsoluteLayout.SetLayoutFlags(makerLabel, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);

            AbsoluteLayout.SetLayoutBounds(versionLabel, new Rectangle(.5, .97, 1, 25));
            AbsoluteLayout.SetLayoutFlags(versionLabel, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);

            
            absoluteLayout.Children.Add(credits);
            absoluteLayout.Children.Add(createdByLabel);
            absoluteLayout.Children.Add(makerLabel);
            absoluteLayout.Children.Add(versionLabel);

            // This must be set before setPageContent, which adds mainLayout to its own
            // AbsoluteLayout and sets it as Content.
            mainLayout = absoluteLayout;

            setPageContent();
        }
    }
}
