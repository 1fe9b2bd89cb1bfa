// The resource id class that the Android build generates from Resources/ (here written out, as
// Xamarin.Android projects keep it): one id per resource that the code names.
namespace DistanceMobile.Droid
{
    public partial class Resource
    {
        public partial class Mipmap
        {
            public const int launcher = 0x7f0d0000;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f0f0000;
        }
    }
}
