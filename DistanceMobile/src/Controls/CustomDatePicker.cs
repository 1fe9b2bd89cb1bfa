using System;
using Xamarin.Forms;

namespace DistanceMobile.Controls
{
    /// <summary>
    /// A DatePicker that tells when its dialog was confirmed with OK. The Android renderer
    /// (CustomDatePickerRenderer) calls InvokeOkClicked from the dialog's positive button.
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
        public event EventHandler OkClicked;

        public void InvokeOkClicked(object sender, EventArgs e)
        {
            OkClicked?.Invoke(sender, e);
        }
    }
}
