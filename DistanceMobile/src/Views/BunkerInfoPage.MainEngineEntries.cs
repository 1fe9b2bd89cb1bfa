/*
 * Event handlers that let the user edit main-engine bunker figures: normal and ECA ballast, laden
 * and idle consumption, normal work consumption, and the normal main price. Each handler awaits
 * ShowInputPromptAsync with the current value and the bounds 0 to 100000, parses the returned text
 * as a double, stores it through LimitMaxValue(100000), and then calls the matching view-model
 * notification. Text that does not parse leaves the model untouched and sends no notification.
 * Normal-mode consumption edits also seed the matching ECA field while it is still null, but ECA
 * edits never write normal values.
 */
using DevExpress.Mobile.Core;
using DevExpress.XamarinForms.Grid;
using DistanceMobile.Controls;
using DistanceMobile.Extension;
using DistanceMobile.Helpers;
using DistanceMobile.ViewModels;
using DistanceMobileCore.Types;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    public partial class BunkerInfoPage : ContentPage
    {
        private async void ChangeBallast(object sender, EventArgs e)
        {
            // A null ballast is shown in the prompt as 0.
            var ballastText = await ShowInputPromptAsync(AppResources.CalculationBallastConsumption, viewModel.Bunker.BunkerConsumption.NormalMain.Ballast ?? 0, 0, 100000);
            if (double.TryParse(ballastText, out double ballast))
            {
                viewModel.Bunker.BunkerConsumption.NormalMain.Ballast = ballast.LimitMaxValue(100000);
                // The ECA value is seeded only while it is null. For example, entering 30 when ECA
                // is null sets both fields to 30. Entering 35 afterwards changes only the normal
                // value, and ECA stays at 30.
                if (viewModel.Bunker.BunkerConsumption.EcaMain.Ballast == null)
                {
                    viewModel.Bunker.BunkerConsumption.EcaMain.Ballast = ballast.LimitMaxValue(100000);
                }
                // The notification comes after both fields are written, so whatever it triggers
                // sees the seeded ECA value too.
                viewModel.OnConsumtionValueChanged();
            }
        }

        private async void ChangeLaden(object sender, EventArgs e)
        {
            // Same flow as ChangeBallast, applied to the laden fields.
            var ladenText = await ShowInputPromptAsync(AppResources.CalculationLadenConsumption, viewModel.Bunker.BunkerConsumption.NormalMain.Laden ?? 0, 0,100000);
            if (double.TryParse(ladenText, out double laden))
            {
                viewModel.Bunker.BunkerConsumption.NormalMain.Laden = laden.LimitMaxValue(100000);
                if (viewModel.Bunker.BunkerConsumption.EcaMain.Laden == null)
                {
                    viewModel.Bunker.BunkerConsumption.EcaMain.Laden = laden.LimitMaxValue(100000);
                }
                viewModel.OnConsumtionValueChanged();
            }
        }

        private async void ChangeIdle(object sender, EventArgs e)
        {
            // Same flow as ChangeBallast, applied to the idle fields.
            var idleText = await ShowInputPromptAsync("Idle consumption", viewModel.Bunker.BunkerConsumption.NormalMain.Idle ?? 0, 0, 100000);
            if (double.TryParse(idleText, out double idle))
            {
                viewModel.Bunker.BunkerConsumption.NormalMain.Idle = idle.LimitMaxValue(100000);
                if (viewModel.Bunker.BunkerConsumption.EcaMain.Idle == null)
                {
                    viewModel.Bunker.BunkerConsumption.EcaMain.Idle = idle.LimitMaxValue(100000);
                }
                viewModel.OnConsumtionValueChanged();
            }
        }

        private async void ChangeWork(object sender, EventArgs e)
        {
            // Same flow as ChangeBallast, applied to the work fields.
            var workText = await ShowInputPromptAsync("Work consumption", viewModel.Bunker.BunkerConsumption.NormalMain.Work ?? 0, 0, 100000);
            if (double.TryParse(workText, out double work))
            {
                viewModel.Bunker.BunkerConsumption.NormalMain.Work = work.LimitMaxValue(100000);
                if (viewModel.Bunker.BunkerConsumption.EcaMain.Work == null)
                {
                    viewModel.Bunker.BunkerConsumption.EcaMain.Work = work.LimitMaxValue(100000);
                }
                viewModel.OnConsumtionValueChanged();
            }
        }

        private async void ChangePrice(object sender, EventArgs e)
        {
            // The current price is passed without a null fallback, unlike the consumption prompts.
            var priceText = await ShowInputPromptAsync(AppResources.Price,viewModel.Bunker.NormalMainPrice,0,100000);
            if (double.TryParse(priceText, out double price))
            {
                viewModel.Bunker.NormalMainPrice = price.LimitMaxValue(100000);
                // Passes the normal main bunker type with the new price, and uses
                // OnPriceValueChanged rather than the consumption notification.
                viewModel.OnPriceValueChanged(viewModel.Bunker.BunkerConsumption.NormalMain.BunkerType, viewModel.Bunker.NormalMainPrice);
                // The label is built after OnPriceValueChanged, so it shows PriceText as it stands
                // once that call returns.
                PriceHintLabel.Text = $"{AppResources.Price}{Environment.NewLine}" + $"{viewModel.PriceText}";
            }
        }

        private async void ChangeEcaBallast(object sender, EventArgs e)
        {
            // ECA handlers write only the ECA field, so normal values and the seeding logic above
            // are unaffected.
            var ballastText = await ShowInputPromptAsync("ECA ballast consumption", viewModel.Bunker.BunkerConsumption.EcaMain.Ballast ?? 0, 0, 100000);
            if (double.TryParse(ballastText, out double ballast))
            {
                viewModel.Bunker.BunkerConsumption.EcaMain.Ballast = ballast.LimitMaxValue(100000);
                viewModel.OnConsumtionValueChanged();
            }
        }

        private async void ChangeEcaLaden(object sender, EventArgs e)
        {
            // Same ECA-only flow, applied to laden consumption.
            var ladenText = await ShowInputPromptAsync("ECA laden consumption", viewModel.Bunker.BunkerConsumption.EcaMain.Laden ?? 0, 0, 100000);
            if (double.TryParse(ladenText, out double laden))
            {
                viewModel.Bunker.BunkerConsumption.EcaMain.Laden = laden.LimitMaxValue(100000);
                viewModel.OnConsumtionValueChanged();
            }
        }

        private async void ChangeEcaIdle(object sender, EventArgs e)
        {
            // Same ECA-only flow, applied to idle consumption.
            var idleText = await ShowInputPromptAsync("ECA idle consumption", viewModel.Bunker.BunkerConsumption.EcaMain.Idle ?? 0, 0, 100000);
            if (double.TryParse(idleText, out double idle))
            {
                viewModel.Bunker.BunkerConsumption.EcaMain.Idle = idle.LimitMaxValue(100000);
                viewModel.OnConsumtionValueChanged();
            }
        }
    }
}
