/*
 * Store listing links, kept as compile-time constants for code that opens the app's store pages.
 */
namespace DistanceMobile
{
    public class Strings
    {
        public const string PlayStoreUrl = "https://play.google.com/store/apps/details?id=com.dravafen.distancem";

        public const string AppStoreUrl = "https://apps.apple.com/app/distance-m/id546619492";
    }
}
