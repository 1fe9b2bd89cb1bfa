using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Popup;
using DistanceMobile.Services;
using DistanceMobile.Types;
using DistanceMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage
    {
        #region DevExpress Popup 控制項以及事件
        /// <summary>
        /// Dispatches on the item's display Name, so renaming an item's Name breaks its toggle; a
        /// tap whose Name matches none of these does nothing.
        /// </summary>
        private async void SettingsList_ItemTapped(SettingViewItem settingViewItem, bool? isChecked)
        {
            if (settingViewItem.Name == "1 / 10 節速")
            {
                await ViewModel.ChangeShowTyphoon(isChecked);
            }
            else if (settingViewItem.Name == "繞檯離開時間")
            {
                await ViewModel.ChangeShowBypassOption(isChecked);
            }
            else if (settingViewItem.Name == "自動登入")
            {
                await ViewModel.ChangeAutoSignIn(isChecked);
            }
            else if (settingViewItem.Name == "打里距離後詢問是否跳轉地圖")
            {
                await ViewModel.ChangeMoveToMapAfterGetDistance(isChecked);
            }
        }
        /// <summary>
        /// The value is saved before the popup for this item's title is closed.
        /// </summary>
        private async void TextEdit_Navigation(object sender, EventArgs e)
        {
            await ViewModel.SaveChanged();

            PopupListADropDown(TextEditItem.Title).IsOpen = false;
        }
        /// <summary>
        /// Matches on Title, not Name, so these strings must equal the item titles exactly,
        /// including their spelling.
        /// </summary>
        private async void SettingsList2_ItemTapped(SettingViewItem settingViewItem)
        {
            if (settingViewItem.Title == "登出")
            {
                // SignOut is not awaited, unlike the other actions here.
                ViewModel.SignOut();
            }
            else if (settingViewItem.Title == "0514/474P/T7開發者説明")
            {
                await ViewModel.ShowUserGuide();
            }
            else if (settingViewItem.Title == "使用者同意書")
            {
                await ViewModel.ShowUserAgreement();
            }
            else if (settingViewItem.Title == "隱私權政策")
            {
                await ViewModel.ShowPrivacyPolicy();
            }
            else if (settingViewItem.Title == "Open Source Lisences")
            {
                await ViewModel.ShowOpenSource();
            }
        }
        /// <summary>
        /// Dropping focus, waiting briefly and refocusing makes the numeric editor re-enter focus;
        /// without the delay the Unfocus and Focus calls happen back to back.
        /// </summary>
        private async void NumericEdit_Focused()
        {
            numericEdit.Unfocus();

            await Task.Delay(10);

            numericEdit.Focus();
        }
        #endregion

        /// <summary>
        /// Each generated header is a label bound to textPath with a one-unit divider line beneath
        /// it.
        /// </summary>
        private static DataTemplate CreateHeaderTemplate(string textPath)
        {
            return new DataTemplate(() =>
            {
                var stackLayout = new StackLayout();

                var label = new Label
                {
                    Margin = new Thickness(0, 12, 0, 1),
                    TextColor = Color.FromHex("#55575C")
                };
                label.SetBinding(Label.TextProperty, textPath);
                stackLayout.Children.Add(label);

                stackLayout.Children.Add(new BoxView
                {
                    BackgroundColor = Color.FromHex("#EBEBEB"),
                    HeightRequest = 1
                });

                return stackLayout;
            });
        }
    }
}
