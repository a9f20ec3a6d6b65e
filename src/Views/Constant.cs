/*
 * Holds App's screen width and height, copied when the static fields initialize.
 */
namespace DalriVik.Views
{
    public struct Constant
    {
        public static double ScreenWidth = App.ScreenWidth;
        public static double ScreenHeight = App.ScreenHeight;

    }
}
