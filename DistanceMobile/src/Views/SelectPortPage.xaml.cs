/*
 * Drives a page for choosing a voyage point as a port, a water body or a coordinate, with one tab
 * for each. Both the view model's PortType_Changed event and tab header taps go to SelectPortType,
 * which acts on the tab index and queues the lookup for that tab on the main thread. On the port
 * tab the page switches between a history list and a grid of ports filtered by search text or by a
 * tapped country. Chosen ports and entered coordinates are handed to the view model's Save, while
 * focused coordinate editors trigger its validation.
 */
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Navigation;
using DistanceMobile.ViewModels;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPortPage : TabPage
    {
        /// <summary>
        /// The view model is also the BindingContext, and it holds the port list, the history and
        /// the save and navigation logic that the handlers below call.
        /// </summary>
        readonly SelectPortViewModel viewModel;

        public SelectPortPage()
        {
            InitializeComponent();
            this.BindingContext = viewModel = new SelectPortViewModel();
            // Tab changes raised by the view model and taps on a tab header both run the same
            // handler.
            viewModel.PortType_Changed += SelectPortType;
            ItemHeaderTapped += SelectPortType;
            // Only this constructor loads the history at start. The other constructor leaves the
            // port grid unset, so SelectPortType loads the history later.
            LoadHistory();
        }

        public SelectPortPage(object parameter)
        {
            InitializeComponent();
            this.BindingContext = viewModel = new SelectPortViewModel();
            viewModel.PortType_Changed += SelectPortType;
            ItemHeaderTapped += SelectPortType;
            // A parameter that is not a PortRotationItem leaves Port null, so nothing is filled
            // in.
            PortRotationItem Port = parameter as PortRotationItem;
            if (Port != null)
            {
                // A coordinate stop opens the coordinate tab (index 2) and returns early, so the
                // port text box stays empty.
                if (Port.Port is Coordinate)
                {
                    viewModel.SelectedTabIndex = 2;
                    return;
                }

                PortTextEdit.Text = Port.Port.Name;
            }
        }

        void SelectPortType(object sender, ItemHeaderTappedEventArgs e)
        {
            // Toolbar items are cleared on every tab switch.
            ToolbarItems.Clear();
            if (e.Index == 0)
            {
                Device.BeginInvokeOnMainThread(FindPort);
                // History is loaded only while the port grid has never been given an items source.
                if (PortGrid.ItemsSource == null)
                    Device.BeginInvokeOnMainThread(LoadHistory);
            }
            else if (e.Index == 1)
            {
                Device.BeginInvokeOnMainThread(FindWaterBody);
            }
            else if (e.Index == 2)
            {
                // The coordinate tab starts with SelectCoordinate checked before FindCoordinate is
                // queued.
                SelectCoordinate.IsChecked = true;
                Device.BeginInvokeOnMainThread(FindCoordinate);
            }
        }

        private void PortHistoryList(string searchString)
        {
            // Filtering needs at least three characters: "ROT" fills the grid, while "RO" falls
            // back to the history. Null text gives a null length, which fails the comparison and
            // also shows the history.
            if (searchString?.Length > 2)
            {
                // A port is listed when it matches the search text.
                PortGrid.ItemsSource = viewModel.Ports.Where(t => t.IsMatch(searchString)).ToList();
                PortGrid.IsVisible = true;
                PortHistoryListView.IsVisible = false;
                return;
            }

            LoadHistory();
        }

        void TextEditFocusedChanged(object sender, EventArgs e)
        {
            TextEdit txtEdit = sender as TextEdit;
            if (txtEdit != null)
            {
                PortHistoryList(txtEdit.Text);
                // When the box still shows the current port's name, all of it is selected so that
                // typing replaces it.
                if (txtEdit.Text == viewModel.Port?.Name)
                {
                    txtEdit.SelectAll();
                }
            }
        }

        /// <summary>
        /// Refreshes the history and shows the list in place of the grid, the opposite of the
        /// search branch in PortHistoryList.
        /// </summary>
        void LoadHistory()
        {
            viewModel.LoadPortHistory();

            PortGrid.IsVisible = false;
            PortHistoryListView.IsVisible = true;
            PortHistoryListView.ItemsSource = viewModel.PortHistory;
        }

        void CoordinateCommand(object sender, EventArgs e)
        {
            AddCoordinateBtn.IsEnabled = false;
            AddCoordinateBtn.IsEnabled = true;
            viewModel.Save(viewModel.CoordinateViewData);
        }

        void EditCommand(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(HistoryList);
        }

        /// <summary>
        /// Expanding a history item puts the history into the port grid.
        /// </summary>
        void PortHistoryList_OnItemExpanding(object sender, System.ComponentModel.HandledEventArgs e)
        {
            PortGrid.ItemsSource = viewModel.PortHistory;
        }

        void PortHistoryList_PortTapped(object sender, EventArgs e)
        {
            StackLayout stk = sender as StackLayout;
            if (stk != null)
            {
                // Only taps whose binding context is a Port are saved. Anything else is ignored.
                Port clickedPort = stk.BindingContext as Port;
                if (clickedPort != null)
                    viewModel.Save(clickedPort);
            }
        }

        /// <summary>
        /// Reuses the tap logic, so the sender must be a StackLayout bound to a Port.
        /// </summary>
        void OnPortItemClicked(object sender, EventArgs e)
        {
            PortHistoryList_PortTapped(sender, e);
        }

        async void OnCloseClicked(object sender, EventArgs e)
        {
            await viewModel.GoBackAsync();
        }

        void CountryTapped(object sender, EventArgs e)
        {
            StackLayout stk = sender as StackLayout;
            if (stk != null)
            {
                Country clickedCountry = stk.BindingContext as Country;
                if (clickedCountry != null)
                {
                    // A "--" code is changed to "BZ" on the tapped Country object itself, so that
                    // object keeps the new code afterwards.
                    if (clickedCountry.Code == "--")
                        clickedCountry.Code = "BZ";

                    // Ports are matched on an exact country code. The view then moves to tab 0 and
                    // shows the grid instead of the history.
                    PortGrid.ItemsSource = viewModel.Ports.Where(t => t.Country.Code == clickedCountry.Code).ToList();
                    viewModel.SelectedTabIndex = 0;
                    PortGrid.IsVisible = true;

                    PortHistoryListView.IsVisible = false;
                    PortTextEdit.IsEnabled = false;
                    PortTextEdit.IsEnabled = true;
                }
            }
        }

        void OnCountryTextChange(object sender, EventArgs e)
        {
            TextEdit CountryTxtEdit = sender as TextEdit;
            if (CountryTxtEdit != null)
            {
                // Empty text clears the country list. Any other text is matched case-insensitively
                // as a substring of the name, so "ger" matches "Germany".
                switch (CountryTxtEdit.Text.Length)
                {
                    case 0:
                        CountryGrid.ItemsSource = null;
                        break;
                    default:
                        CountryGrid.ItemsSource = CountryManager.Countries.Where(t => t.Name.ToLower().Contains(CountryTxtEdit.Text.ToLower())).ToList();
                        break;
                }
            }
        }

        void CountryGrid_OnItemExpanding(object sender, System.ComponentModel.HandledEventArgs e)
        {
            // Expanding a country item empties the country grid.
            CountryGrid.ItemsSource = null;
        }

        void CoordinateQ1_CheckChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // Only checking the box acts. Unchecking it is ignored.
            if (e.Value == true)
                Device.BeginInvokeOnMainThread(() => viewModel.ChooseCoordinateQ1());
        }

        void CoordinateQ2_CheckChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            if (e.Value == true)
                Device.BeginInvokeOnMainThread(() => viewModel.ChooseCoordinateQ2());
        }

        void CoordinateQ3_CheckChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            if (e.Value == true)
                Device.BeginInvokeOnMainThread(() => viewModel.ChooseCoordinateQ3());
        }

        void DMSLatitudeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Validation runs only for changes to Value made while the editor has focus. A value
            // set while the editor lacks focus, for example from code, is not validated here.
            if (e.PropertyName == "Value")
            {
                NumericEdit txtEdit = sender as NumericEdit;
                if (txtEdit != null)
                {
                    if (txtEdit.IsFocused)
                        viewModel.ValidateDmsCoordinate();
                }
            }
        }

        void DMLatitudeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same focus and Value rule as the DMS handler, but the degrees-minutes form is
            // validated.
            if (e.PropertyName == "Value")
            {
                NumericEdit txtEdit = sender as NumericEdit;
                if (txtEdit != null)
                {
                    if (txtEdit.IsFocused)
                        viewModel.ValidateDmCoordinate();
                }
            }
        }

        void DLatitudeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same rule again, validating the decimal-degrees form.
            if (e.PropertyName == "Value")
            {
                NumericEdit txtEdit = sender as NumericEdit;
                if (txtEdit != null)
                {
                    if (txtEdit.IsFocused)
                        viewModel.ValidateDecimalCoordinate();
                }
            }
        }
    }
}
