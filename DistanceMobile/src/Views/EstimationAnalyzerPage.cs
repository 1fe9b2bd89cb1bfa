/*
 * A page that builds its own view model, binds to it, passes the appearing event on to it, and
 * runs its Apply from the apply handler, showing any NPRuntimeException as a short toast.
 */
using System;
using DistanceMobileCore;
using DistanceMobileCore.Consts;
using DistanceMobile.Services;
using DistanceMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Core;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstimationAnalyzerPage : ContentPage
    {
        private readonly EstimationAnalyzerViewModel viewModel;

        public EstimationAnalyzerPage()
        {
            InitializeComponent();
            // One instance serves as both the binding context and the field, so the bindings and
            // both handlers act on the same state.
            BindingContext = viewModel = new EstimationAnalyzerViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.OnAppearing();
        }

        /// <summary>
        /// An input out of range shows its message and leaves the user on the page.
        /// </summary>
        async void OnApplyClicked(object sender, EventArgs args)
        {
            try
            {
                await viewModel.Apply();
            }
            catch (NPRuntimeException e)
            {
                // The exception text goes through Messages.Get before display, and the toast lasts
                // 1000 ms.
                await Application.Current.MainPage.DisplayToastAsync(Messages.Get(e.Message), 1000);
            }
        }
    }
}
