// Shared test fixture for every helper's tests. A module initializer calls TestEnvironment.Init()
// when this test assembly loads, so before any test runs: HOME points at a fresh temp folder (the
// app's FileManager, Preferences and sessions go there), the server stand-in (stubs/DistanceServer)
// runs in this process on a free loopback port, and DISTANCE_SERVER points the app's requests at it.
// Init() is idempotent; call it from a test only to be explicit. TestEnvironment.Server is the server.
// The folder is deleted when the test process exits. Launch() starts the app from a known state.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.OS;
using AndroidHost;
using DistanceMobile.Types;
using DistanceMobile.ViewModels;
using DistanceMobileCore;
using DistanceServer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DistanceMobile.Tests
{
    public static class TestEnvironment
    {
        private static readonly object gate = new object();

        public static ServerHost Server { get; private set; }

        public static string Home { get; private set; }

        [ModuleInitializer]
        internal static void OnLoad() => Init();

        public static void Init()
        {
            lock (gate)
            {
                if (Server != null)
                {
                    return;
                }

                Home = Path.Combine(Path.GetTempPath(), "distance-tests-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Home);
                Environment.SetEnvironmentVariable("HOME", Home);

                Server = new ServerHost(Path.Combine(Home, "server"));
                Server.Start();
                Environment.SetEnvironmentVariable("DISTANCE_SERVER", Server.BaseAddress);

                AppDomain.CurrentDomain.ProcessExit += (s, e) =>
                {
                    Server.Stop();
                    try { Directory.Delete(Home, true); } catch (IOException) { }
                };
            }
        }

        /// <summary>
        /// Starts the app on the device as if freshly installed, whatever earlier tests did in this
        /// process: dialogs they left open are closed (their awaiting handlers would keep the main
        /// thread busy), no id and password are saved (the app does not sign in by itself),
        /// Application.Properties is empty (no saved settings, last id or prices) and the DataStore,
        /// which DependencyService keeps from the first launch, has no rotation and the default settings.
        /// </summary>
        public static AndroidDevice Launch()
        {
            for (var i = 0; i < 5 && Screen.Current.Dialogs.Count > 0; i++)
                Screen.Current.Dialogs.Last().Cancel();
            if (Application.Current != null)
                Looper.MainLooper.Send(() =>
                {
                    // Only once App has registered it: an earlier DependencyService.Get would keep null.
                    if (Application.Current is DistanceMobile.App)
                    {
                        var store = BaseViewModel.DataStore;
                        store.Clear();
                        var defaults = new Settings();
                        foreach (var property in typeof(Settings).GetProperties())
                            property.SetValue(store.Setting, property.GetValue(defaults));
                    }
                    Application.Current.Properties.Clear();
                    return Application.Current.SavePropertiesAsync();
                }).Wait();
            if (!Looper.MainLooper.WaitIdle(TimeSpan.FromSeconds(20)))
                throw new InvalidOperationException("An earlier test left the main thread busy for good (an open dialog or popup, or an endless "
                    + "async void begun there); every device command would wait 20 s.");
            LoginManager.InitUserInfo();
            return AndroidDevice.Launch();
        }

        /// <summary>Launch(), then signs in on the login page as a user just signed up on the server stand-in.</summary>
        public static AndroidDevice LaunchSignedIn()
        {
            var id = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var device = Launch();
            SignUpManager.SignUp(id, "pass1", "a@b.com", "Tester", "Ship Co", "123", "ops", "mgr", "KR", 0).Wait();
            device.Type("userIdEntry", id);
            device.Type("passwordEntry", "pass1");
            device.Tap("signInButton");
            return device;
        }

        /// <summary>
        /// Does what starts a distance request (a tap, a dialog answer) and waits until the request is
        /// over or a dialog asks: the app sends it off the main thread, where the device's idle wait
        /// does not see it, with the main page disabled until it ends.
        /// </summary>
        public static void AwaitDistance(AndroidDevice device, Action start)
        {
            var page = device.MainThread.Send(() => Application.Current.MainPage);
            var enabled = false;
            PropertyChangedEventHandler watch = (s, e) => enabled |= e.PropertyName == nameof(VisualElement.IsEnabled) && page.IsEnabled;
            page.PropertyChanged += watch;
            try
            {
                start();
                if (!device.WaitFor(() => enabled || device.Dialogs.Count > 0))
                    throw new TimeoutException("The distance request did not end.");
            }
            finally
            {
                page.PropertyChanged -= watch;
            }
        }
    }
}
