using System.Threading.Tasks;
using DistanceMobile.Types;
using DistanceMobileCore;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Types;

namespace DistanceMobile.ViewModels
{
    /// <summary>
    /// The menu sheet's model: saves the current rotation to a profile slot and loads it back,
    /// opens the settings and keeps the default ballast and laden speeds.
    /// </summary>
    public class MenuSheetViewModel : BaseViewModel
    {
        public Settings Setting => DataStore.Setting;

        /// <summary>
        /// Saves the rotation, estimation, bunker and last distance result under the slot and
        /// name; the name becomes the current profile's name.
        /// </summary>
        public void Save(int slot, string name)
        {
            var data = new FileData
            {
                appVersion = AppInfo.AppVersionMajor,
                Items = DataStore.Items,
                Estimation = DataStore.Estimation,
                Bunker = DataStore.Bunker,
                DistanceResult = GetDistanceManager.LastResult,
            };
            SaveManager.SaveFileData(slot, name, data);
            DataStore.DataName = name;
        }

        /// <summary>
        /// Reads the slot back into the DataStore and the last distance result, recalculates, and
        /// flags the list and the map for a redraw.
        /// </summary>
        public void Load(int slot, string name)
        {
            var text = CryptoManager.GetInstance().DecryptBySavedKey(FileManager.ReadFile(FileManager.GetSlotPath(slot, name)));
            var data = JsonLib.Deserialize<FileData>(text);

            DataStore.Items = data.Items;
            DataStore.Estimation = data.Estimation;
            DataStore.Bunker = data.Bunker;
            DataStore.DataName = name;
            if (data.DistanceResult != null)
            {
                // The route drawing is not saved, so it is built again from the saved legs.
                data.DistanceResult.DistanceRouteData = DistanceRouteDrawManager.DrawDistanceRoute(data.DistanceResult.OriginPorts, data.DistanceResult.GetDistanceData);
            }
            GetDistanceManager.LastResult = data.DistanceResult;
            MapObjectManager.GetDistanceResult = data.DistanceResult ?? new GetDistanceResult();
            DataStore.Calculate();

            PortRotationViewModel.IsDataChanged = true;
            MapViewModel.IsMapDataChanged = true;
            MapViewModel.IsTotalDataChanged = true;
        }

        public Task ShowSetting()
        {
            return Navigation.NavigateToAsync<SettingViewModel>();
        }

        public Task SaveDefaultSpeed(double ballast, double laden)
        {
            Setting.DefaultBallastSpeed = ballast;
            Setting.DefaultLadenSpeed = laden;
            return Setting.SaveSettings();
        }
    }
}
