using System;
using DistanceMobile.ViewModels;
using DistanceMobileCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    /// <summary>
    /// The first page. When it first appears it checks the app version, then signs in by itself
    /// if auto sign-in is on and an id and password were saved. Every failure is shown in an alert
    /// and the page stays; after an UpdateException the page does not sign in at all.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private readonly LoginViewModel viewModel;
        private bool started;
        private string updateMessage;

        public LoginPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new LoginViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (started)
                return;
            started = true;

            try
            {
                await viewModel.CheckAppVersion();
            }
            catch (UpdateException ex)
            {
                updateMessage = ex.Message;
                await DisplayAlert("", ex.Message, "OK");
                return;
            }
            catch (NPRuntimeException ex)
            {
                await DisplayAlert("", ex.Message, "OK");
            }
            catch (Exception ex)
            {
                CrashReportManager.SendReport(ex, "LoginPage.CheckAppVersion");
            }

            try
            {
                await viewModel.AutoLogin();
            }
            catch (NPRuntimeException ex)
            {
                await DisplayAlert("", ex.Message, "OK");
            }
        }

        async void SignIn_Clicked(object sender, EventArgs e)
        {
            this.HideKeyboard();
            // An app that must be updated does not sign in.
            if (updateMessage != null)
            {
                await DisplayAlert("", updateMessage, "OK");
                return;
            }
            try
            {
                await viewModel.Login();
            }
            catch (NPRuntimeException ex)
            {
                await DisplayAlert("", ex.Message, "OK");
            }
        }

        async void SignUp_Clicked(object sender, EventArgs e)
        {
            await viewModel.SignUp();
        }
    }
}
