using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DistanceMobile.Controls;
using DistanceMobile.Converters;
using DistanceMobile.ViewModels;
using DistanceMobile.Services;
using DistanceMobile.Types;
using DevExpress.XamarinForms.Popup;

namespace DistanceMobile.Views
{
    public partial class SettingPage : ContentPage
    {
        private SettingViewModel ViewModel => BindingContext as SettingViewModel;

        /// <summary>
        /// The setting whose value editor is open; TextEdit_Navigation closes its popup.
        /// </summary>
        private SettingViewItem TextEditItem;

        public SettingPage()
        {
            InitializeComponent();
            BindingContext = new SettingViewModel();
        }

        /// <summary>
        /// Reads the saved settings again each time the page shows, so values saved elsewhere (the
        /// other settings page, the menu sheet's default speeds) are shown here too.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.Load();
        }


        /// <summary>
        /// A row's switch: the setting named by the row is set to the switch's value.
        /// </summary>
        void OnSwitchToggled(Object sender, ToggledEventArgs e)
        {
            if ((sender as BindableObject)?.BindingContext is SettingViewItem item)
            {
                SettingsList_ItemTapped(item, e.Value);
            }
        }

        /// <summary>
        /// A row tap: a setting with a switch flips, a setting with a value editor opens its popup,
        /// and any other row runs its action (sign out, the viewers).
        /// </summary>
        void OnSettingItemClicked(object sender, EventArgs e)
        {
            if (!((sender as BindableObject)?.BindingContext is SettingViewItem item))
            {
                return;
            }
            var popup = PopupListADropDown(item.Title);
            if (item.HasToggle)
            {
                SettingsList_ItemTapped(item, null);
            }
            else if (popup != null)
            {
                TextEditItem = item;
                popup.IsOpen = true;
                if (item.Title == "Default speed")
                {
                    NumericEdit_Focused();
                }
            }
            else
            {
                SettingsList2_ItemTapped(item);
            }
        }

        /// <summary>
        /// The value editor popup of a setting, named in the view after the setting's title:
        /// "Date format" is dateFormatPopup, "Time format" timeFormatPopup, "Currency" currencyPopup,
        /// "Default speed" defaultSpeedPopup, "AntiPiracy" antiPiracyPopup and "Allowed Canal"
        /// allowedCanalPopup. Other settings have none (null); "ChangeMapType" has no stored setting
        /// behind it, so its row only shows the value it was made with.
        /// </summary>
        private DXPopup PopupListADropDown(string title)
        {
            switch (title)
            {
                case "Date format": return this.FindByName<DXPopup>("dateFormatPopup");
                case "Time format": return this.FindByName<DXPopup>("timeFormatPopup");
                case "Currency": return this.FindByName<DXPopup>("currencyPopup");
                case "Default speed": return this.FindByName<DXPopup>("defaultSpeedPopup");
                case "AntiPiracy": return this.FindByName<DXPopup>("antiPiracyPopup");
                case "Allowed Canal": return this.FindByName<DXPopup>("allowedCanalPopup");
                default: return null;
            }
        }

        void btnShareAppClicked(object sender, System.EventArgs e)
        {
            // The share request is not awaited; it sends both a link and the download-link text.
            Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
            {
                Uri = "https://drarorio.com",
                Text = Strings.PlayStoreUrl
            });
        }



    }
}
