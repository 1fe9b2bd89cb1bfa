/*
 * Shows a list of vessels for a bunker record, lets the user filter it by name and pick an action
 * for a vessel. The constructor needs a BunkerData and builds the view model from it. OnAppearing
 * loads the data and then binds the list. Typing filters the bound list, clearing restores it, and
 * tapping a row passes the chosen option to the view model's Save.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using DistanceMobile.ViewModels;
using DistanceMobileCore.Consts;
using DistanceMobileCore.Types;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DistanceMobileCore;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VesselManagerPage : ContentPage
    {
        private VesselManagerViewModel _viewModel;

        public VesselManagerPage(object parameter = null)
        {
            InitializeComponent();

            // Any other parameter, including the null default, throws, so the page always has a
            // view model.
            if (parameter is BunkerData bunkerData)
            {
                BindingContext = _viewModel = new VesselManagerViewModel(bunkerData);
            }
            else
            {
                throw new NPRuntimeException(Keys.NPException_InvalidParameter);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                await _viewModel.LoadVesselManager();
            }
            catch (NPRuntimeException ex)
            {
                await Application.Current.MainPage.DisplayToastAsync(ex.Message, 2000);
            }
            catch (Exception ex)
            {
                CrashReportManager.SendReport(ex, "VesselManagerPage.OnAppearing()");
                await Application.Current.MainPage.DisplayAlert(Keys.NPException_Title, DistanceMobileCore.Consts.Messages.Get(Keys.NPException_Crash), Keys.Available_Ok);
                throw;
            }

            collectionView.ItemsSource = _viewModel.VesselList;
        }

        /// <summary>
        /// textbox içinde yazılanı gemi adına göre filitreler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _textEdit_TextChanged(object sender, EventArgs e)
        {
            if (!(sender is TextEdit textEdit))
                return;

            // Filtering always starts from the full VesselList, not the last result, so deleting
            // characters widens the match again. For example, "ab" matches "Abc Star" but not
            // "Star Ab".
            if (textEdit.Text.Length > 0)
                collectionView.ItemsSource = _viewModel.VesselList.Where((vessel) => vessel.MvName.ToLower().StartsWith(textEdit.Text.ToLower())).ToList();
            else
                collectionView.ItemsSource = _viewModel.VesselList;
        }

        /// <summary>
        /// x butonuna basılınca, liste default haline dönüyor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _textEdit_ClearIconClicked(object sender, System.ComponentModel.HandledEventArgs e)
        {
            collectionView.ItemsSource = _viewModel.VesselList;
        }

        private async void ClickRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!(sender is StackLayout stackLayout))
                return;

            // Only rows bound to a VesselJsonData react; other taps are ignored.
            if (!(stackLayout.BindingContext is VesselJsonData item))
                return;

            var selectedOption = await DisplayActionSheet(Keys.VesselManager_UpdateOrNull, Keys.Available_Cancel, null, new[] { Keys.Available_Update, Keys.VesselManager_SetAsNull });

            // A dismissed sheet gives an empty or null result and is treated like Cancel.
            if (string.IsNullOrEmpty(selectedOption) || selectedOption == Keys.Available_Cancel)
                return;

            await _viewModel.Save(item, selectedOption);
        }

        private void _textEdit_SizeChanged(object sender, EventArgs e)
        {
            // Runs on the main thread: it unfocuses the box, waits 250 ms, then focuses it again
            // after each size change.
            Device.BeginInvokeOnMainThread(async () =>
            {
                _textEdit.Unfocus();
                await Task.Delay(250);
                _textEdit.Focus();
            });
        }
    }
}
