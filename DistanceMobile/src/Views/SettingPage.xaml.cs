/*
 * Routes taps on settings list items to view-model actions by matching the item's Title, passing a
 * toggle's nullable checked state along unchanged. Completing text entry saves changes and then
 * closes the dropdown popup tied to the edited item's title. Focusing the numeric editor makes it
 * drop focus and take it back. A static helper builds group header templates from a bound label
 * above a thin divider.
 */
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
        /// Dispatches on the item's display Title, so renaming an item's Title breaks its toggle; a
        /// tap whose Title matches none of these does nothing.
        /// </summary>
        private async void SettingsList_ItemTapped(SettingViewItem settingViewItem, bool? isChecked)
        {
            // Titles are compared with ordinal, case-sensitive string equality, so "typhoon" would
            // not match.
            if (settingViewItem.Title == "Typhoon")
            {
                await ViewModel.ChangeShowTyphoon(isChecked);
            }
            else if (settingViewItem.Title == "Hide bypass option")
            {
                await ViewModel.ChangeShowBypassOption(isChecked);
            }
            else if (settingViewItem.Title == "Auto Sign In")
            {
                await ViewModel.ChangeAutoSignIn(isChecked);
            }
            else if (settingViewItem.Title == "MoveToMap after GetDistance")
            {
                await ViewModel.ChangeMoveToMapAfterGetDistance(isChecked);
            }
        }
        private async void TextEdit_Navigation(object sender, EventArgs e)
        {
            // The save is awaited before the popup is closed, so if SaveChanged throws, the close
            // line is never reached and the popup stays open.
            await ViewModel.SaveChanged();

            // The popup is looked up by TextEditItem's Title, so this only closes the dropdown
            // belonging to that item.
            PopupListADropDown(TextEditItem.Title).IsOpen = false;
        }
        /// <summary>
        /// These strings must equal the item titles of SettingViewModel exactly, including their
        /// spelling.
        /// </summary>
        private async void SettingsList2_ItemTapped(SettingViewItem settingViewItem)
        {
            if (settingViewItem.Title == "Sign Out")
            {
                ViewModel.SignOut();
            }
            else if (settingViewItem.Title == "User Guide")
            {
                await ViewModel.ShowUserGuide();
            }
            else if (settingViewItem.Title == "User Agreement")
            {
                await ViewModel.ShowUserAgreement();
            }
            else if (settingViewItem.Title == "Privacy Policy")
            {
                await ViewModel.ShowPrivacyPolicy();
            }
            else if (settingViewItem.Title == "Open Source Licenses")
            {
                await ViewModel.ShowOpenSource();
            }
        }
        private async void NumericEdit_Focused()
        {
            // Unfocus, a 10 ms await, then Focus: the await yields to the UI loop so the unfocus
            // is handled before focus is requested again.
            numericEdit.Unfocus();

            await Task.Delay(10);

            numericEdit.Focus();
        }
        #endregion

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
                // The path resolves against each header instance's BindingContext, so callers pass
                // the property name of the group object.
                label.SetBinding(Label.TextProperty, textPath);
                stackLayout.Children.Add(label);

                // A 1-unit-high BoxView draws the grey divider under the label.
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
