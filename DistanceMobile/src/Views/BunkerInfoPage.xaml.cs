/*
 * Code-behind for a page that shows bunker information. The constructor creates one view model,
 * makes it the binding context and fills the price button caption. Each handler either forwards a
 * user action to that view model or opens or closes a popup. Tapping a consumption row stores that
 * row's binding context as the selected consumption and opens the bunker-type popup. Picking a
 * type in that popup passes it to the view model and closes the popup.
 */
using DistanceMobile.ResLang;
using DistanceMobile.Services;
using DistanceMobile.ViewModels;
using DistanceMobile.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using DevExpress.XamarinForms.Editors;
using DevExpress.Data;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BunkerInfoPage : ContentPage
    {
        /// <summary>
        /// The single view model instance used by every handler; being readonly, bindings and
        /// handlers keep referring to the same object for the page's lifetime.
        /// </summary>
        private readonly BunkerInfoViewModel viewModel;
        
        public BunkerInfoPage()
        {
            InitializeComponent();
            viewModel = new BunkerInfoViewModel();
            BindingContext = viewModel;
            priceButton.Text = ResLocalisation.Oil_Price + Environment.NewLine + ResLocalisation.ReportinUSD;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs after the base call so the view model's own appearing logic executes each time
            // the page becomes visible.
            viewModel.OnAppearing();
        }
        
        void OnBunkerTypeSelected(object sender, EventArgs e)
        {
            if (sender is SimpleButton PopButton)
            {
                if (PopButton.BindingContext is BunkerType Type)
                {
                    viewModel.ChangeBunkerType(Type);
                }
            }
            // The popup closes even when the sender or its binding context is not of the expected
            // type, so an unmatched tap does not leave it open.
            bunkerTypePopup.IsOpen = false;
        }

        void OnConsumptionTapped(object sender, EventArgs e)
        {
            if (sender is StackLayout Sl)
            {
                //HFO, DO, GO, LSFO/Eco, VLSFO, ULSFO, LNG
                viewModel.SelectedConsumption = Sl.BindingContext;
                bunkerTypePopup.IsOpen = true;
            }
        }

        void OnShowInfoTapped(object sender, EventArgs e)
        {
            infoLabel.IsVisible = true;
            // Opacity goes from 0 to 1, fading the label in before the finished callback hides it
            // again.
            var animation = new Animation(v => infoLabel.Opacity = v, 0, 1);
            // The animation runs for 2500 ms with a 20 ms frame rate; the finished callback resets
            // opacity to 0 and hides the label, and the repeat callback returns false so it plays once.
            animation.Commit(this, "ShowAnimation", 20, 2500, Easing.Linear, (v, c) => { infoLabel.Opacity = 0; infoLabel.IsVisible = false; }, () => false);
        }

        void OnOpenPricePopupTapped(object sender, EventArgs e)
        {
            PriceTypePopup.IsOpen = true;
        }

        void OnRefreshPriceTapped(object sender, EventArgs e)
        {
            viewModel.LoadPriceRecent();
            // The caption is rebuilt after the reload in the same two-line form the constructor
            // uses.
            priceButton.Text = ResLocalisation.Oil_Price + Environment.NewLine + ResLocalisation.ReportinUSD;
        }

        void OnPriceCancelClicked(object sender, EventArgs e)
        {
            // Cancel and confirm differ only in the value stored in this flag; both close the
            // usage help popup.
            isPriceConfirmed = false;
            PriceUsageHelp.IsOpen = false;
        }

        void OnPriceConfirmClicked(object sender, EventArgs e)
        {
            isPriceConfirmed = true;
            PriceUsageHelp.IsOpen = false;
        }
    }
}
