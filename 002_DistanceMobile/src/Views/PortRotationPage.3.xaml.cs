using System;
using System.Threading.Tasks;
using DistanceMobileCore;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PortRotationPage : ContentPage
    {
        /// <summary>
        /// Refuses to add a port once the list holds twenty and shows a warning instead of adding.
        /// </summary>
        private async void AddPort()
        {
            if (bsr.Items.Count >= 20)
            {
                await DisplayAlert("", Consts.Messages.Get(gw.boy(8736)), gw.boy(8754));
                return;
            }
            bsr.AddItemCommand.Execute(null);
        }

        public async Task<string> InitNumericInput(string title, double min = 0d, double max = 20000d, double val = 0,
            string label = null, bool hideCheckBox = true)
        {
            wv.Text = title;

            ww.MinValue = (decimal) min;
            ww.MaxValue = (decimal) max;
            ww.Value = (decimal) val;

            // The checkbox is shown unchecked only when a label is given.
            if (!string.IsNullOrEmpty(label))
            {
                wx.IsChecked = false;
                wx.IsVisible = true;
                wx.Label = label;
            }

            wu.IsOpen = true;

            // On Android the editor is unfocused and refocused on the main thread after a short
            // delay.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Device.InvokeOnMainThreadAsync(new Func<Task>(RefocusEditor));
            }
            else
            {
                ww.Focus();
            }

            // Polls every 100 ms until the sheet closes, so the caller receives the value only
            // after the sheet has been dismissed.
            while (wu.IsOpen)
            {
                await Task.Delay(100);
            }

            try
            {
                // Returns null unless _getInput was set before closing. The finally block then
                // hides the checkbox and clears the flag so the next call starts fresh.
                return _getInput ? ww.Value?.ToString() : null;
            }
            finally
            {
                wx.IsVisible = false;
                _getInput = false;
            }
        }

        private async Task RefocusEditor()
        {
            ww.Unfocus();
            await Task.Delay(10);
            ww.Focus();
        }

        private async Task CloseSheet()
        {
            await wt.CloseSheet();
        }
    }
}
