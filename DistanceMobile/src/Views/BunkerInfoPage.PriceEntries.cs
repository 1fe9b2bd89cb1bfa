/*
 * Lets the user edit bunker prices through a popup with a numeric editor. Tap handlers call
 * ShowInputPromptAsync, which loads the editor, opens the PriceUsageHelp popup and polls until it
 * closes. It returns the entered value as text only if isPriceConfirmed was set in the meantime.
 * The handlers parse that text and write it into viewModel.Bunker, while the price type buttons
 * close PriceTypePopup and hand off to viewModel.ChangeBunkerPrice.
 */
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Editors.Validation;
using DistanceMobile.Extension;
using DistanceMobile.ViewModels;
using DistanceMobileCore.Types;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    public partial class BunkerInfoPage : ContentPage
    {
        /// <summary>
        /// Read and then reset by ShowInputPromptAsync; it must be true when the popup closes, or
        /// the prompt yields null.
        /// </summary>
        private bool isPriceConfirmed;

        private async void OnEcaSubPriceTapped(object sender, EventArgs e)
        {
            // A null result from an unconfirmed prompt makes TryParse fail, so nothing changes.
            if (double.TryParse(await ShowInputPromptAsync("", viewModel.Bunker.EcaSubPrice, 0d, 100000d), out double price))
            {
                viewModel.Bunker.EcaSubPrice = price.LimitMaxValue(100000d);
                // Tells the view model the new price for the bunker type of the ECA sub
                // consumption.
                viewModel.OnPriceValueChanged(viewModel.Bunker.BunkerConsumption.EcaSub.BunkerType, viewModel.Bunker.EcaSubPrice);
                PriceHintLabel.Text = string.Concat("", Environment.NewLine, "");
            }
        }

        private async void OnPriceType1Clicked(object sender, EventArgs e)
        {
            PriceHintLabel.Text = "" + Environment.NewLine + "";
            // The popup is closed before the await, so it does not wait on the price change.
            PriceTypePopup.IsOpen = false;
            await viewModel.ChangeBunkerPrice("");
        }

        private async void OnPriceType2Clicked(object sender, EventArgs e)
        {
            PriceHintLabel.Text = "" + Environment.NewLine + "";
            PriceTypePopup.IsOpen = false;
            await viewModel.ChangeBunkerPrice("");
        }

        private async void OnPriceType3Clicked(object sender, EventArgs e)
        {
            PriceHintLabel.Text = "" + Environment.NewLine + "";
            PriceTypePopup.IsOpen = false;
            await viewModel.ChangeBunkerPrice("");
        }

        private async void OnPriceType4Clicked(object sender, EventArgs e)
        {
            PriceHintLabel.Text = "" + Environment.NewLine + "";
            PriceTypePopup.IsOpen = false;
            await viewModel.ChangeBunkerPrice("");
        }

        private async void OnPriceType5Clicked(object sender, EventArgs e)
        {
            PriceHintLabel.Text = "" + Environment.NewLine + "";
            PriceTypePopup.IsOpen = false;
            await viewModel.ChangeBunkerPrice("");
        }

        private async void OnBunkerCostTapped(object sender, EventArgs e)
        {
            if (double.TryParse(await ShowInputPromptAsync("", viewModel.Bunker.BunkerCost, 0d, 9.99999999999e+11), out double cost))
            {
                // An unchanged cost returns early and keeps the existing bunker data.
                if (viewModel.Bunker.BunkerCost == cost)
                {
                    return;
                }

                // A new cost replaces the whole BunkerData, so any earlier per-type prices are
                // dropped and the data is marked lump sum.
                viewModel.Bunker = new BunkerData();
                viewModel.Bunker.IsLumpsum = true;
                viewModel.Bunker.BunkerCost = cost.LimitMaxValue(9.99999999999e+11);
                PriceHintLabel.Text = string.Concat("", Environment.NewLine, "");
            }
        }

        private async Task<string> ShowInputPromptAsync(string title, double value, double minValue, double maxValue)
        {
            EntryPriceLabel.Text = title;
            // The editor works in decimal, so the value and bounds are cast; 9.99999999999e+11
            // fits within decimal's range.
            StartBunkerPriceEntry.Value = (decimal)value;
            StartBunkerPriceEntry.MinValue = (decimal)minValue;
            StartBunkerPriceEntry.MaxValue = (decimal)maxValue;

            PriceUsageHelp.IsOpen = true;

            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // On Android, focus is cycled on the main thread, with a 10 ms pause between
                // Unfocus and Focus.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    StartBunkerPriceEntry.Unfocus();
                    await Task.Delay(10);
                    StartBunkerPriceEntry.Focus();
                });
            }
            else
            {
                StartBunkerPriceEntry.Focus();
            }

            // Polls every 100 ms, so the method does not return until something closes the popup.
            while (PriceUsageHelp.IsOpen)
            {
                await Task.Delay(100);
            }

            try
            {
                // decimal's ToString and the callers' double.TryParse both use the current
                // culture, so the text round-trips.
                String startBunkerPrice = isPriceConfirmed ? StartBunkerPriceEntry.Value?.ToString() : null;
                return startBunkerPrice;
            }
            finally
            {
                // Resetting in finally makes each prompt start unconfirmed.
                isPriceConfirmed = false;
            }           
        }
    }
}
