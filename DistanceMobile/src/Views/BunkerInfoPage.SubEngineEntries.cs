/*
 * Handles taps on the bunker page's sub-engine and ECA input fields. Each handler opens a numeric
 * prompt prefilled with the current value, parses the reply, stores it through
 * LimitMaxValue(100000) on the view model's Bunker, then notifies the view model. Consumption
 * handlers call OnConsumtionValueChanged. Price handlers call OnPriceValueChanged with their
 * entry's fuel type and also set PriceHintLabel. The normal sub consumption handlers also seed the
 * matching EcaSub slot while that slot is still unset, so ECA sub figures start as copies of the
 * normal ones until they are entered separately.
 */
using System;
using Xamarin.Forms;
using DistanceMobile.Extension;

namespace DistanceMobile.Views
{
    public partial class BunkerInfoPage : ContentPage
    {
        private async void OnInputEcaValueWork(object sender, EventArgs e)
        {
            // An unset (null) work value prefills the prompt as 0 through GetValueOrDefault.
            var userInput = await ShowInputPromptAsync("WORK", this.viewModel.Bunker.BunkerConsumption.EcaMain.Work.GetValueOrDefault(), 0, 100000);

            // A cancelled, empty or non-numeric reply fails TryParse, which parses with the
            // current culture. The model is then left untouched and no change notification is
            // sent.
            if (double.TryParse(userInput, out var value))
            {
                this.viewModel.Bunker.BunkerConsumption.EcaMain.Work = value.LimitMaxValue(100000);

                // This is called only after the field is written, so the recalculation sees the
                // new work value.
                this.viewModel.OnConsumtionValueChanged();
            }
        }

        private async void OnInputEcaPrice(object sender, EventArgs e)
        {
            var userInput = await ShowInputPromptAsync("ECA", this.viewModel.Bunker.EcaMainPrice, 0, 100000);

            if (double.TryParse(userInput, out var value))
            {
                this.viewModel.Bunker.EcaMainPrice = value.LimitMaxValue(100000);

                // The slots of the ECA main entry's fuel type get the new price; with no fuel type
                // set yet, only this slot has it.
                this.viewModel.OnPriceValueChanged(this.viewModel.Bunker.BunkerConsumption.EcaMain.BunkerType, this.viewModel.Bunker.EcaMainPrice);

                // This line runs only when the price parsed, and it replaces the hint text on
                // every such entry whatever the fuel type.
                this.PriceHintLabel.Text = "CONSUMPTION COMPLETE" + Environment.NewLine + "RESULT : USD";
            }
        }

        private async void OnInputNormalValueSubSpeed(object sender, EventArgs e)
        {
            var userInput = await ShowInputPromptAsync("12KT", this.viewModel.Bunker.BunkerConsumption.NormalSub.Sea.GetValueOrDefault(), 0, 100000);

            if (double.TryParse(userInput, out var value))
            {
                this.viewModel.Bunker.BunkerConsumption.NormalSub.Sea = value.LimitMaxValue(100000);

                // Seeding happens only while EcaSub.Sea is null. For example, entering 30 with
                // EcaSub.Sea null sets both values to 30. A later entry of 35 changes only
                // NormalSub.Sea, because EcaSub.Sea now has a value, even if that value is 0.
                if (!this.viewModel.Bunker.BunkerConsumption.EcaSub.Sea.HasValue)
                {
                    this.viewModel.Bunker.BunkerConsumption.EcaSub.Sea = value.LimitMaxValue(100000);
                }

                this.viewModel.OnConsumtionValueChanged();
            }
        }

        private async void OnInputNormalValueSubIdle(object sender, EventArgs e)
        {
            var userInput = await ShowInputPromptAsync("IDLE", this.viewModel.Bunker.BunkerConsumption.NormalSub.Idle.GetValueOrDefault(), 0, 100000);

            if (double.TryParse(userInput, out var value))
            {
                this.viewModel.Bunker.BunkerConsumption.NormalSub.Idle = value.LimitMaxValue(100000);

                // This is the same one-time seeding as for the sea value, applied to idle.
                if (!this.viewModel.Bunker.BunkerConsumption.EcaSub.Idle.HasValue)
                {
                    this.viewModel.Bunker.BunkerConsumption.EcaSub.Idle = value.LimitMaxValue(100000);
                }

                this.viewModel.OnConsumtionValueChanged();
            }
        }

        private async void OnInputNormalValueSubWork(object sender, EventArgs e)
        {
            var userInput = await ShowInputPromptAsync("WORK", this.viewModel.Bunker.BunkerConsumption.NormalSub.Work.GetValueOrDefault(), 0, 100000);

            if (double.TryParse(userInput, out var value))
            {
                this.viewModel.Bunker.BunkerConsumption.NormalSub.Work = value.LimitMaxValue(100000);

                // This works the same way for work, so an EcaSub.Work value that is already set is
                // never overwritten by this handler.
                if (!this.viewModel.Bunker.BunkerConsumption.EcaSub.Work.HasValue)
                {
                    this.viewModel.Bunker.BunkerConsumption.EcaSub.Work = value.LimitMaxValue(100000);
                }

                this.viewModel.OnConsumtionValueChanged();
            }
        }

        private async void OnInputNormalPrice(object sender, EventArgs e)
        {
            var userInput = await ShowInputPromptAsync("NORMAL", this.viewModel.Bunker.NormalSubPrice, 0, 100000);

            if (double.TryParse(userInput, out var value))
            {
                this.viewModel.Bunker.NormalSubPrice = value.LimitMaxValue(100000);

                // The slots of the normal sub entry's fuel type get the new price; with no fuel type
                // set yet, only this slot has it.
                this.viewModel.OnPriceValueChanged(this.viewModel.Bunker.BunkerConsumption.NormalSub.BunkerType, this.viewModel.Bunker.NormalSubPrice);

                // This sets the same hint as the ECA price handler, and only when the price
                // parsed.
                this.PriceHintLabel.Text = "CONSUMPTION COMPLETE" + Environment.NewLine + "RESULT : USD";
            }
        }

        /// <summary>
        /// This handler edits only EcaSub.Sea and never touches NormalSub, so the copying runs in
        /// one direction only.
        /// </summary>
        private async void OnInputEcaValueSubSpeed(object sender, EventArgs e)
        {
            var userInput = await ShowInputPromptAsync("12KT", this.viewModel.Bunker.BunkerConsumption.EcaSub.Sea.GetValueOrDefault(), 0, 100000);

            if (double.TryParse(userInput, out var value))
            {
                this.viewModel.Bunker.BunkerConsumption.EcaSub.Sea = value.LimitMaxValue(100000);

                this.viewModel.OnConsumtionValueChanged();
            }
        }
        /// <summary>
        /// Setting EcaSub.Idle here stops later normal idle entries from seeding it.
        /// </summary>
        private async void OnInputEcaValueSubIdle(object sender, EventArgs e)
        {
            var userInput = await ShowInputPromptAsync("IDLE", this.viewModel.Bunker.BunkerConsumption.EcaSub.Idle.GetValueOrDefault(), 0, 100000);

            if (double.TryParse(userInput, out var value))
            {
                this.viewModel.Bunker.BunkerConsumption.EcaSub.Idle = value.LimitMaxValue(100000);

                this.viewModel.OnConsumtionValueChanged();
            }
        }
        /// <summary>
        /// Once it is set here, EcaSub.Work is no longer overwritten by normal sub work entries.
        /// </summary>
        private async void OnInputEcaValueSubWork(object sender, EventArgs e)
        {
            var userInput = await ShowInputPromptAsync("WORK", this.viewModel.Bunker.BunkerConsumption.EcaSub.Work.GetValueOrDefault(), 0, 100000);

            if (double.TryParse(userInput, out var value))
            {
                this.viewModel.Bunker.BunkerConsumption.EcaSub.Work = value.LimitMaxValue(100000);

                this.viewModel.OnConsumtionValueChanged();
            }
        }
    }
}
