/*
 * Fetches the vessel list from the server once and caches it. While loading, it sets IsBusy, and
 * it sets IsEmpty when the list is still empty afterwards. Save writes the chosen vessel into the
 * BunkerData given at construction, so the caller sees the choice through that shared object, and
 * then navigates back. Cancel navigates back without changing anything.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XamarinForms.DataForm;
using DistanceMobile.Helpers;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using Xamarin.Forms;

namespace DistanceMobile.ViewModels
{
    public class VesselManagerViewModel : BaseViewModel
    {
        private bool isEmpty;
        private BunkerData _bunkerData;
        private readonly Command _cancelCommand;
        public bool IsEmpty { get => isEmpty; set => SetProperty(ref isEmpty, value); }

        public List<VesselJsonData> VesselList 
        { 
            get => vesselList; 
            set => SetProperty(ref vesselList, value); 
        }

        private List<VesselJsonData> vesselList = new List<VesselJsonData>();

        /// <summary>
        /// Keeps the command out of any DevExpress DataForm built from this view model.
        /// </summary>
        [DataFormDisplayOptions(IsVisible = false)]
        public Command CancelCommand => _cancelCommand;

        public VesselManagerViewModel(BunkerData bunkerData)
        {
            _bunkerData = bunkerData;
            Title = Language.vessel_manager;
            _cancelCommand = new Command(CancelAsync);
        }

        async void CancelAsync()
        {
            // Task.WhenAll over a single task just awaits that task.
            await Task.WhenAll(Navigation.GoBackAsync());
        }

        public async Task Save(VesselJsonData vessel, string selectedType)
        {
           
            // The vessel is assigned before the parse call, and both act on the same shared
            // BunkerData.
            _bunkerData.Vessel = vessel;
            _bunkerData.ParseVesselToBunkerConsumption(selectedType);
               
            await Task.WhenAll(Navigation.GoBackAsync());
               
        }

        public async Task LoadVesselManager()
        {
            try
            {
                IsBusy = true;
                IsEmpty = false;
                // The server is only asked when the list is empty. A non-empty list is reused on
                // later calls, while an empty server reply causes a new fetch next time.
                if (!VesselList.Any())
                {
                    VesselList = (List<VesselJsonData>)await VesselManager.GetVesselsFromServer();
                }
            }
            finally
            {
                // This runs even if the fetch throws. The exception still propagates, but the busy
                // flag clears and IsEmpty reflects the list.
                IsBusy = false;
                if (!VesselList.Any())
                    IsEmpty = true;
            }
        }
    }
}
