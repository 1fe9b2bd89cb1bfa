/*
 * Manages the port rotation page's add-port limit and its numeric input popup. AddPort refuses to
 * add once the list holds 20 items, and otherwise runs the view model's add command.
 * InitNumericInput sets up the popup's title, range, start value and optional checkbox, opens it,
 * focuses the editor and waits until the popup closes. It then returns the edited value only when
 * the `_getInput` flag is set, and clears that flag afterwards.
 */
using System;
using System.Threading.Tasks;
using DistanceMobileCore;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    public partial class PortRotationPage : ContentPage
    {
        private async void AddPort()
        {
            // With 19 items one more may be added; at 20 the action sheet is shown instead.
            if (_viewModel.Items.Count >= 20)
            {
                // The message and button texts are hidden and come out empty; an alert refuses an
                // empty button (ArgumentNullException), a one-button sheet shows it blank.
                await DisplayActionSheet(DistanceMobileCore.Consts.Messages.Get(gw.boy(8736)), gw.boy(8754), null);
                return;
            }
            _viewModel.AddItemCommand.Execute(null);
        }

        public async Task<string> InitNumericInput(string title, double min = 0d, double max = 20000d, double val = 0,
            string label = null, bool hideCheckBox = true)
        {
            popupTitleLabel.Text = title;

            popupValueEdit.MinValue = (decimal) min;
            popupValueEdit.MaxValue = (decimal) max;
            popupValueEdit.Value = (decimal) val;

            // The checkbox is shown and unchecked only when a label is given; the finally block
            // hides it again after each call.
            if (!string.IsNullOrEmpty(label))
            {
                popupCheckEdit.IsChecked = false;
                popupCheckEdit.IsVisible = true;
                popupCheckEdit.Label = label;
            }

            popup.IsOpen = true;

            // On Android the editor is unfocused and refocused 10 ms later on the main thread.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Device.InvokeOnMainThreadAsync(new Func<Task>(RefocusEditor));
            }
            else
            {
                popupValueEdit.Focus();
            }

            // Polls every 100 ms until the popup closes, so the caller receives the value only
            // after the popup has been dismissed.
            while (popup.IsOpen)
            {
                await Task.Delay(100);
            }

            // The return value is read before the finally block clears `_getInput`, so the next
            // call starts with the flag false.
            try
            {
                // A null editor value yields null even when input was accepted.
                return _getInput ? popupValueEdit.Value?.ToString() : null;
            }
            finally
            {
                popupCheckEdit.IsVisible = false;
                _getInput = false;
            }
        }

        private async Task RefocusEditor()
        {
            popupValueEdit.Unfocus();
            await Task.Delay(10);
            popupValueEdit.Focus();
        }

        private async Task CloseSheet()
        {
            await menuSheet.CloseSheet();
        }
    }
}
