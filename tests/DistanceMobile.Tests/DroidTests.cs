// Tests of the Android head (DistanceMobile.Droid) on the Android stand-in, driven through the device
// (stubs/AndroidHost): the start as Android does it, the renderers as the platform creates them,
// the keyboard helper, map marker icons and crash reports; and the rules behind them.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Provider;
using AndroidHost;
using DistanceMobile.Controls;
using DistanceMobile.Droid;
using DistanceMobile.Views;
using DistanceMobileCore;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace DistanceMobile.Tests
{
    /// <summary>
    /// Tests that need the app launch it with TestEnvironment.Launch and dispose the device when
    /// done; the rest build the activity or the bitmap factory directly.
    /// </summary>
    public class DroidTests
    {
        [Fact]
        public void StartsAsAndroidDoesAndShowsTheLoginPage()
        {
            using (var device = TestEnvironment.Launch())
            {
                // After the launch the login page is on screen, the main theme is set, the device
                // id equals the Android secure id, Xamarin.Essentials points at this activity and
                // the maps bitmap factory is the caching one.
                var activity = Assert.IsType<MainActivity>(device.Activity);
                Assert.Equal("LoginPage", device.CurrentPage.GetType().Name);
                Assert.Equal(Resource.Style.MainTheme, activity.ThemeResId);
                Assert.Equal(Settings.Secure.GetString(activity.ContentResolver, Settings.Secure.AndroidId), AppInfo.DeviceId);
                Assert.Same(activity, Xamarin.Essentials.Platform.CurrentActivity);
                Assert.IsType<CachingNativeBitmapDescriptorFactory>(Xamarin.FormsGoogleMaps.Config.BitmapDescriptorFactory);
            }
        }

        /// <summary>
        /// Makes the protected AttachBaseContext callable, so a font scale can be fed in through a
        /// plain Context without launching the app.
        /// </summary>
        class ProbeActivity : MainActivity
        {
            public void Attach(Context context) => AttachBaseContext(context);
        }

        /// <summary>
        /// A scale up to 1.15 is kept and a larger one is cut down: a setting of 1.3 shows as 1.15.
        /// </summary>
        [Theory]
        [InlineData(1.15f, 1.15f)]
        [InlineData(1.3f, 1.15f)]
        public void FontScaleIsCappedAt115(float setting, float shown)
        {
            var context = new Context();
            context.Resources.Configuration.FontScale = setting;
            var activity = new ProbeActivity();
            activity.Attach(context);
            Assert.Equal(shown, activity.Resources.Configuration.FontScale);
        }

        /// <summary>
        /// Pushes a page holding only the view, on the main thread, and waits until the device is
        /// idle, so the view's renderer exists when the caller looks it up.
        /// </summary>
        static T Show<T>(AndroidDevice device, T view) where T : View
        {
            device.MainThread.Send(() => Application.Current.MainPage.Navigation.PushAsync(new ContentPage { Content = new StackLayout { Children = { view } } }));
            device.WaitIdle();
            return view;
        }

        [Fact]
        public void DateDialogOkSetsTheDateAndRaisesOkClicked()
        {
            using (var device = TestEnvironment.Launch())
            {
                var picker = Show(device, new DateTimePicker { DateTime = new DateTime(2024, 1, 2, 9, 30, 0) });
                var changed = 0;
                picker.DateTimeChanged += (s, e) => changed++;

                // The picker is tapped by the text it shows, which opens the date dialog; OK there
                // changes only the date, keeps the 9:30 time of day and raises DateTimeChanged
                // once.
                device.Tap("2024-01-02");
                device.SetDate(new DateTime(2024, 3, 5));
                device.Answer("OK");

                Assert.IsType<CustomDatePickerRenderer>(device.Screen.GetRenderer(picker.datePicker));
                Assert.Equal(new DateTime(2024, 3, 5, 9, 30, 0), picker.DateTime);
                Assert.Equal(1, changed);
                Assert.False(picker.datePicker.IsFocused);
                device.Answer("Cancel"); // the time dialog that the date's OK opens
                Assert.Empty(device.Dialogs);
            }
        }

        [Fact]
        public void WebViewGetsWideViewportAndOverviewMode()
        {
            using (var device = TestEnvironment.Launch())
            {
                var web = Show(device, new WebView { Source = "http://127.0.0.1/" });
                // GetRenderer returns the renderer the platform created, so this also checks that
                // WebView is mapped to the custom renderer.
                var renderer = Assert.IsType<CustomWebViewRenderer>(device.Screen.GetRenderer(web));
                Assert.True(renderer.Control.Settings.UseWideViewPort);
                Assert.True(renderer.Control.Settings.LoadWithOverviewMode);
            }
        }

        [Fact]
        public void KeyboardHelperHidesTheKeyboardAndClearsFocus()
        {
            using (var device = TestEnvironment.Launch())
            {
                var entry = Show(device, new Entry { Placeholder = "name" });
                // The entry sits in the StackLayout that Show puts in a ContentPage, so
                // Parent.Parent is that page; pressing Enter raises Completed, which calls
                // HideKeyboard.
                entry.Completed += (s, e) => ((Page)entry.Parent.Parent).HideKeyboard();
                device.Type("name", "a");
                Assert.True(device.KeyboardShown);

                device.Enter("name");

                Assert.False(device.KeyboardShown);
                Assert.False(entry.IsFocused);
            }
        }

        [Fact]
        public void MapMarkersShareOneNativeIconPerId()
        {
            using (var device = TestEnvironment.Launch())
            {
                var map = Show(device, new Map());
                device.MainThread.Send(() =>
                {
                    // All three pins are red, two share the id "port" and the third has another
                    // id, so a shared icon can only come from the id.
                    foreach (var id in new[] { "port", "port", "" })
                        map.Pins.Add(new Pin { Label = id, Icon = BitmapDescriptorFactory.DefaultMarker(Color.Red, id) });
                });

                var markers = ((Xamarin.Forms.GoogleMaps.Android.MapRenderer)device.Screen.GetRenderer(map)).Control.Markers;
                Assert.Equal(3, markers.Count);
                Assert.Same(markers[0].Icon, markers[1].Icon);
                Assert.NotSame(markers[0].Icon, markers[2].Icon);
            }
        }

        [Fact]
        public void BitmapCacheKeyIsTheIdAlone()
        {
            var factory = new CachingNativeBitmapDescriptorFactory();
            var red = factory.ToNative(BitmapDescriptorFactory.DefaultMarker(Color.Red, "a"));

            // With an id the colour is left out of the key: a blue "a" gets the red "a"'s native
            // icon, while a red "b" gets its own.
            Assert.Same(red, factory.ToNative(BitmapDescriptorFactory.DefaultMarker(Color.Blue, "a")));
            Assert.NotSame(red, factory.ToNative(BitmapDescriptorFactory.DefaultMarker(Color.Red, "b")));
            // A default marker without an id is keyed by its colour, as the storm pins are.
            Assert.Same(factory.ToNative(BitmapDescriptorFactory.DefaultMarker(Color.Red)), factory.ToNative(BitmapDescriptorFactory.DefaultMarker(Color.Red)));
            Assert.NotSame(factory.ToNative(BitmapDescriptorFactory.DefaultMarker(Color.Red)), factory.ToNative(BitmapDescriptorFactory.DefaultMarker(Color.Green)));
            var noId = BitmapDescriptorFactory.FromView(new Label());
            // A descriptor built from a view is not cached, so each call makes a new native icon.
            Assert.NotSame(factory.ToNative(noId), factory.ToNative(noId));
        }

        static bool WaitUntil(Func<bool> condition, int seconds)
        {
            // Polls every 100 ms until the deadline, checking before each sleep, and returns false
            // if the condition never held; 5 seconds give about 50 checks.
            for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(100))
                if (condition())
                    return true;
            return false;
        }

        static bool CrashLogHas(string text) =>
            File.Exists(TestEnvironment.Server.CrashLogPath) && File.ReadAllText(TestEnvironment.Server.CrashLogPath).Contains(text);

        /// <summary>The report is in the encrypted queue file, or the sender has already delivered it.</summary>
        static bool Reported(string text)
        {
            // && binds tighter than ||: the queue file counts only if it exists and, decrypted
            // with the default key, holds the text; otherwise the server's crash log decides.
            var path = FileManager.GetFilePath("CRASH_REPORT.dat");
            return File.Exists(path) && CryptoManager.GetInstance().DecryptByDefaultKey(FileManager.ReadFile(path)).Contains(text) || CrashLogHas(text);
        }

        /// <summary>
        /// Kept out of line so the faulted task is unreachable once this method returns; waiting on
        /// the wait handle, unlike Wait, does not observe the exception, so it is raised as
        /// unobserved when the GC finalizes the task.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void LeaveFaultedTask(string message)
        {
            var task = Task.Run(() => throw new InvalidOperationException(message));
            ((IAsyncResult)task).AsyncWaitHandle.WaitOne();
        }

        [Fact]
        public void UnobservedAndUnhandledExceptionsReachTheCrashQueue()
        {
            using (var device = TestEnvironment.Launch())
            {
                var unobserved = "unobserved-" + Guid.NewGuid().ToString("N");
                var unhandled = "unhandled-" + Guid.NewGuid().ToString("N");

                LeaveFaultedTask(unobserved);
                // An exception thrown by an action posted to the main thread is unhandled; it must
                // reach the queue too, and the activity must be finishing afterwards.
                device.MainThread.Post(() => throw new InvalidOperationException(unhandled));
                device.WaitIdle();

                Assert.True(WaitUntil(() =>
                {
                    // Collecting inside the poll lets the faulted task be finalized, which is when
                    // its exception is reported as unobserved.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    return Reported(unobserved);
                }, 10));
                Assert.True(Reported(unhandled));
                Assert.True(device.Activity.IsFinishing);
            }
        }

        /// <summary>A process of its own for the core assembly: its statics start afresh, as after a restart.</summary>
        sealed class AppProcess : AssemblyLoadContext
        {
            /// <summary>
            /// The core assembly loaded anew in this context; its types and statics are separate
            /// from the copy the tests themselves use.
            /// </summary>
            readonly System.Reflection.Assembly core;

            /// <summary>
            /// Collectible, so the context can be unloaded once nothing holds it; AppInfo.Init runs
            /// on the fresh copy before any other call.
            /// </summary>
            public AppProcess() : base(isCollectible: true)
            {
                core = LoadFromAssemblyPath(typeof(CrashReportManager).Assembly.Location);
                Call("AppInfo", "Init");
            }

            /// <summary>
            /// A request for the core assembly's name resolves to the copy loaded here; null for
            /// any other name leaves it to the default context.
            /// </summary>
            protected override System.Reflection.Assembly Load(System.Reflection.AssemblyName name) =>
                name.Name == core?.GetName().Name ? core : null;

            /// <summary>
            /// Calls a public static method in DistanceMobileCore by name, choosing the overload by
            /// the arguments' runtime types; no argument may be null, since GetType is called on
            /// each.
            /// </summary>
            public object Call(string type, string method, params object[] args) =>
                core.GetType("DistanceMobileCore." + type).GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(null, args);
        }

        [Fact]
        public async Task UnsentCrashReportIsSentAfterARestart()
        {
            var message = "kept-" + Guid.NewGuid().ToString("N");
            // HOME and DISTANCE_SERVER are saved here and put back in finally, because the test
            // changes both for the whole process.
            var home = Environment.GetEnvironmentVariable("HOME");
            var server = Environment.GetEnvironmentVariable("DISTANCE_SERVER");
            try
            {
                using (var device = TestEnvironment.Launch())
                {
                    // A directory named after the message gives this test its own files, and the
                    // server address is one where the send fails, as the check that the crash log
                    // lacks the message shows.
                    Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Path.Combine(home, "restart-" + message)).FullName);
                    Environment.SetEnvironmentVariable("DISTANCE_SERVER", "http://127.0.0.1:9");
                    // On the thread pool, as MainActivity starts the sender (awaited, not waited on, so it
                    // does not run inline here): its endless loop begun on the main thread would keep the
                    // device busy for good, and on the test's thread xUnit would wait for it.
                    await Task.Run(() => new AppProcess().Call("CrashReportManager", "SendReport", new InvalidOperationException(message), "Android"));
                    Thread.Sleep(500);
                    Assert.False(CrashLogHas(message));

                    // The next start's first report joins the stored one, and each is queued once.
                    var next = new AppProcess();
                    await Task.Run(() => next.Call("CrashReportManager", "SendReport", new InvalidOperationException("next-" + message), "Android"));
                    var crypto = next.Call("CryptoManager", "GetInstance");
                    int[] Counts()
                    {
                        try
                        {
                            var queue = (string)crypto.GetType().GetMethod("DecryptByDefaultKey").Invoke(crypto, new object[] { FileManager.ReadFile(FileManager.GetFilePath("CRASH_REPORT.dat")) });
                            // Counts each message by splitting on it: n occurrences give n + 1
                            // parts. The first pattern starts with a quote so it is not also found
                            // inside "next-" followed by the message.
                            return new[] { "\"" + message, "next-" + message }.Select(m => queue.Split(m).Length - 1).ToArray();
                        }
                        catch (Exception)
                        {
                            return null; // read while the sender writes it
                        }
                    }
                    // The sender holds a report it is sending outside the file until the send fails.
                    Assert.True(WaitUntil(() => Counts()?.SequenceEqual(new[] { 1, 1 }) == true, 5), string.Join(",", Counts() ?? new int[0]));

                    // With the real server address back, StartSendServer in a new context must
                    // deliver the queued report to the crash log.
                    Environment.SetEnvironmentVariable("DISTANCE_SERVER", server);
                    await Task.Run(() => new AppProcess().Call("CrashReportManager", "StartSendServer"));

                    Assert.True(WaitUntil(() => CrashLogHas(message), 5));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Environment.SetEnvironmentVariable("DISTANCE_SERVER", server);
            }
        }
    }
}
