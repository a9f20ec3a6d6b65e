/*
 * Routes to the platform effect registered as "XfEffects.AutoFitFontSizeEffect".
 */
using Xamarin.Forms;

namespace XfEffects.Effects
{
    public class AutoFitFontSizeEffect : RoutingEffect
    {
        public AutoFitFontSizeEffect() : base("XfEffects.AutoFitFontSizeEffect")
        {
        }
    }
}
