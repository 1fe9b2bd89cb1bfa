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
        public EstimationAnalyzerPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                await bsl.Apply();
            }
            catch (NPRuntimeException e)
            {
                await Application.Current.MainPage.DisplayToastAsync(Messages.Get(e.Message), 1000);
            }
        }
    }
}
