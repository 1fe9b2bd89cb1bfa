/*
 * Presents the port rotation list and keeps it in step with DataStore, which holds the real list
 * and its totals. Each edit goes to DataStore first, then LoadData(true) copies the list back into
 * the bound Items collection, and OnValueChanged asks DataStore to recalculate. A static
 * IsDataChanged flag lets other code request a reload that LoadData otherwise skips. GetDistance
 * calls MapViewModel off the UI thread, then applies the result, the SECA flags and the tab switch
 * on the main thread.
 */
using DistanceMobile.Types;
using DistanceMobile.Views;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace DistanceMobile.ViewModels
{
    public class PortRotationViewModel : BaseViewModel
    {
        PortRotationItem dragItem;
        /// <summary>
        /// Static, so every instance of this view model shares one total; the Total setter writes
        /// to this same field.
        /// </summary>
        public static PortRotationItem total = new PortRotationItem();
        bool isEmpty = true;
        Settings setting = DataStore.Setting;
        /// <summary>
        /// Static flag: LoadData without forceLoad reloads only while this is true, and a completed
        /// reload resets it to false.
        /// </summary>
        public static bool IsDataChanged = false;
        public PortRotationViewModel()
        {
            Title = "항구순서";
            Items = new ObservableCollection<PortRotationItem>();
            ClearCommand = new Command(Clear);
            AddItemCommand = new Command(OnAddItem);
        }
        public PortRotationItem DragItem
        {
            get => dragItem;
            set => dragItem = value;
        }

        public ObservableCollection<PortRotationItem> Items { get; }

        public Command AddItemCommand { get; }

        public Command ClearCommand { get; }

        public PortRotationItem Total
        {
            get => total;
            set => SetProperty(ref total, value);
        }
        public bool IsEmpty
        {
            get => isEmpty;
            set => SetProperty(ref isEmpty, value);
        }
        public Settings Setting
        {
            get => setting;
            set => SetProperty(ref setting, value);
        }

        /// <summary>
        /// Rebuilds Items from DataStore.Items rather than merging, so the bound collection ends up
        /// matching the store in the same order; Total is copied afterwards.
        /// </summary>
        public void LoadData(bool forceLoad = false)
        {
            if (!IsDataChanged && !forceLoad) return;
            IsBusy = true;

            try
            {
                Items.Clear();
                var data = DataStore.Items;
                IsEmpty = data.Count == 0;
                if (!IsEmpty)
                {
                    foreach (var item in data)
                    {
                        Items.Add(item);
                    }
                }

                Total = DataStore.Total;
                IsDataChanged = false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async void OnAddItem(object obj)
        {
            await Navigation.NavigateToAsync<SelectPortViewModel>(null);
        }
        public void OnValueChanged()
        {
            DataStore.Calculate();
        }
        /// <summary>
        /// Changes the first item in DataStore's list, so at least one item must exist, then
        /// recalculates.
        /// </summary>
        public void ChangeArrivalTime(DateTime dateTime)
        {
            var item = DataStore.Items.First();
            item.Arrival = dateTime;
            OnValueChanged();
        }
        public async Task EditPort(PortRotationItem item)
        {
            await Navigation.NavigateToAsync<SelectPortViewModel>(item);
        }

        /// <summary>
        /// The store is cleared before the forced reload, so the reload leaves Items empty and
        /// IsEmpty true.
        /// </summary>
        void Clear()
        {
            DataStore.Clear();
            LoadData(true);
            OnValueChanged();
        }

        /// <summary>
        /// After the move the first item's arrival is reset to now; the reload and recalculation
        /// then pick up the new order and times.
        /// </summary>
        public void DragDropItem(int itemHandle)
        {
            DataStore.DragDrop(DragItem, itemHandle);
            ChangeArrivalTime(DateTime.Now);
            LoadData(true);
            OnValueChanged();
        }

        public void DeleteItem(string id)
        {
            DataStore.DeleteItem(id);
            LoadData(true);
            OnValueChanged();
        }

        /// <summary>
        /// At least two ports are needed; with fewer, a toast shows for 3000 ms and no request is
        /// made.
        /// </summary>
        public void GetDistance()
        {
            if (Items.Count < 2)
            {
                Device.InvokeOnMainThreadAsync(async () => await Xamarin.Forms.Application.Current.MainPage.DisplayToastAsync("선택 포트가 2개 이상이 되도록 포트를 추가 해 주세요.", 3000));
                return;
            }
            _ = Task.Run(async () =>
            {
                try
                {
                    // The main page stays disabled while the request runs; the finally block
                    // enables it again, even after an exception or an early return.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = true;
                        Xamarin.Forms.Application.Current.MainPage.IsEnabled = false;
                    });
                    if (!await MapViewModel.GetDistanceAndDraw()) return;
                    await Device.InvokeOnMainThreadAsync(() =>
                    {
                        // Store results are applied before the SECA flags and the draw event, so
                        // the map draws from the updated data.
                        DataStore.CalculateGetDistanceData(GetDistanceManager.LastResult.GetDistanceData);
                        SetIsSecaPort(Items, GetDistanceManager.LastResult.GetDistanceData);
                        MapViewModel.InvokeDrawEvent(this);
                        var mainPage = Xamarin.Forms.Application.Current.MainPage as MainPage;
                        // The tab switch happens only when the main page is a MainPage; otherwise
                        // the results stay applied and nothing else happens.
                        if (mainPage == null) return;
                        mainPage.SwitchTab(Setting.IsMoveToMapAfterGetDistance ? MainPageTabType.Map : MainPageTabType.PortRotation);
                    });
                } 
                catch (Exception ex)
                {
                    CrashReportManager.SendReport(ex, "PortRotationListPage");
                    await Device.InvokeOnMainThreadAsync(async () => await Xamarin.Forms.Application.Current.MainPage.DisplayToastAsync("서버와 통신할 수 없습니다. 잠시 후에 다시 시도해 주세요.", 2000));
                }
                finally
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Xamarin.Forms.Application.Current.MainPage.IsEnabled = true;
                        IsBusy = false;
                    });
                }
            });
        }

        /// <summary>
        /// 계산 결과에서 포트 순위의 Seca 포트값을 설정하기
        /// </summary>
        /// <param name="items">BindingContext에서 읽은 포트 순위 아이템들</param>
        /// <param name="getDistanceData">엑셀 데이터와 웨이포인트 정보</param>
        public static void SetIsSecaPort(IEnumerable<PortRotationItem> items, DistanceList getDistanceData)
        {
            // dataIndex only moves forward, so each port is looked up starting from the entry
            // where the previous port matched. Example: ports A, B, C with entry 0 listing A and B
            // and entry 1 listing B and C; A and B match in entry 0, and C moves dataIndex to 1
            // and matches there.
            var listCount = items.Count();
            int dataIndex = 0;
            for (int k = 0; k < listCount; k++)
            {
                var item = items.ElementAt(k);
                var name = item.Port.Name;
                // Names are compared with the invariant culture, ignoring case.
                var wayPoint = getDistanceData[dataIndex].WayPointList.FirstOrDefault(e => e.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));

                while (wayPoint is null)
                {
                    dataIndex++;
                    wayPoint = getDistanceData[dataIndex].WayPointList.FirstOrDefault(e => e.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
                }
                item.IsSecaPort = wayPoint.IsInSeca;
            }
        }
        /// <summary>
        /// The new type sets the speed of the next port to the default ballast or laden speed; for
        /// the last item only its own type changes.
        /// </summary>
        public void ChangePortRoatationType(PortRotationType type, PortRotationItem item)
        {
            var currentIndex = Items.IndexOf(item);
            if (currentIndex < Items.Count - 1)
            {
                Items[currentIndex + 1].Speed = type is PortRotationType.Ballast ? Setting.DefaultBallastSpeed : Setting.DefaultLadenSpeed;
            }
            item.Type = type;
            OnValueChanged();
        }
        /// <summary>
        /// Every listed item gets the same weather factor, followed by one recalculation.
        /// </summary>
        public void ChangeAllWeatherFactor(double weatherFactor)
        {
            foreach (var item in Items)
            {
                item.Weather = weatherFactor;
            }
            OnValueChanged();
        }
    }
}
