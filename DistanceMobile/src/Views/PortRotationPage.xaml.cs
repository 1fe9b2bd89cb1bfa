using System;
using System.Globalization;
using System.Threading.Tasks;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Popup;
using DistanceMobile.Controls;
using DistanceMobile.ViewModels;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PortRotationPage : ContentPage
	{
		#region public variables

		#endregion

		#region private variables
		private readonly PortRotationViewModel _viewModel;
		private bool _getInput;
		#endregion

		#region constructors
		#endregion

		#region xml events

		/// <summary>
		/// Reloads whenever the list shows again, for example after a port was added or edited on
		/// the port picker.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			LoadData(true);
		}

		/// <summary>
		/// The title-bar button toggles the menu sheet.
		/// </summary>
		private void BackImageButton_Clicked(object sender, EventArgs e)
		{
			OnLocaSelectorBtnClicked();
		}

		private void ButtonAddPort_Clicked(object sender, EventArgs e)
		{
			AddPort();
		}

		/// <summary>
		/// The second list button asks the server for the rotation's distances.
		/// </summary>
		private void ButtonSortList_Clicked(object sender, EventArgs e)
		{
			_viewModel.GetDistance();
		}

		private void MenuSheet_DataLoaded(object sender, EventArgs e)
		{
			LoadData(true);
		}

		private void ButtonPopupOk_Clicked(object sender, EventArgs e)
		{
			_getInput = true;
			popup.IsOpen = false;
		}

		private void ButtonPopupCancel_Clicked(object sender, EventArgs e)
		{
			_getInput = false;
			popup.IsOpen = false;
		}

		private void DragItem(object sender, DragItemEventArgs e)
		{
			_viewModel.DragItem = e.DragItem as PortRotationItem;
		}

		private void CompleteItemDragDrop(object sender, CompleteItemDragDropEventArgs e)
		{
			_viewModel.DragDropItem(e.ItemHandle);
		}

		/// <summary>
		/// The first port's date sets the start of the voyage; later arrivals are calculated, so a
		/// date picked on a later port is worked out again from the first. (The picker's binding is
		/// two-way: the picker sets its own value, which would drop a one-way binding.)
		/// </summary>
		private void OnItemDateTimeChanged(object sender, EventArgs e)
		{
			if (sender is DateTimePicker picker && picker.BindingContext is PortRotationItem item)
			{
				if (_viewModel.Items.IndexOf(item) == 0)
					_viewModel.ChangeArrivalTime(picker.DateTime);
				else
					_viewModel.OnValueChanged();
			}
		}

		/// <summary>
		/// Every button of a row comes here; its AutomationId says which action it is, and its
		/// BindingContext is the row's item.
		/// </summary>
		private void OnItemButtonClicked(object sender, EventArgs e)
		{
			var button = (View)sender;
			var item = button.BindingContext;
			switch (button.AutomationId)
			{
				case "portButton": OnPortQueueBtnClicked(item); break;
				case "deleteButton": OnDeleteBtnClicked(_PortItem(item)); break;
				case "chargeButton": OnPortChargeBtnClicked(item); break;
				case "idleButton": OnPortTimeBtnClicked(item); break;
				case "workingButton": OnPortWorkingBtnClicked(item); break;
				case "weatherButton": OnPortWeatherBtnClicked(item); break;
				case "speedButton": OnPortSpeedBtnClicked(item); break;
				case "typeButton":
					var rotationItem = _PortItem(item);
					_viewModel.ChangePortRoatationType(rotationItem.Type == PortRotationType.Laden ? PortRotationType.Ballast : PortRotationType.Laden, rotationItem);
					break;
			}
		}

		#endregion

		#region private functions

		private static PortRotationItem _PortItem(object p)
		{
			return (PortRotationItem)p;
		}

		/// <summary>
		/// Edits one value in the popup. A format rounds the value shown; the weather edit (the
		/// only one with a format) also offers the box that applies the value to every port.
		/// </summary>
		private Task<string> _DisplayEdit(string title, double value, double min, double max, string format)
		{
			if (format != null)
			{
				value = double.Parse(value.ToString(format, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
				popupCheckEdit.IsChecked = false;
				popupCheckEdit.IsVisible = true;
			}
			return InitNumericInput(title, min, max, value);
		}

		#endregion

		#region public functions

		/// <summary>
		/// Shows the rotation again; without force it reloads only when the data changed.
		/// </summary>
		public void LoadData(bool force = false)
		{
			_viewModel.LoadData(force);
		}

		#endregion

		#region Control events

		#endregion
	}
}
