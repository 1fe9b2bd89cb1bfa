// Stand-in for Xamarin.Forms.Forms (the Android platform's Init and Context) and
// FormsAppCompatActivity, the activity that hosts a Xamarin.Forms Application.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly object gate = new object();

        public static bool IsInitialized { get; private set; }

        /// <summary>The context (the activity) that Init was given.</summary>
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }

        /// <summary>
        /// Sets up Xamarin.Forms on this platform: the platform services, device info, the system
        /// resources and property store in DependencyService, and the renderers that the loaded
        /// assemblies export. Later calls only change Context.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            lock (gate)
            {
                if (IsInitialized)
                    return;
                Device.PlatformServices = new AndroidPlatformServices();
                Device.Info = new AndroidDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                DependencyService.Register<IDeserializer, PropertiesDeserializer>();
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
                Screen.Current.Start();
                IsInitialized = true;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;
        bool started;

        protected internal override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>Shows the application's main page in this activity.</summary>
        protected void LoadApplication(Application application)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            this.application = application;
            Application.SetCurrentApplication(application);
            Screen.Current.Attach(this, application);
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            if (application == null)
                return;
            if (!started)
            {
                started = true;
                application.SendStart();
            }
            else
                application.SendResume();
        }

        protected internal override void OnPause()
        {
            application?.SendSleep();
            base.OnPause();
        }

        /// <summary>
        /// The back key goes to the top modal page, then to the main page; if neither handles it,
        /// the activity finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (application == null)
            {
                base.OnBackPressed();
                return;
            }
            var modals = application.MainPage?.Navigation.ModalStack;
            if (modals != null && modals.Count > 0)
            {
                var top = modals[modals.Count - 1];
                if (!top.SendBackButtonPressed())
                    application.MainPage.Navigation.PopModalAsync();
                return;
            }
            if (application.MainPage == null || !application.MainPage.SendBackButtonPressed())
                base.OnBackPressed();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
