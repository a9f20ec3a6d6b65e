namespace DalriVik.Utils
{
    /// <summary>
    /// Backend address, its key and the share link; the platform project sets them before the
    /// App is created.
    /// </summary>
    public class StaticParameters
    {
        public static string BASE_URL;
        public static string xAuthKey;
        public static string SHARE_URL;
    }
}
