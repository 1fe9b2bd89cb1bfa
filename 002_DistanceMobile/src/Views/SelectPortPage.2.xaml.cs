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
                await air.CheckPortRps();
            }
            catch
            {
                // Any exception from the check counts as a failure; the page itself is not faulted
                // by it.
                checkFailed = true;
            }

            if (checkFailed)
            {
                // The alert is awaited first, so going back happens only after the user dismisses
                // it.
                await Application.Current.MainPage
                    .DisplayAlert("MessageConfirm",
                    DistanceMobileCore.Consts.Messages.Get("SAVE_RPS"), "Yes");

                await air.GoBackAsync();
            }

            aji(ais.Text);
        }

        async void RefocusSearchEdit()
        {
            ais.Unfocus();

            // The 250 ms pause lets the unfocus complete before focus is requested again, so the
            // field gets a fresh focus.
            await Task.Delay(250);

            ais.Focus();
        }

        async void RefocusSecondSearchEdit()
        {
            aiv.Unfocus();

            await Task.Delay(250);

            aiv.Focus();
        }

        async void RefocusLatitudeEdit()
        {
            aiz.Unfocus();

            await Task.Delay(250);

            aiz.Focus();
        }

        async void RefocusSearchEditIfNotSaved()
        {
            ais.Unfocus();

            await Task.Delay(250);

            // Once saved, focus is not returned and the field stays unfocused.
            if (!air.IsSaved)
            {
                ais.Focus();
            }
        }

        async void RestoreLatitudeFocus()
        {
            aiz.Unfocus();

            await Task.Delay(250);

            aiz.Focus();
        }
    }
}
