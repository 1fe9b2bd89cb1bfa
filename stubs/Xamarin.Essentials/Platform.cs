// Stand-in for Xamarin.Essentials Platform (Android part). The Android head passes its Activity,
// Bundle and Permission[]; those types live in stubs/Android, which this project does not
// reference, so the parameters are taken as object / generic arrays.
namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>The activity given to Init, as the real Platform.CurrentActivity.</summary>
        public static object CurrentActivity { get; private set; }

        public static void Init(object activity, object bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>
        /// Nothing in this stand-in asks for permissions, so no request is pending; the result is
        /// accepted and dropped, as the real method does when it has no pending request.
        /// </summary>
        public static void OnRequestPermissionsResult<TPermission>(int requestCode, string[] permissions, TPermission[] grantResults)
        {
        }
    }
}
