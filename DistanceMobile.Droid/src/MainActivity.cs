/*
 * Portrait-only launcher activity that sets up crash handlers, the device Id, Essentials, Forms
 * and Google Maps, in that order, before loading App. It caps font scaling before the base context
 * is attached and forwards permission results to Essentials. It handles the listed configuration
 * changes itself instead of being recreated.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using DistanceMobileCore;
using System;
using System.Threading.Tasks;
using Xamarin;
using Xamarin.Forms.GoogleMaps.Android;
using AppCompat = AndroidX.AppCompat.App.AppCompatDelegate;
using DefaultBitmapDescriptorFactory = Xamarin.Forms.GoogleMaps.Android.Factories.DefaultBitmapDescriptorFactory;
using Device = Xamarin.Forms.Device;
using Essentials = Xamarin.Essentials.Platform;
using FormsPlatform = Xamarin.Forms.Platform.Android.FormsAppCompatActivity;
using XForms = Xamarin.Forms.Forms;

namespace DistanceMobile.Droid
{
    [Activity(Label = "DistanceM", MainLauncher = true, Icon = "@mipmap/launcher", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize, LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsPlatform
    {
        /// <summary>
        /// Static, so the flag keeps its value when the activity is recreated in the same process.
        /// </summary>
        static bool crashHandlersAttached;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Light mode is forced before base.OnCreate so the activity starts without night
            // resources.
            AppCompat.DefaultNightMode = AppCompat.ModeNightNo;
            base.OnCreate(savedInstanceState);

            // These handlers are attached before the app loads, so errors raised during startup
            // are also reported. Once per process: an activity created again in the same process
            // (after the user backed out) must not report each crash once more.
            if (!crashHandlersAttached)
            {
                crashHandlersAttached = true;
                TaskScheduler.UnobservedTaskException += (sender, e) =>
                {
                    var exc = new Exception("TaskScheduler Unhandled Exception ", e.Exception);
                    ReportCrash(exc);
                };

                AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
                {
                    // ExceptionObject becomes null if the thrown object is not an Exception, which
                    // leaves the wrapper with no inner exception.
                    var exc = new Exception("Domain Unhandled Exception ", e.ExceptionObject as Exception);
                    ReportCrash(exc);
                };
            }

            // The Android ID is stored in AppInfo before App is constructed.
            var deviceIdName = Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);

            AppInfo.DeviceId = deviceIdName;
            Essentials.Init(this, savedInstanceState);
            XForms.Init(this, savedInstanceState);    

            // With the caching factory, map pins whose icons share an Id reuse one native bitmap.
            var config = new PlatformConfig()
            {
                BitmapDescriptorFactory = new CachingNativeBitmapDescriptorFactory()
            };

            FormsGoogleMaps.Init(this, savedInstanceState, config);

            LoadApplication(new App());
            // Runs on the thread pool so OnCreate does not wait on the report server. Started after
            // App has run AppInfo.Init, whose values the sender's user agent is built from.
            Task.Run(() => CrashReportManager.StartSendServer());
        }

        protected override void AttachBaseContext(Context baseContext)
        {
            var configuration = baseContext.Resources.Configuration;

            // For example, a system scale of 1.3 becomes 1.15, while 1.1 is left as is.
            if (configuration.FontScale > 1.15)
                configuration.FontScale = 1.15f;

            // Resources read through this configuration context use the capped scale for the whole
            // activity.
            var configurationContext = baseContext.CreateConfigurationContext(configuration);

            base.AttachBaseContext(configurationContext);
        }

        protected override void OnResume()
        {
            // MainTheme is applied again each time the activity resumes.
            SetTheme(Resource.Style.MainTheme);
            base.OnResume();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Essentials needs these results to complete the permission requests it made, and the
            // base class still receives them.
            Essentials.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        internal static void ReportCrash(Exception e)
        {
            // The report is tagged with the Android platform constant.
            CrashReportManager.SendReport(e, Device.Android);
        }
    }
}
