using System;
using DistanceMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    /// <summary>
    /// The estimation tab. MainPage calls LoadData when the tab is chosen; it runs again on
    /// appearing, so the figures are those of the data store after the bunker, analyzer or report
    /// page has replaced them.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstimationPage : ContentPage
    {
        private readonly EstimationViewModel viewModel;

        public EstimationPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new EstimationViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadData();
        }

        public void LoadData()
        {
            viewModel.LoadData();
        }

        void OnRevenueEntered(object sender, EventArgs e)
        {
            viewModel.SetIsLumpsumRevenue();
        }

        async void OnBunkerInfoClicked(object sender, EventArgs e)
        {
            await viewModel.ShowBunkerInfo();
        }

        async void OnAnalyzerClicked(object sender, EventArgs e)
        {
            await viewModel.ShowEstimationAnalyzer();
        }

        async void OnReportClicked(object sender, EventArgs e)
        {
            await viewModel.ShowReport();
        }

        void OnClearClicked(object sender, EventArgs e)
        {
            viewModel.Clear();
        }
    }
}
