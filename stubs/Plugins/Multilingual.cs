// Stand-in for the Plugin.Multilingual package, which no registry here serves: the device's
// language is the machine's UI culture.
using System.Globalization;

namespace Plugin.Multilingual
{
    public static class CrossMultilingual
    {
        public static MultilingualImplementation Current { get; } = new MultilingualImplementation();
    }

    public class MultilingualImplementation
    {
        public CultureInfo DeviceCultureInfo => CultureInfo.CurrentUICulture;
    }
}
