/*
 * Binds the estimation and bunker screen straight to the objects held by the shared data store, so
 * each edit changes the stored data and triggers a store-wide recalculation. LoadData points the
 * view model at the store's current objects and attaches the change handler exactly once. The
 * handler keeps the lump-sum revenue flag in step with Freight and Quantity. It recalculates for
 * every change except Revenue, whose edits go through SetIsLumpsumRevenue instead. The remaining
 * methods navigate to the bunker, analyzer and report screens, or zero all inputs through Clear.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using DistanceMobile.Types;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using DistanceMobileCore.Calculators;

using Xamarin.Forms;
using DevExpress.XamarinForms.Editors;
using mny = DistanceMobileCore.Localization.Multilanguages;


namespace DistanceMobile.ViewModels {
    public class EstimationViewModel : BaseViewModel {
        public bool IsLoading {
            get => isLoading;
            set => SetProperty(ref isLoading, value, nameof(IsLoading));
        }

        private bool isLoading;
        private bool isBusy;

        public string SlotName {
            get => slotName;
            set => SetProperty(ref slotName, value, nameof(SlotName));
        }
        private string slotName = string.Empty;


        public EstimationData EstimationData {
            get => estimationData;
            set => SetProperty(ref estimationData, value, nameof(EstimationData));
        }
        private EstimationData estimationData = new EstimationData();


        public BunkerData BunkerData {
            get => bunkerData;
            set => SetProperty(ref bunkerData, value, nameof(BunkerData));
        }
        private BunkerData bunkerData = new BunkerData();

        public DistanceMobile.Types.Settings Setting {
            get => setting;
            set => SetProperty(ref setting, value, nameof(Setting));
        }
        /// <summary>
        /// Taken from the store once, when the view model is created.
        /// </summary>
        private DistanceMobile.Types.Settings setting = BaseViewModel.DataStore.Setting;


        public EstimationViewModel() => Title = mny.EstimationCaption;

        public void LoadData() {
            //  伝票スロット名.
            SlotName = BaseViewModel.DataStore.DataName;
            //  見積情報.
            EstimationData = BaseViewModel.DataStore.Estimation;
            // Removing the handler before adding it keeps repeated LoadData calls from running the
            // recalculation several times for one change.
            EstimationData.PropertyChanged -= OnEstimationDataPropertyChanged;
            EstimationData.PropertyChanged += OnEstimationDataPropertyChanged;
            //  燃料情報の取得.
            BunkerData = BaseViewModel.DataStore.Bunker;
        }

        private void OnEstimationDataPropertyChanged(object sender, PropertyChangedEventArgs e) {

            // The flag is set only when both inputs are zero. For example, Quantity 0 and Freight
            // 0 give true, while Quantity 100 and Freight 0 give false.
            if (e.PropertyName == nameof(EstimationData.Freight) ||
                e.PropertyName == nameof(EstimationData.Quantity)) {
                EstimationData.IsLumpsumRevenue =
                    EstimationData.Quantity == decimal.Zero && EstimationData.Freight == decimal.Zero;
            }

            // A Revenue change is left to SetIsLumpsumRevenue, so that the store is not
            // recalculated before the flag has been decided.
            if (e.PropertyName != nameof(EstimationData.Revenue)) {
                BaseViewModel.DataStore.Calculate();
            }
        }

        public void SetIsLumpsumRevenue() {
            // Revenue counts as a lump sum when it differs from Freight times Quantity. For
            // example, Freight 10 and Quantity 100 with Revenue 1000 give false, while Revenue
            // 1200 gives true.
            EstimationData.IsLumpsumRevenue = EstimationData.Revenue != EstimationData.Freight * EstimationData.Quantity;
            BaseViewModel.DataStore.Calculate();
        }


        /// <summary>
        /// 燃料情報.
        /// </summary>
        /// <returns></returns>
        public async Task ShowBunkerInfo() {
            await Navigation.NavigateToAsync<BunkerInfoViewModel>();
        }

        /// <summary>
        /// 見積情報分析.
        /// </summary>
        /// <returns></returns>
        public async Task ShowEstimationAnalyzer() {
            await Navigation.NavigateToAsync<EstimationAnalyzerViewModel>();
        }

        /// <summary>
        /// 印刷.
        /// </summary>
        /// <returns></returns>
        public async Task ShowReport() {
            await Navigation.NavigateToAsync<ReportViewModel>();
        }

        /// <summary>
        /// Each assignment can raise PropertyChanged and trigger a recalculation. The final
        /// Calculate covers the bunker cost, which goes through no handler here; it is kept as a
        /// lump sum of zero, since Calculate otherwise works it out again from consumption.
        /// </summary>
        public void Clear() {
            // Quantity and Freight are zeroed first, so the handler's lump-sum rule already sees
            // both at zero when Revenue is cleared.
            EstimationData.Quantity = decimal.Zero;
            EstimationData.Freight = decimal.Zero;
            EstimationData.Revenue = decimal.Zero;
            EstimationData.TotalCommission = decimal.Zero;
            EstimationData.OtherCharge = decimal.Zero;
            EstimationData.DailyHire = decimal.Zero;
            EstimationData.AddressCommission = decimal.Zero;
            BunkerData.IsLumpsum = true;
            BunkerData.BunkerCost = 0;
            BaseViewModel.DataStore.Calculate();
        }
    }
}
