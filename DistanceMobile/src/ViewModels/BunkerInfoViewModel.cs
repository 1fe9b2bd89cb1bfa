/*
 * Edits bunker (fuel) cost settings for a voyage and keeps a computed bunker amount current. The
 * constructor takes the shared store's bunker through Clone and the store's port rotation items.
 * Every edit path changes Bunker and then runs Calculator.CalculateBunker over those items. Server
 * prices are fetched in the background and applied per fuel type through reflection on property
 * names. Save puts Bunker back into the store, recalculates the store and persists the four slot
 * prices in application properties, which LoadPriceRecent reads back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using DevExpress.XamarinForms.DataForm;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Extensions;
using DistanceMobileCore;
using DistanceMobileCore.Calculators;
using DistanceMobileCore.Types;
using Xamarin.Essentials;

namespace DistanceMobile.ViewModels
{
    public class BunkerInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Working value bound to the page; the store receives it only in Save, so Cancel leaves
        /// the store as it was.
        /// </summary>
        private BunkerData bunker = new BunkerData();
        /// <summary>
        /// Null until Init succeeds; ChangeBunkerPrice calls Init again while it is still null.
        /// </summary>
        private BunkerPriceData bunkerPrice;
        /// <summary>
        /// May hold any object with a settable BunkerType property, because ChangeBunkerType
        /// reaches that property through reflection.
        /// </summary>
        private object selectedConsumption;
        /// <summary>
        /// Replaced in the constructor by the store's items and passed with Bunker to every
        /// calculation.
        /// </summary>
        private IEnumerable<PortRotationItem> portRotationItems = new List<PortRotationItem>();
        private readonly Calculator calculator = new Calculator();

        public object SelectedConsumption { get => selectedConsumption; set => selectedConsumption = value; }

        /// <summary>
        /// The fuel types offered by the page's fuel picker.
        /// </summary>
        public Array BunkerTypes => Enum.GetValues(typeof(BunkerType));

        private string priceText;
        public string PriceText { get => priceText; set => SetProperty(ref priceText, value); }

        public BunkerData Bunker
        {
            get => bunker;
            set => SetProperty(ref bunker, value);
        }

        [DataFormDisplayOptions(IsVisible = false)]
        public Command SaveCommand { get; }
        [DataFormDisplayOptions(IsVisible = false)]
        public Command CancelCommand { get; }

        [DataFormDisplayOptions(IsVisible = false)]
        public Command LoadVesselCommand { get; }

        public BunkerInfoViewModel()
        {
            Title = "Bunker Info";
            Bunker = (BunkerData)BaseViewModel.DataStore.Bunker.Clone();
            LoadVesselCommand = new Command(async () => await LoadVessel());
            portRotationItems = BaseViewModel.DataStore.Items;
            CancelCommand = new Command(async () => await Cancel());
            SaveCommand = new Command(async (obj) => await Save(obj));
        }

        public void OnAppearing()
        {
            // Init is started on a worker thread and not awaited, so the calculation below runs
            // without waiting for server prices. A lump-sum bunker returns early because
            // CalculateBunkerAmount would clear IsLumpsum.
            _ = Task.Run(Init);

            if (Bunker.IsLumpsum)
            {
                return;
            }

            CalculateBunkerAmount();
        }

        private async Task Init()
        {
            try
            {
                this.bunkerPrice = await BunkerPriceManager.GetBunkerPriceFromServer();
            }
            catch (NPRuntimeException ex)
            {
                // Init runs off the UI thread, so the toast is marshalled to the main thread. On
                // failure bunkerPrice keeps its earlier value, which is null the first time.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await Application.Current.MainPage.DisplayToastAsync(ex.Message, 1000);
                });

                return;
            }
        }

        private async Task LoadVessel()
        {
            await Navigation.NavigateToAsync<VesselManagerViewModel>(Bunker);
        }

        private async Task Cancel()
        {
            await Navigation.GoBackAsync();
        }

        private async Task Save(object previousPage)
        {
            // The store must hold the edited bunker before its Calculate runs; the prices are
            // persisted afterwards.
            BaseViewModel.DataStore.Bunker = Bunker;
            BaseViewModel.DataStore.Calculate();

            ChangeBunkerProperties();

            await Navigation.GoBackAsync();
        }

        public void ChangeBunkerType(BunkerType bunkerType)
        {
            // With nothing selected the type change is dropped and nothing is recalculated.
            if (SelectedConsumption == null)
            {
                return;
            }

            var consPropInfo = SelectedConsumption.GetType().GetProperty("BunkerType");

            consPropInfo.SetValue(SelectedConsumption, bunkerType);

            // The price stored for the new type in BunkerTypePrice is copied to every slot that
            // now uses that type.
            ChangeBunkerValue(bunkerType, Bunker.BunkerTypePrice[bunkerType]);
            CalculateBunkerAmount();
        }

        public void OnConsumtionValueChanged()
        {
            // A consumption edit replaces the bunker's vessel with a new VesselJsonData before
            // recalculating.
            Bunker.Vessel = new VesselJsonData();

            CalculateBunkerAmount();
        }

        public void OnPriceValueChanged(BunkerType? type, double price)
        {
            ChangeBunkerValue(type, price);
            CalculateBunkerAmount();
            // Null-type example: a null Nullable gives an empty string from ToString, so the text
            // starts with a space. With type Abc, price 512.5 and cost 10000, it reads "ABC 512.50
            // / 10,000.00" in a culture that uses a comma group separator.
            PriceText = $"{type.ToString().ToUpper()} {price:N2} / {Bunker.BunkerCost:N2}";
        }

        private void ChangeBunkerValue(BunkerType? type, double value)
        {
            // A slot with no fuel type yet shares its price with no other slot.
            if (type == null)
            {
                return;
            }

            // The four checks are independent, not else-if, so every slot sharing the type gets
            // the price. If NormalMain and EcaSub both use one type, both of their prices change.
            if (type == Bunker.BunkerConsumption.NormalMain.BunkerType)
            {
                Bunker.NormalMainPrice = value;
            }
            if (type == Bunker.BunkerConsumption.EcaMain.BunkerType)
            {
                Bunker.EcaMainPrice = value;
            }
            if (type == Bunker.BunkerConsumption.NormalSub.BunkerType)
            {
                Bunker.NormalSubPrice = value;
            }
            if (type == Bunker.BunkerConsumption.EcaSub.BunkerType)
            {
                Bunker.EcaSubPrice = value;
            }
        }

        private void CalculateBunkerAmount()
        {
            // Any computed update switches the bunker out of lump-sum mode.
            Bunker.IsLumpsum = false;
            calculator.CalculateBunker(portRotationItems, Bunker);
        }

        /// <summary>
        /// value names a BunkerPriceData property. With no match, the prices stay unchanged but the
        /// amount is still recalculated; if Init fails again, the method returns without
        /// recalculating.
        /// </summary>
        public async Task ChangeBunkerPrice(string value)
        {
            if (bunkerPrice == null)
            {
                await Init();

                if (bunkerPrice == null)
                {
                    return;
                }
            }

            var props = typeof(BunkerPriceData).GetProperties();

            for (var i = 0; i < props.Length; i++)
            {
                PropertyInfo prop = props[i];

                if (string.Equals(value, prop.Name))
                {
                    // The matched property's value is read as a BunkerPrice and spread over all
                    // four slots.
                    this.UpdateBunkerPrice((BunkerPrice)prop.GetValue(bunkerPrice));
                    break;
                }
            }

            CalculateBunkerAmount();
        }

        private void UpdateBunkerPrice(BunkerPrice bp)
        {
            this.Bunker.NormalMainPrice = GetBunkerPrice(this.Bunker.BunkerConsumption.NormalMain.BunkerType, bp);
            this.Bunker.EcaMainPrice = GetBunkerPrice(this.Bunker.BunkerConsumption.EcaMain.BunkerType, bp);
            this.Bunker.NormalSubPrice = GetBunkerPrice(this.Bunker.BunkerConsumption.NormalSub.BunkerType, bp);
            this.Bunker.EcaSubPrice = GetBunkerPrice(this.Bunker.BunkerConsumption.EcaSub.BunkerType, bp);
        }

        /// <summary>
        /// The fuel type's name is upper-cased and compared with BunkerPrice property names, so a
        /// type named Abc reads the property ABC. A null type or no match yields 0.
        /// </summary>
        private double GetBunkerPrice(BunkerType? type, BunkerPrice bp)
        {
            var props = typeof(BunkerPrice).GetProperties();

            for (var i = 0; i < props.Length; i++)
            {
                PropertyInfo prop = props[i];

                if (string.Equals(type?.ToString().ToUpper(), prop.Name))
                {
                    var val = prop.GetValue(bp);

                    return (double)val;
                }
            }

            return 0;
        }


        public void LoadPriceRecent()
        {
            // Each slot is restored only when its key exists and holds a double; otherwise the
            // slot keeps its current price.
            if(Application.Current.Properties.TryGetValue("NormalMainPrice", out var nmp))
            {
                if(nmp is double)
                {
                    var val = (double)nmp;
                    Bunker.NormalMainPrice = val;
                }
            }

            if (Application.Current.Properties.TryGetValue("ECAMainPrice", out var ecamp))
            {
                if (ecamp is double)
                {
                    var val = (double)ecamp;
                    Bunker.EcaMainPrice = val;
                }
            }

            if (Application.Current.Properties.TryGetValue("NormalSubPrice", out var nsp))
            {
                if (nsp is double)
                {
                    var val = (double)nsp;
                    Bunker.NormalSubPrice = val;
                }
            }

            if (Application.Current.Properties.TryGetValue("ECASubPrice", out var ecasp))
            {
                if (ecasp is double)
                {
                    var val = (double)ecasp;
                    Bunker.EcaSubPrice = val;
                }
            }

            // The calculator is called directly here, so IsLumpsum is not cleared, unlike in
            // CalculateBunkerAmount.
            calculator.CalculateBunker(portRotationItems, Bunker);
        }

        private void ChangeBunkerProperties()
        {
            // These key names must match those read in LoadPriceRecent.
            Application.Current.Properties["NormalMainPrice"] = Bunker.NormalMainPrice;
            Application.Current.Properties["ECAMainPrice"] = Bunker.EcaMainPrice;
            Application.Current.Properties["NormalSubPrice"] = Bunker.NormalSubPrice;
            Application.Current.Properties["ECASubPrice"] = Bunker.EcaSubPrice;
            // The returned task is not awaited, so Save navigates back without waiting for the
            // write.
            Application.Current.SavePropertiesAsync();
        }
    }
}
