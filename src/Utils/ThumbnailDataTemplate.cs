/*
 * Creates a data template for an image thumbnail. It places a clipped grey frame, one screen wide
 * and a third of the screen high, centered in a padded absolute layout, with the image filling the
 * frame. The type argument only decides which property the image binds to.
 */
using System;
using DalriVik.Models;
using Xamarin.Forms;

namespace DalriVik.Utils
{
    public class ThumbnailDataTemplate
    {
        /// <summary>
        /// "hv", the default, binds the image to Source. Any other value binds it to path, as found
        /// on FileReaource.
        /// </summary>
        public static DataTemplate getThumbnailDataTemplate(String type = "hv")
        {
            return new DataTemplate(() =>
            {

                // Screen size is read each time an item is created, so it uses whatever values App
                // holds at that moment.
                double mainWidth = App.ScreenWidth;
                double mainHeight = App.ScreenHeight / 3;

                AbsoluteLayout layoutAll = new AbsoluteLayout
                {
                    WidthRequest = App.ScreenWidth,
                    Padding = new Thickness(5)
                };

                Frame mainImageFrame = new Frame
                {
                    Padding = 0,
                    HasShadow = false,
                    IsClippedToBounds = true,
                    BackgroundColor = (Color)Application.Current.Resources["LightGray"]
                };



                // PositionProportional makes 0.5,0.5 mean centered while width and height stay in
                // absolute units. For example, a 360 by 720 screen gives a 360 by 240 frame.
                layoutAll.Children.Add(mainImageFrame, new Rectangle(0.5, 0.5, mainWidth, mainHeight), AbsoluteLayoutFlags.PositionProportional);

                Image mainImage = new Image
                {
                    Aspect = Aspect.AspectFill,
                    InputTransparent = true
                };

                if (type.Equals("hv"))
                {
                    mainImage.SetBinding(Image.SourceProperty, "Source");

                }
                else
                {
                    mainImage.SetBinding(Image.SourceProperty, "path");

                }

                TapGestureRecognizer mainImageTapGestureRecognizer = new TapGestureRecognizer();

                mainImageFrame.Content = mainImage;

                return layoutAll;
            });
        }

        public ThumbnailDataTemplate()
        {
        }
    }
}
