/*
 * Checks the port state when the page appears and gives its search entries focus again. On
 * appearing, it awaits the view model's port check. If that check throws, it shows an alert and
 * awaits navigation back. The Find helpers and HistoryList remove focus from an entry, wait 250
 * ms, then focus it again.
 */
using System.Threading.Tasks;
using DevExpress.XamarinForms.Navigation;
using Xamarin.Forms;

namespace DistanceMobile.Views
{
    public partial class SelectPortPage : TabPage
    {
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            bool checkFailed = false;

            try
            {
                await viewModel.CheckPortRps();
            }
            catch
            {
                // Any exception counts as a failed check, and the exception itself is discarded.
                checkFailed = true;
            }

            if (checkFailed)
            {
                await Application.Current.MainPage
                    .DisplayAlert("MessageConfirm",
                    DistanceMobileCore.Consts.Messages.Get("SAVE_RPS"), "Yes");

                await viewModel.GoBackAsync();
            }

            // This still runs after GoBackAsync, so the port history is loaded from
            // PortTextEdit.Text even when the page is leaving.
            PortHistoryList(PortTextEdit.Text);
        }

        async void FindPort()
        {
            PortTextEdit.Unfocus();

            await Task.Delay(250);

            PortTextEdit.Focus();
        }

        async void FindWaterBody()
        {
            CountryTextEdit.Unfocus();

            await Task.Delay(250);

            CountryTextEdit.Focus();
        }

        async void FindCoordinate()
        {
            LatitudeDegreeDMSEdit.Unfocus();

            await Task.Delay(250);

            LatitudeDegreeDMSEdit.Focus();
        }

        async void HistoryList()
        {
            PortTextEdit.Unfocus();

            await Task.Delay(250);

            if (!viewModel.IsSaved)
            {
                PortTextEdit.Focus();
            }

            // The search is complete, so the keyboard goes down (focusing an entry brings it up).
            this.HideKeyboard();
        }
    }
}
