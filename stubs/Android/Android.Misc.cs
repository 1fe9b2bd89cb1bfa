// Stand-in for the small Android namespaces 003 names: Android.Provider (Settings.Secure),
// Android.Runtime (GeneratedEnumAttribute), Android.Widget (DatePicker), Android.Webkit (WebView),
// Android.Text, and AndroidX.AppCompat (AppCompatDelegate).
using System;
using System.IO;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// The device's secure settings. ANDROID_ID is a random 64-bit hex number made once per
            /// device (here: per home folder) and kept.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                    return null;
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".android_id");
                if (File.Exists(path))
                    return File.ReadAllText(path).Trim();
                var bytes = new byte[8];
                System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
                var id = Convert.ToHexString(bytes).ToLowerInvariant();
                File.WriteAllText(path, id);
                return id;
            }
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Widget
{
    /// <summary>The date wheel inside a DatePickerDialog. Month is 0-based, as on Android.</summary>
    public class DatePicker : Java.Lang.Object
    {
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }

        public DateTime DateTime => new DateTime(Year, Month + 1, DayOfMonth);

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            // Throws for a day that does not exist, as the wheel cannot show one.
            var date = new DateTime(year, month + 1, dayOfMonth);
            Year = date.Year;
            Month = date.Month - 1;
            DayOfMonth = date.Day;
        }
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public void LoadUrl(string url)
        {
            Url = url;
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
    }
}

namespace Android.Text
{
    /// <summary>Android.Text is named only by an alias in KeyboardHelper; this keeps the namespace.</summary>
    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
    }
}

namespace AndroidX.AppCompat.App
{
    public static class AppCompatDelegate
    {
        public const int ModeNightFollowSystem = -1;
        public const int ModeNightNo = 1;
        public const int ModeNightYes = 2;

        /// <summary>The app-wide night mode; Xamarin.Forms reads it as the requested theme.</summary>
        public static int DefaultNightMode { get; set; } = ModeNightFollowSystem;
    }

    public class AppCompatActivity : Android.App.Activity
    {
    }
}

namespace Android.Widget
{
    /// <summary>The text box a Xamarin.Forms picker or entry is drawn as.</summary>
    public class EditText : Android.Views.View
    {
    }
}
