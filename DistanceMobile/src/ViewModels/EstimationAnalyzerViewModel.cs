/*
 * Lets the user try out estimation figures on a copy of the stored estimation without touching the
 * stored one until they apply. OnAppearing clones the store's estimation, hooks its change events,
 * and snapshots bunker cost and duration; after that, every property change on the copy runs the
 * calculator with the selected analyzer type and those snapshots. Apply checks the ranges, writes
 * a fresh clone back to the store, recalculates the store and navigates back. OnAppearing must run
 * before any edit, since it sets up the handler.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using DistanceMobileCore.Calculators;

using Xamarin.Forms;
using DevExpress.XamarinForms.Editors;
using mny = DistanceMobileCore.Localization.Multilanguages;


namespace DistanceMobile.ViewModels {
    public class EstimationAnalyzerViewModel : BaseViewModel {
        /// 運賃タイプ.
        private DistanceMobileCore.Types.EstimatonAnalyzerType analyzerType;

        public DistanceMobileCore.Types.EstimatonAnalyzerType EstimationAnalyzerType {
            get => analyzerType;
            set => SetProperty(ref analyzerType, value, nameof(EstimationAnalyzerType));
        }

        /// <summary>
        /// Snapshots taken in OnAppearing; they are passed to every Calculate call but are not
        /// refreshed while this screen stays open.
        /// </summary>
        private double bunkerCost;
        private double duration;

        private DistanceMobileCore.Types.EstimationData estimation = new EstimationData();

        public DistanceMobileCore.Types.EstimationData Estimation {
            get => estimation;
            set => SetProperty(ref estimation, value, nameof(Estimation));
        }

        private EstimationAnalyzerCalculator calculator = new EstimationAnalyzerCalculator();


        public EstimationAnalyzerViewModel() => Title = mny.EstimationAnalyzerCaption;

        /// <summary>
        /// Dataタイプが編集された場合.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEstimationPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Editing Freight or Quantity clears the lump-sum flag so that revenue follows from
            // these inputs again.
            if (e.PropertyName == nameof(EstimationData.Freight) ||
                e.PropertyName == nameof(EstimationData.Quantity)) {
                Estimation.IsLumpsumRevenue = false;
            }
            calculator.Calculate( 
                EstimationAnalyzerType,
                Estimation,
                bunkerCost,
                duration);
        }


        public void OnAppearing() {
            // Each appearance works on a new clone with its own handler, so edits here do not
            // reach the store before Apply.
            Estimation = BaseViewModel.DataStore.Estimation.Clone() as EstimationData;
            Estimation.PropertyChanged += OnEstimationPropertyChanged;

            //  燃料コスト.
            bunkerCost = BaseViewModel.DataStore.Bunker.BunkerCost;
            //  日数.
            duration = BaseViewModel.DataStore.Total.Duration;
        }


        /// <summary>
        /// アプライ.
        /// </summary>
        public async Task Apply() {
            //  入力チェック.
            if (!IsValidInput()) {
                throw new NPRuntimeException(mny.DidNotEnterACorrectValue);
            }
            //  印刷用データにセット.
            BaseViewModel.DataStore.Estimation = Estimation.Clone() as DistanceMobileCore.Types.EstimationData;

            // 再計算.
            BaseViewModel.DataStore.Calculate();

            await Navigation.GoBackAsync();
        }


        /// <summary>
        /// The bounds are inclusive: a Freight of 999999 passes and one of 1000000 fails, as does
        /// any negative value.
        /// </summary>
        private bool IsValidInput() {
            if (Estimation.Freight < 0 || Estimation.Freight > 999999) {
                return false;
            }
            if (Estimation.Quantity < 0 || Estimation.Quantity > 999999) {
                return false;
            }
            if (Estimation.DailyHire < 0 || Estimation.DailyHire > 999999999999) {
                return false;
            }
            return true;
        }
    }
}
