// Issue 9 on the device stand-in: the settings tab (and the menu sheet's settings button), changing
// a setting, sign out, the viewer pages and sharing the app; plus the rules the settings rest on.
// TestEnvironment.Launch starts each test from the default settings.
using System;
using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using DistanceMobile.Controls;
using DistanceMobile.Types;
using DistanceMobile.ViewModels;
using DistanceMobile.Views;
using DistanceMobileCore;
using Xamarin.Forms;
using Xunit;

namespace DistanceMobile.Tests
{
    public class SettingTests
    {
        /// <summary>
        /// This reads the DataStore's Settings on each use. Launch resets that same object's
        /// properties in place, so it stays valid after a relaunch.
        /// </summary>
        static Settings Setting => BaseViewModel.DataStore.Setting;

        /// <summary>Signs a new user in through the login page and opens the fourth (settings) tab.</summary>
        static async Task<AndroidDevice> LaunchOnSettingsTab()
        {
            // Signing in replaces the login page with MainPage, which the next line checks.
            var device = TestEnvironment.LaunchSignedIn();
            Assert.IsType<MainPage>(Application.Current.MainPage);
            // Tabs are indexed from zero, so 3 is the fourth tab.
            device.SelectTab(3);
            return device;
        }

        [Fact]
        public async Task SettingSee_TheTabAndTheMenuSheetButtonShowEverySetting()
        {
            using var device = await LaunchOnSettingsTab();
            var screen = device.Show();
            Assert.IsType<SettingPage>(device.CurrentPage);
            // The screen dump shows values in quotes. The first value is today's date in MM/dd/yy,
            // and the speeds read 14 in ballast and 13 laden.
            foreach (var text in new[] { "\"" + DateTime.Now.ToString("MM/dd/yy") + "\"", "\"Hours\"", "\"USD\"", "\"In Ballast(14) / Laden(13)\"",
                "\"Hybrid\"", "\"Africa\"", "\"Suez Canal, Panama Canal\"", "\"Automatically sign in when launching the app.\"",
                "\"The map will be moved automatically after getting the distance.\"", "\"Hide bypass option\"", "Switch \"on\"" })
                Assert.Contains(text, screen);

            // The menu sheet's settings button on the port rotation tab opens the same page there.
            var main = (MainPage)Application.Current.MainPage;
            // The tab is switched by setting CurrentPage on the main thread. WaitIdle lets the
            // page appear before anything looks for it.
            device.MainThread.Send(() => main.CurrentPage = main.Children[0]);
            device.WaitIdle();
            // OpenSheet is called directly on the named control of the first tab's page.
            device.MainThread.Send(() => ((PortRotationPage)device.CurrentPage).FindByName<MenuSheetControl>("menuSheet").OpenSheet());
            device.WaitIdle();
            device.Tap("設定");
            Assert.IsType<SettingPage>(device.CurrentPage);
            Assert.Contains("\"In Ballast(14) / Laden(13)\"", device.Show());

            // A change there shows on the settings tab when it shows again.
            device.Tap("Typhoon");
            device.MainThread.Send(() => main.CurrentPage = main.Children[3]);
            device.WaitIdle();
            // "\r" is removed so the check holds with either line ending; the Switch line follows
            // its Label line.
            Assert.Contains("Label \"Typhoon\"\n    Switch \"off\"", device.Show().Replace("\r", ""));
        }

        [Fact]
        public async Task SettingChange_IsSavedKeptAfterARestartAndUsed()
        {
            // There is no using here because the device is replaced mid-test; finally disposes
            // whichever device is current.
            var device = await LaunchOnSettingsTab();
            try
            {
                device.Tap("Auto Sign In");
                device.Tap("Default speed");
                // Both speeds are typed into the dialog's fields, and OK applies them.
                device.Type("numericEdit", "15");
                device.Type("ladenSpeedEdit", "11.5");
                device.Tap("OK");
                Assert.Contains("\"Sign in is required every time the app is launched.\"", device.Show());
                Assert.Contains("\"In Ballast(15) / Laden(11.5)\"", device.Show());
                // The value is stored in Application.Properties at once, as a boxed bool.
                Assert.Equal(false, Application.Current.Properties["IsAutoSignIn"]);

                // A new start has the defaults in memory; the saved values are read back at start,
                // so the app no longer signs in by itself, though the id and password are saved.
                device.MainThread.Send(() => { Setting.IsAutoSignIn = true; Setting.DefaultLadenSpeed = 13; });
                device.Dispose();
                device = AndroidDevice.Launch();
                // The login page shows because auto sign-in is now off.
                Assert.IsType<LoginPage>(device.CurrentPage);
                Assert.False(Setting.IsAutoSignIn);
                Assert.Equal(11.5, Setting.DefaultLadenSpeed);
            }
            finally
            {
                device.Dispose();
            }
        }

        [Fact]
        public async Task SettingSignOut_ClearsTheSavedIdAndGoesBackToTheLoginPage()
        {
            using (var device = await LaunchOnSettingsTab())
            {
                device.Tap("Sign Out");
                Assert.IsType<LoginPage>(device.CurrentPage);
                // Signing out swaps the root for a NavigationPage that holds the login page.
                Assert.IsType<NavigationPage>(Application.Current.MainPage);
            }
            // Auto sign-in is on, but there is no id and password left to sign in with.
            using (var device = AndroidDevice.Launch())
                Assert.IsType<LoginPage>(device.CurrentPage);
        }

        [Fact]
        public async Task SettingViewers_GuideInTheBrowserAgreementPrivacyAndLicencesInTheViewer()
        {
            using var device = await LaunchOnSettingsTab();
            device.Tap("User Guide");
            // The guide opens outside the app, and the device log records the address it opened.
            Assert.Contains("opened https://app.example/db/manual_move", device.Log);

            // Each row opens the in-app ViewPage at an address ending in the given name. Back
            // returns to settings before the next row.
            foreach (var (row, url) in new[] { ("User Agreement", "terms_service"), ("Privacy Policy", "privacy_policy") })
            {
                device.Tap(row);
                Assert.IsType<ViewPage>(device.CurrentPage);
                Assert.Contains("url=https://app.example/db/" + url, device.Show());
                device.Back();
            }

            device.Tap("Open Source Licenses");
            var web = ((ViewPage)device.CurrentPage).FindByName<WebView>("webView");
            // The licences come as inline HTML rather than an address, so the check looks for a
            // library name in it.
            Assert.Contains("Newtonsoft.Json", ((HtmlWebViewSource)web.Source).Html);
        }

        [Fact]
        public async Task SettingShareApp_SharesTheStoreLink()
        {
            using var device = await LaunchOnSettingsTab();
            device.Tap("btnShareApp");
            // The last log entry starting with "shared" is used, so earlier shares do not count.
            var shared = device.Log.Last(l => l.StartsWith("shared"));
            Assert.Contains("uri=\"https://drarorio.com\"", shared);
            // The shared text ends with the store link on its own line.
            Assert.EndsWith("\n" + Strings.PlayStoreUrl, shared);
        }

        [Fact]
        public void SettingRule_EverySettingRoundTripsThroughApplicationProperties()
        {
            using var device = TestEnvironment.Launch();
            // Every property gets an explicit value, so the round trip has something to carry.
            var saved = new Settings { DateType = "dd.MM.yyyy", TimeUnitType = DistanceMobileCore.Types.TimeUnitType.Days, CurrencyType = CurrencyType.EURO,
                IsShowTyphoon = false, IsShowBypassOption = false, IsMoveToMapAfterGetDistance = false, IsAutoSignIn = false,
                IsSuezAllowed = false, IsPanamaAllowed = false, IsKielAllowed = true, AntiPiracy = DistanceMobileCore.Types.AntiPiracy.None,
                DefaultBallastSpeed = 12.5, DefaultLadenSpeed = 10 };
            var loaded = new Settings();
            // SaveSettings returns a task that Send hands back, and Wait blocks until it is saved
            // before loading starts.
            device.MainThread.Send(() => saved.SaveSettings()).Wait();
            device.MainThread.Send(() => loaded.LoadSettings());
            // Every public property is compared by reflection, so a new property that is not saved
            // and loaded fails here unless its value happens to equal the fresh default.
            foreach (var property in typeof(Settings).GetProperties())
                Assert.Equal(property.GetValue(saved), property.GetValue(loaded));
        }

        [Fact]
        public void SettingRule_SpeedsUnderOneAreSavedAsOne()
        {
            using var device = TestEnvironment.Launch();
            device.MainThread.Send(() =>
            {
                Setting.DefaultBallastSpeed = 0.5;
                Setting.DefaultLadenSpeed = 0;
                // SaveChanged returns a task; Wait lets the asserts read what it stored.
                return new SettingViewModel().SaveChanged();
            }).Wait();
            // 0.5 and 0 are both saved as 1.0 (a double), the lowest speed allowed.
            Assert.Equal(1.0, Application.Current.Properties["DefaultBallastSpeed"]);
            Assert.Equal(1.0, Application.Current.Properties["DefaultLadenSpeed"]);
        }
    }
}
