/*
 * Handlers for the buttons on a port rotation row. Each handler finds the tapped item through
 * _PortItem and shows its current value in an edit prompt from _DisplayEdit. It then parses the
 * returned text as a double, writes the result back to the item and calls
 * _viewModel.OnValueChanged. Idle and working time are stored in days but edited in hours when the
 * setting says Hours. Weather is stored as a fraction and edited as a percentage. Weather and
 * speed edits also set MapViewModel.IsTotalDataChanged.
 */
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Popup;
using DistanceMobile.Extension;
using DistanceMobile.ViewModels;
using DistanceMobileCore.Consts;
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    public partial class PortRotationPage : ContentPage
    {
        /// <summary>
        /// Toggles the sheet named menuSheet: closes it when it is open, otherwise opens it.
        /// </summary>
        private async void OnLocaSelectorBtnClicked()
        {
            if (menuSheet.IsOpen)
                await menuSheet.CloseSheet();
            else
                await menuSheet.OpenSheet();
        }
        private async void OnPortQueueBtnClicked(object p)
        {
            // OnValueChanged runs only after the awaited edit finishes, so the change notice
            // reflects the edited port.
            await _viewModel.EditPort(_PortItem(p));
            _viewModel.OnValueChanged();
        }
        private async void OnDeleteBtnClicked(PortRotationItem item)
        {
            // Any answer other than Yes leaves the list untouched.
            if (await DisplayAlert(string.Empty, Messages.Get("delequestion1", item.Port.GetDisplayName()), Message.Yes, Message.No))
            {
                _viewModel.DeleteItem(item.Id);
            }
        }
        private async void OnPortChargeBtnClicked(object p)
        {
            var item = _PortItem(p);
            var edit_text = await _DisplayEdit("Port Charge", item.PortCharge, 0, 1000000, null);
            // Text that does not parse as a double, such as an empty string, skips both the update
            // and OnValueChanged.
            if (double.TryParse(edit_text, out double value))
            {
                item.PortCharge = value.LimitMaxValue(1000000);
                _viewModel.OnValueChanged();
            }
        }
        private async void OnPortTimeBtnClicked(object p)
        {
            var item = _PortItem(p);
            // In hours mode the stored days are shown times 24, so 1.5 days appears as 36.
            double days = _viewModel.Setting.TimeUnitType == TimeUnitType.Days ? item.IdleDays : item.IdleDays * 24;
            // The hours bound is 2376, which is 99 times 24, so both units allow the same span as
            // 99 days.
            var edit_text = await _DisplayEdit(Constants.IDEL_DAYS, days, 0, _viewModel.Setting.TimeUnitType == TimeUnitType.Days ? 99 : 2376, null);


            if (double.TryParse(edit_text, out double value))
            {
                if (_viewModel.Setting.TimeUnitType == TimeUnitType.Hours)
                {
                    // The value is converted back to days before storing, so 36 hours becomes 1.5,
                    // and the limit of 99 then applies in days.
                    value = value / 24;
                }
                item.IdleDays = value.LimitMaxValue(99);
                _viewModel.OnValueChanged();
            }
        }
        private async void OnPortWeatherBtnClicked(object p)
        {
            var item = _PortItem(p);
            // The stored fraction is shown as a percentage, so 0.15 appears as 15.
            var edit_text = await _DisplayEdit(Constants.PERCENT, item.Weather * 100, 0, 99, "0.#");
            if (double.TryParse(edit_text, out double value))
            {
                // An entry of 15 is stored as 0.15.
                value = value.LimitMaxValue(99) / 100;
                // When the popupCheckEdit check box is set, the value goes to every port through the view
                // model instead of only this item.
                if (popupCheckEdit.IsChecked == true)
                {
                    _viewModel.ChangeAllWeatherFactor(value);
                }
                else
                {
                    item.Weather = value;
                    _viewModel.OnValueChanged();
                }

                // This flag is set on both the single-item path and the all-ports path.
                MapViewModel.IsTotalDataChanged = true;
            }
        }
        private async void OnPortWorkingBtnClicked(object p)
        {
            var item = _PortItem(p);
            // Uses the same day and hour conversion as idle time.
            double days = _viewModel.Setting.TimeUnitType == TimeUnitType.Days ? item.WorkDays : item.WorkDays * 24;
            var edit_text = await _DisplayEdit(Constants.WORKING_DAY, days, 0, _viewModel.Setting.TimeUnitType == TimeUnitType.Days ? 99 : 2376, null);
            if (double.TryParse(edit_text, out double value))
            {
                if (_viewModel.Setting.TimeUnitType == TimeUnitType.Hours)
                {
                    value = value / 24;
                }
                item.WorkDays = value.LimitMaxValue(99);
                _viewModel.OnValueChanged();
            }
        }
        private async void OnPortSpeedBtnClicked(object p)
        {
            var item = _PortItem(p);

            var edit_text = await _DisplayEdit("Port speed", item.Speed, 0, 99, null);
            if (double.TryParse(edit_text, out double value))
            {
                // A zero speed is rejected with an alert and an early return, so the item keeps
                // its old speed and the flag below stays unset.
                if (value == 0)
                {
                    await DisplayAlert("Info", Messages.Get(Messages.SPEED_MAX_ZERO), Message.Yes);
                    return;
                }
                else
                {
                    item.Speed = value.LimitMaxValue(99);
                    _viewModel.OnValueChanged();
                }
                MapViewModel.IsTotalDataChanged = true;
            }
        }
    }
}
