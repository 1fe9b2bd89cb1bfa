using System;
using DistanceMobile.ViewModels;
using DistanceMobileCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    /// <summary>
    /// The sign-up form. The fields are checked before anything is sent; the server's answer is
    /// shown, and a successful sign-up goes back to the login page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage : ContentPage
    {
        private readonly SignUpViewModel viewModel;

        public SignUpPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SignUpViewModel { Title = "Sign Up" };
        }

        async void SignUp_Clicked(object sender, EventArgs e)
        {
            var errors = viewModel.Validate();
            if (errors.Count > 0)
            {
                await DisplayAlert("", string.Join("\n", errors), "OK");
                return;
            }

            string answer;
            viewModel.IsBusy = true;
            try
            {
                answer = await viewModel.SignUp();
            }
            catch (NPRuntimeException ex)
            {
                await DisplayAlert("", ex.Message, "OK");
                return;
            }
            finally
            {
                viewModel.IsBusy = false;
            }

            await DisplayAlert("", answer, "OK");
            await BaseViewModel.Navigation.GoBackAsync();
        }
    }
}
