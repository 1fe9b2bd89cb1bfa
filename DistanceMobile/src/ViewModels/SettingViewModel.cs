/*
 * Backs a settings screen: the constructor builds a fixed list of titled rows grouped by section,
 * and Load reads the settings object and copies its values into each row's text and toggle state.
 * Each change method sets or flips one boolean. When the value actually changes, SaveChanged
 * clamps the default speeds, saves, and refreshes every row from the settings object. Rows are
 * looked up by exact title, so the titles in the constructor and in the refresh methods must
 * match, or Find returns null and the assignment throws. Other members open external pages, show
 * an embedded license text, or sign out to the login page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using DistanceMobile.Types;
using DistanceMobile.Views;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DistanceMobile.ViewModels
{
    public class SettingViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts out as the settings object held by the shared DataStore; every refresh and save
        /// below goes through this field via Setting.
        /// </summary>
        private Settings _setting = BaseViewModel.DataStore.Setting;
        /// <summary>
        /// The empty list created here is replaced in the constructor, which is the only place a
        /// readonly field may be reassigned.
        /// </summary>
        private readonly List<SettingViewItem> _items = new List<SettingViewItem>();
        
        public Settings Setting
        {
            get => _setting;
            set => SetProperty(ref _setting, value);
        }
        
        public List<SettingViewItem> Items => _items;

        public SettingViewModel()
        {
            Title = "Setting";
            // The last text argument is only a placeholder until Load overwrites it. The four rows
            // with extra arguments are exactly the four that LoadSettingsToggle later gives a
            // toggle state. Rows with null content are actions or static information.
            _items = new List<SettingViewItem>
            {
                new SettingViewItem("Environment Setting", "Date format", "is the combination of date and time format.", "yyyy-MM-dd HH:mm"),
                new SettingViewItem("Environment Setting", "Time format", "", "Hours"),
                new SettingViewItem("Environment Setting", "Currency", "", "USD"),
                new SettingViewItem("Environment Setting", "Default speed", "is a default speed of the ship while computing the distance.", "In Ballast(14.00) / Laden(13.00)"),

                new SettingViewItem("Google Maps Setting", "Typhoon", "An icon of Typhoon is shown as on the map.", "true", true, false),
                new SettingViewItem("Google Maps Setting", "ChangeMapType", "", "Hybrid"),
                new SettingViewItem("Google Maps Setting", "AntiPiracy", "", "Africa"),
                new SettingViewItem("Google Maps Setting", "Hide bypass option", "This will show a button for removing marked bypass channel on the map.", "true", true, false),
                new SettingViewItem("Google Maps Setting", "MoveToMap after GetDistance", "The map will be moved automatically after getting the distance.", "false", true, false),

                new SettingViewItem("Account Setting", "Auto Sign In", "Automatically sign in when launching the app.", "true", true, false),
                new SettingViewItem("Account Setting", "Sign Out", "", null),

                new SettingViewItem("Misc.", "Allowed Canal", "Allowed crossing", null),
                new SettingViewItem("Misc.", "Suez Canal", "99 km(long channel, one way, 64 km / minute)", null),
                new SettingViewItem("Misc.", "Panama Canal", "82 km(short channel, both ways, 9 km / minute)", null),
                new SettingViewItem("Misc.", "Kiel Canal", "98 km(long channel, one way, 64 km / minute)", null),
                new SettingViewItem("Misc.", "User Guide", "", null),
                new SettingViewItem("Misc.", "User Agreement", "", null),
                new SettingViewItem("Misc.", "Privacy Policy", "", null),
                new SettingViewItem("Misc.", "Open Source Licenses", "", null),
                new SettingViewItem("Misc.", "Version", AppInfo.AppVersionMajor.ToString(), null)
            };
        }
        
        /// <summary>
        /// Settings are loaded before the rows are filled, so the rows show the stored values
        /// rather than the in-memory ones.
        /// </summary>
        public void Load()
        {
            _setting.LoadSettings();
            LoadSettingsDetail();
            LoadSettingsToggle();
        }
        
        /// <summary>
        /// The tab is switched while MainPage is still current, because the next line replaces the
        /// main page with the login page.
        /// </summary>
        public void SignOut()
        {
            LoginManager.InitUserInfo();
            if (Application.Current.MainPage is MainPage mainPage)
            {
                mainPage.SwitchTab(MainPageTabType.PortRotation);
            }
            Navigation.ChangeMainPage<LoginViewModel>();
        }

        private void LoadSettingsDetail()
        {
            // The row shows the current time rendered with the configured pattern, not the pattern
            // itself; the es-ES culture sets the separators and any month or day names.
            Items.Find(e => e.Title == "Date format").Content = DateTime.Now.ToString(Setting.DateType, new CultureInfo("es-ES"));
            Items.Find(e => e.Title == "Time format").Content = Setting.TimeUnitType.ToString();
            Items.Find(e => e.Title == "Currency").Content = Setting.CurrencyType.ToString();
            Items.Find(e => e.Title == "Default speed").Content = $"In Ballast({Setting.DefaultBallastSpeed}) / Laden({Setting.DefaultLadenSpeed})";
            Items.Find(e => e.Title == "AntiPiracy").Content = Setting.AntiPiracy.ConvertText();

            Items.Find(e => e.Title == "Typhoon").Content = Setting.IsShowTyphoon ? "true" : "false";
            Items.Find(e => e.Title == "Hide bypass option").Content = Setting.IsShowBypassOption ? "true" : "false";
            // These two rows show a full sentence describing the current choice instead of true or
            // false.
            Items.Find(e => e.Title == "MoveToMap after GetDistance").Content = Setting.IsMoveToMapAfterGetDistance ? "The map will be moved automatically after getting the distance." : "The map will not move automatically after getting the distance.";
            Items.Find(e => e.Title == "Auto Sign In").Content = Setting.IsAutoSignIn ? "Automatically sign in when launching the app." : "Sign in is required every time the app is launched.";

            // The allowed canals are joined with commas. For example, with Suez off and Panama and
            // Kiel on, the first step gives "", the second gives "Panama Canal", and the third
            // appends ", Kiel Canal". If no canal is allowed, the row is empty.
            var temp = Setting.IsSuezAllowed ? "Suez Canal" : "";
            temp += Setting.IsPanamaAllowed ? string.IsNullOrWhiteSpace(temp) ? "Panama Canal" : ", Panama Canal" : "";
            temp += Setting.IsKielAllowed ? string.IsNullOrWhiteSpace(temp) ? "Kiel Canal" : ", Kiel Canal" : "";
            Items.Find(e => e.Title == "Allowed Canal").Content = temp;
        }

        private void LoadSettingsToggle()
        {
            Items.Find(e => e.Title == "Typhoon").IsToggled = Setting.IsShowTyphoon;
            Items.Find(e => e.Title == "Hide bypass option").IsToggled = Setting.IsShowBypassOption;
            Items.Find(e => e.Title == "MoveToMap after GetDistance").IsToggled = Setting.IsMoveToMapAfterGetDistance;
            Items.Find(e => e.Title == "Auto Sign In").IsToggled = Setting.IsAutoSignIn;
        }
        
        public async Task ChangeShowTyphoon(bool? value = null)
        {
            var temp = Setting.IsShowTyphoon;
            // Comparing a bool? with a bool: a null argument never equals the current value, so
            // calling with no argument always flips it. A non-null argument only takes effect when
            // it differs from the current value.
            if (value != temp)
            {
                Setting.IsShowTyphoon = value ?? !Setting.IsShowTyphoon;
                await SaveChanged();
                // The flag is raised only after the save has completed, and only typhoon
                // visibility sets it.
                MapViewModel.IsMapDataChanged = true;
            }
        }

        /// <summary>
        /// This method is not async and hands back SaveChanged's task directly, or a completed task
        /// when nothing changed.
        /// </summary>
        public Task ChangeShowBypassOption(bool? value = null)
        {
            var temp = Setting.IsShowBypassOption;
            if (value != temp)
            {
                Setting.IsShowBypassOption = value ?? !Setting.IsShowBypassOption;
                return SaveChanged();
            }
            
            return Task.CompletedTask;
        }

        public Task ChangeMoveToMapAfterGetDistance(bool? value = null)
        {
            var temp = Setting.IsMoveToMapAfterGetDistance;
            if (value != temp)
            {
                Setting.IsMoveToMapAfterGetDistance = value ?? !Setting.IsMoveToMapAfterGetDistance;
                return SaveChanged();
            }
            
            return Task.CompletedTask;
        }

        public Task ChangeAutoSignIn(bool? value = null)
        {
            var temp = Setting.IsAutoSignIn;
            if (value != temp)
            {
                Setting.IsAutoSignIn = value ?? !Setting.IsAutoSignIn;
                return SaveChanged();
            }
            
            return Task.CompletedTask;
        }
        
        public Task ShowUserGuide()
        {
            return Browser.OpenAsync("https://app.example/db/manual_move");
        }

        public Task ShowUserAgreement()
        {
            // The same page type receives a URL here, while ShowOpenSource passes it raw text
            // instead.
            return Navigation.NavigateToAsync<ViewViewModel>("https://app.example/db/terms_service");
        }

        public Task ShowPrivacyPolicy()
        {
            return Navigation.NavigateToAsync<ViewViewModel>("https://app.example/db/privacy_policy");
        }

        public async Task ShowOpenSource()
        {
            var openSourceText = "";
            var assembly = typeof(SettingViewModel).GetTypeInfo().Assembly;
            // The resource name must match the embedded file exactly; if no resource has that
            // name, the stream is null and the StreamReader constructor throws.
            using (var sr = new System.IO.StreamReader(assembly.GetManifestResourceStream("DistanceMobile.Assets.OpenSource.txt")))
            {
                openSourceText = sr.ReadToEnd();
            }

            await Navigation.NavigateToAsync<ViewViewModel>(openSourceText);
        }
        
        /// <summary>
        /// The speeds are clamped before saving so that stored values are at least 1. The rows are
        /// refreshed afterward so the screen shows what was saved.
        /// </summary>
        public async Task SaveChanged()
        {
            DefaultSpeedCheck();
            await Setting.SaveSettings();
            LoadSettingsDetail();
            LoadSettingsToggle();
        }

        // Prevent user from putting wrong value 
        private void DefaultSpeedCheck()
        {
            // For example, a ballast speed of 0 or -3 becomes 1.0, while 14.5 stays unchanged;
            // there is no upper limit.
            Setting.DefaultBallastSpeed = Math.Max(Setting.DefaultBallastSpeed, 1.0f);
            Setting.DefaultLadenSpeed = Math.Max(Setting.DefaultLadenSpeed, 1.0f);
        }
    }
}
