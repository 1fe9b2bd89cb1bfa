// Stand-in for the run-time services the Xamarin.Forms Android platform gives Xamarin.Forms Core:
// IPlatformServices (main thread, timers, named sizes, native sizes), DeviceInfo, the system styles
// (ISystemResourcesProvider) and the Application.Properties store (IDeserializer), kept in a file in
// the personal folder ($HOME, read at each use) as on Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Dark only when DefaultNightMode is ModeNightYes; follow-system and the other modes give
        /// Light, whereas the Android platform reads the night bits of the current configuration's
        /// UI mode.
        /// </summary>
        public OSAppTheme RequestedTheme =>
            AndroidX.AppCompat.App.AppCompatDelegate.DefaultNightMode == AndroidX.AppCompat.App.AppCompatDelegate.ModeNightYes ? OSAppTheme.Dark : OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        /// <summary>Android's text sizes in sp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Fixed values: targetElementType and useOldSizes are ignored, while the Android
            // platform uses them, for example to size NamedSize.Default per element.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, unlike the Android platform, which resolves
        /// Android's named system colours.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (uri.IsFile)
                return Task.FromResult<Stream>(File.OpenRead(uri.LocalPath));
            return new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);
        }

        /// <summary>
        /// The store is a .isolated folder under the user profile, not the app's isolated storage
        /// as on Android.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".isolated"));

        public void OpenUriAction(Uri uri) => Screen.Current.OpenUri(uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Arm() => Looper.MainLooper.PostDelayed(() =>
            {
                if (callback())
                    Arm();
            }, interval);
            Arm();
        }

        public void QuitApplication() => Screen.Current.Activity?.Finish();

        /// <summary>
        /// Measures a native view the way its Android widget would: text by its length and font
        /// size, controls by their touch-target size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Sizes are estimated, not measured by native widgets: a 10-character label at font
            // size 14 is 10 * 14 * 0.55 = 77 wide, so with no width limit it is one line, 18.2
            // high; with a limit of 50 it is 50 wide and ceil(77 / 50) = 2 lines, 2 * 14 * 1.3 =
            // 36.4 high.
            double TextWidth(string text, double fontSize) => (text?.Length ?? 0) * fontSize * 0.55;
            double Fit(double want) => double.IsInfinity(widthConstraint) ? want : Math.Min(want, widthConstraint);

            Size size;
            switch (view)
            {
                case Label label:
                {
                    var text = label.Text ?? label.FormattedText?.ToString();
                    var width = TextWidth(text, label.FontSize);
                    var fit = Fit(width);
                    var lines = fit > 0 ? Math.Max(1, Math.Ceiling(width / fit)) : 1;
                    size = new Size(fit, lines * label.FontSize * 1.3);
                    break;
                }
                case Button button:
                    size = new Size(Fit(TextWidth(button.Text, button.FontSize) + 32), Math.Max(48, button.FontSize * 1.3 + 16));
                    break;
                case InputView _:
                case Picker _:
                case DatePicker _:
                case TimePicker _:
                    size = new Size(Fit(200), 48);
                    break;
                case Switch _:
                case CheckBox _:
                case ImageButton _:
                    size = new Size(48, 48);
                    break;
                case Image _:
                    size = new Size(24, 24);
                    break;
                default:
                    size = new Size(Fit(40), 40);
                    break;
            }
            return new SizeRequest(size, size);
        }

        /// <summary>Frames every 16 ms on the main thread while an animation runs.</summary>
        sealed class LooperTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer()
            {
                timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        sealed class FolderStorage : IIsolatedStorageFile
        {
            readonly string root;

            public FolderStorage(string root)
            {
                this.root = root;
                Directory.CreateDirectory(root);
            }

            string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }
    }

    /// <summary>A phone screen of 1080 x 1920 pixels at density 3.</summary>
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed values, whereas the Android platform reads them from the display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>The system text styles that Device.Styles names.</summary>
    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            Style TextStyle(double size, FontAttributes attributes = FontAttributes.None)
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
                style.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = attributes });
                return style;
            }

            return new ResourceDictionary
            {
                [Device.Styles.TitleStyleKey] = TextStyle(24, FontAttributes.Bold),
                [Device.Styles.SubtitleStyleKey] = TextStyle(16),
                [Device.Styles.BodyStyleKey] = TextStyle(16),
                [Device.Styles.CaptionStyleKey] = TextStyle(12),
                [Device.Styles.ListItemTextStyleKey] = TextStyle(16),
                [Device.Styles.ListItemDetailTextStyleKey] = TextStyle(14),
            };
        }
    }

    /// <summary>Keeps Application.Properties in PropertyStore.forms in the personal folder.</summary>
    internal sealed class PropertiesDeserializer : IDeserializer
    {
        static readonly object gate = new object();

        static string StorePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PropertyStore.forms");

        static DataContractSerializer Serializer() => new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            lock (gate)
            {
                var path = StorePath;
                if (!File.Exists(path))
                    return Task.FromResult<IDictionary<string, object>>(null);
                try
                {
                    using (var stream = File.OpenRead(path))
                        return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)Serializer().ReadObject(stream));
                }
                catch (Exception e) when (e is SerializationException || e is IOException)
                {
                    // A damaged store starts empty, as the Android platform does.
                    return Task.FromResult<IDictionary<string, object>>(null);
                }
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (gate)
            {
                var path = StorePath;
                var temp = path + ".tmp";
                using (var stream = File.Create(temp))
                    Serializer().WriteObject(stream, new Dictionary<string, object>(properties));
                File.Move(temp, path, true);
            }
            return Task.CompletedTask;
        }
    }
}
