/*
 * Routes to the platform effect registered as "XfEffects.ImageButtonTintEffect".
 */
using Xamarin.Forms;

namespace XfEffects.Effects
{
    public class ImageButtonTintEffect : RoutingEffect
    {
        public ImageButtonTintEffect() : base("XfEffects.ImageButtonTintEffect")
        {
        }
    }
}
