/*
 * Builds the application object: sets shared app version info, initializes the UI control
 * libraries, registers the data and navigation services with DependencyService, sets a culture
 * default, loads the XAML and opens a login page. All setup runs before InitializeComponent and
 * the first page are created, so it is in place when those run.
 */
using System;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.DataForm;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Navigation;
using DevExpress.XamarinForms.Popup;
using DistanceMobile.Services;
using DistanceMobile.ViewModels;
using DistanceMobileCore;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace DistanceMobile
{
    
    public partial class App : Application
    {
        public App()
        {
            AppInfo.Init();
            // Runs after AppInfo.Init, so the version values are written into an already
            // initialized AppInfo.
            InitializeAppVersion();
            
            DevExpress.XamarinForms.CollectionView.Initializer.Init();
            DevExpress.XamarinForms.DataGrid.Initializer.Init();
            DevExpress.XamarinForms.Editors.Initializer.Init();
            DevExpress.XamarinForms.Navigation.Initializer.Init();   
            DevExpress.XamarinForms.DataForm.Initializer.Init();
            DevExpress.XamarinForms.Popup.Initializer.Init();
            
            DependencyService.Register<DataStore>();
            DependencyService.Register<NavigationService>();
            // IKeyboardHelper is found from the platform's [assembly: Dependency] (the Android KeyboardHelper).

            new CommunityToolkitInitializer().Init();

            SetThreadCulture();

            InitializeComponent();

            // The login page is the root of a NavigationPage, so later pages can be pushed onto it
            // and popped back.
            MainPage = new NavigationPage(new Views.LoginPage());
        }
        
        private void SetThreadCulture()
        {
            // The default culture for new threads is set only when the current thread is already
            // en-US; a device in de-DE leaves the default untouched.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "en-US")
            {
               System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-US");
            }
        }
        
        private void InitializeAppVersion()
        {
            AppInfo.AppVersionMajor = 206030;

            AppInfo.AppVersionMinor = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor;
        }

        /// <summary>
        /// These lifecycle hooks are empty, so start, sleep and resume do no extra work.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
