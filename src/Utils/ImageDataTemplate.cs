/*
 * Gives one static factory for the gallery template, in which each new Image keeps its aspect
 * ratio while filling all the space its container offers.
 */
using Xamarin.Forms;

namespace DalriVik.Utils
{
    public class ImageDataTemplate
    {
        /// <summary>
        /// Full-screen image of the gallery, bound to the resource path.
        /// </summary>
        public static DataTemplate getImageDataTemplate()
        {
            return new DataTemplate(() =>
            {
                Image image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // The binding is by property name, so the bound item must expose path; without it
                // the image stays empty.
                image.SetBinding(Image.SourceProperty, "path");
                return image;
            });
        }
    }
}
