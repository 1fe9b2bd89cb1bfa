/*
 * Code-behind for a report page. It sets a new ReportViewModel as its own binding context and
 * reloads that model's data each time the page appears. Button taps are routed either to the view
 * model or to the REPORTCONTROL sheet. Sharing sends the view model's export text through the
 * platform share dialog, then closes the sheet.
 */
using System;

using DistanceMobileCore.Types;

using DistanceMobile.Types;
using DistanceMobile.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        /// <summary>
        /// The "as" cast gives null if BindingContext holds another type, and the handlers below
        /// rely on it staying a ReportViewModel.
        /// </summary>
        private ReportViewModel ViewModel => BindingContext as ReportViewModel;

        public ReportPage()
        {
            InitializeComponent();
            BindingContext = new ReportViewModel();
        }

        /// <summary>
        /// The analyzer's Apply replaces the data store's estimate, so the figures are taken again
        /// each time the page shows.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.LoadData();
        }
        
        private async void TappedCloseButton(object sender, EventArgs e)
        {
            // This handler toggles the sheet: it closes an open sheet and opens a closed one.
            if (this.REPORTCONTROL.IsOpen)
            {
                await this.REPORTCONTROL.CloseSheet();
            }
            else
            {
                await this.REPORTCONTROL.OpenSheet();
            }
        }

        private async void TappedAnalyzeButton(object sender, EventArgs e)
        {
            await this.ViewModel.ShowEstimationAnalyzer();
        }

        private async void TappedReportShareButton(object sender, EventArgs e)
        {
            var message = this.ViewModel.GetExportString();
            await Share.RequestAsync(new ShareTextRequest()
            {
                Text = message,
                Title = gw.boy(21146)
            }
            );

            // The sheet closes only after the awaited share request completes.
            await this.REPORTCONTROL.CloseSheet();
        }
    }
}
