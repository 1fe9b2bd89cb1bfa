/*
 * Shows a Google map with fixed sea-area polygons, typhoon tracks, ports and a computed route,
 * plus labels with route totals. DrawMap is the single refresh path. It runs on the main thread,
 * reloads typhoon data at most once an hour, and rebuilds the map layers and total labels only
 * while the shared change flags on MapViewModel are set, clearing each flag once it has been
 * handled. Tapping a routing-point pin or its info window opens an action sheet. The choice edits
 * the last distance result, recomputes the route and calls DrawMap again. The camera-idle handler
 * keeps the zoom between 1 and 6.
 */
using DistanceMobile.Controls;
using DistanceMobile.ViewModels;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.GoogleMaps.Helpers;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : ContentPage
    {
        /// <summary>
        /// Time of the last successful typhoon load. It is assigned only after LoadTyphoon returns,
        /// so a load that throws is retried on the next DrawMap.
        /// </summary>
        private DateTime _lastDate;
        /// <summary>
        /// Zoom bounds, enforced after the camera stops moving in GoogleMapCameraIdled.
        /// </summary>
        private readonly double MinZoomLevel;
        private readonly double MaxZoomLevel;
        /// <summary>
        /// Set for the whole awaited body of DrawMap, so a call arriving while a load is in
        /// progress returns at once instead of starting a second load.
        /// </summary>
        private bool _isLoadingData;
        private readonly MapViewModel _model;

        private MapViewModel Model
        {
            get
            {
                return _model;
            }
        }

        public MapPage()
        {
            InitializeComponent();

            // 최근 업데이트 시간
            // None yet, so the first DrawMap loads the storms.
            _lastDate = DateTime.MinValue;

            MinZoomLevel = 1;
            MaxZoomLevel = 6;

            // The polygons are added once here. ClearPolylines never touches the Polygons
            // collection, so these areas survive every redraw.
            DrawArea(AreaManager.AreaType.SECA);
            DrawArea(AreaManager.AreaType.PIRATE);

            GoogleMap.UiSettings.ZoomControlsEnabled = false;
            GoogleMap.UiSettings.RotateGesturesEnabled = false;

            GoogleMap.PinClicked += MapPin_PinClicked;
            GoogleMap.InfoWindowClicked += GoogleMapOnInfoWindowClicked;
            GoogleMap.CameraIdled += GoogleMapOnCameraIdled;

            BindingContext = _model = new MapViewModel();

            // DrawEvent is static, so whoever raises it on MapViewModel triggers a redraw of this
            // page. The lambda keeps a reference to this page.
            MapViewModel.DrawEvent += (sender, args) => DrawMap();
        }

        private void DrawArea(AreaManager.AreaType type)
        {
            foreach (var area in AreaManager.GetAreaPolygons(type))
            {
                GoogleMap.Polygons.Add(area);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, but DrawMap returns early when no flag is set and less
            // than an hour has passed.
            DrawMap();
        }

        public void DrawMap()
        {
            // ReSharper disable once AssignmentIsFullyDiscarded
            _ = MainThread.InvokeOnMainThreadAsync(async () =>
            {
                // Both guards are checked inside the main-thread callback, so they are evaluated
                // on that thread before _isLoadingData is set.
                if (!IsUpdateRequired() || _isLoadingData)
                {
                    return;
                }

                _isLoadingData = true;
                Model.IsBusy = true;
                // The map is disabled while layers are being replaced and re-enabled in finally.
                GoogleMap.IsEnabled = false;

                //맵 데이터 갱신 확인
                try
                {
                    // Example: after a load at 10:00, a call at 10:30 skips the load and one at
                    // 11:01 reloads.
                    if (DateTime.Now > _lastDate.AddHours(1))
                    {
                        await Model.LoadTyphoon();
                        _lastDate = DateTime.Now;
                        // A fresh typhoon load forces the full layer rebuild in the next step.
                        MapViewModel.IsMapDataChanged = true;
                    }

                    if (MapViewModel.IsMapDataChanged)
                    {
                        ClearMap();
                        MapViewModel.IsMapDataChanged = false;
                    }

                    if (MapViewModel.IsTotalDataChanged)
                    {
                        DrawTotalInformation(MapViewModel.DataStore.Total);
                        MapViewModel.IsTotalDataChanged = false;
                    }
                }
                catch (NPRuntimeException ex)
                {
                    await Application.Current.MainPage.DisplayToastAsync(ex.Message, 1000);
                }
                finally
                {
                    // Restoring these in finally means a failed load cannot leave _isLoadingData
                    // set and block later redraws.
                    GoogleMap.IsEnabled = true;
                    Model.IsBusy = false;
                    _isLoadingData = false;
                }
            });
        }

        /// <summary>
        /// Returns true if either change flag is set, otherwise only when an hour has passed since
        /// _lastDate. Example: no flags, last load 09:00, now 09:59 gives false; now 10:01 gives
        /// true.
        /// </summary>
        public bool IsUpdateRequired()
        {
            if (!MapViewModel.IsMapDataChanged && !MapViewModel.IsTotalDataChanged)
            {
                return _lastDate.AddHours(1) < DateTime.Now;
            }

            return true;
        }

        private void ClearMap()
        {
            try
            {
                if (GoogleMap == null)
                {
                    return;
                }

                // The order is fixed: clear, typhoon, ports, routes. The camera move requested by
                // routes is queued after the one requested by ports.
                ClearPolylines();
                DrawTyphoonPort();
                DrawPortAndArea();
                DisplayRoutes();
            }
            catch (Exception ex)
            {
                // The original exception goes only to the crash report. It is rethrown as
                // NPRuntimeException with a user-facing message so DrawMap's catch shows it as a
                // toast.
                CrashReportManager.SendReport(ex, "HomePage.ClearMap");
                throw new NPRuntimeException("Map 초기화 중 문제가 발생했습니다.");
            }
        }

        private void ClearPolylines()
        {
            GoogleMap.Polylines.Clear();
            GoogleMap.Pins.Clear();
            GoogleMap.Circles.Clear();
        }

        /// <summary>
        /// Typhoon objects are added only when data exists and the setting shows typhoons;
        /// otherwise the layer stays empty after ClearPolylines.
        /// </summary>
        private void DrawTyphoonPort()
        {
            if (MapObjectManager.Typhoon != null)
            {
                if (MapViewModel.Setting.IsShowTyphoon)
                {
                    foreach (Pin pin in MapObjectManager.Typhoon?.Pins)
                    {
                        GoogleMap.Pins.Add(pin);
                    }

                    foreach (Polyline polyline in MapObjectManager.Typhoon?.Polylines)
                    {
                        GoogleMap.Polylines.Add(polyline);
                    }

                    foreach (Circle circle in MapObjectManager.Typhoon?.Circles)
                    {
                        GoogleMap.Circles.Add(circle);
                    }
                }

            }
        }

        private void DrawPortAndArea()
        {
            // MapObjectManager.Ports is read right after MapViewModel.DrawPorts runs.
            MapViewModel.DrawPorts();

            if (MapObjectManager.Ports != null)
            {
                foreach (Pin pin in MapObjectManager.Ports?.Pins)
                {
                    GoogleMap.Pins.Add(pin);
                }

                foreach (Polyline polyline in MapObjectManager.Ports?.Polylines)
                {
                    GoogleMap.Polylines.Add(polyline);
                }

                foreach (Circle circle in MapObjectManager.Ports?.Circles)
                {
                    GoogleMap.Circles.Add(circle);
                }

                // Typhoon pins are added before port pins, and route pins only afterwards in
                // DisplayRoutes. So when Ports has pins, Pins.Last() here is the last port pin.
                if (MapObjectManager.Ports.Pins.Count > 0)
                {
                    if (GoogleMap.Pins.Count > 0)
                    {
                        MoveCameraToPosition(GoogleMap.Pins.Last().Position);
                    }
                }
            }
        }

        private void DisplayRoutes()
        {
            if (MapObjectManager.GetDistanceResult != null)
            {
                if (MapObjectManager.GetDistanceResult?.DistanceRouteData?.Pins != null)
                {
                    foreach (Pin pin in MapObjectManager.GetDistanceResult?.DistanceRouteData?.Pins)
                    {
                        GoogleMap.Pins.Add(pin);
                    }
                }

                if (MapObjectManager.GetDistanceResult?.DistanceRouteData?.Polylines != null)
                {
                    foreach (Polyline polyline in MapObjectManager.GetDistanceResult?.DistanceRouteData?.Polylines)
                    {
                        GoogleMap.Polylines.Add(polyline);
                    }
                }

                // 지도 위치
                if (MapObjectManager.GetDistanceResult.DistanceRouteData?.RoutingPoints != null)
                {
                    MoveCameraToPosition(MapObjectManager.GetDistanceResult.DistanceRouteData.Center);
                }
            }
        }

        private void MoveCameraToPosition(Position pos)
        {
            // Fire-and-forget: callers inside ClearMap do not wait for the camera to move.
            _ = MainThread.InvokeOnMainThreadAsync(async () => await MoveCameraPositionAsync(pos));
        }

        private async Task MoveCameraPositionAsync(Position position)
        {
            // Zoom 4 lies inside the 1–6 range enforced on camera idle. InitialCameraUpdate is set
            // to the same update as the move.
            GoogleMap.InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(position, 4);
            await GoogleMap.MoveCamera(CameraUpdateFactory.NewPositionZoom(position, 4));
        }

        /// <summary>
        /// SeaDays is in days and is multiplied by 24 for the hour unit. Example: 1.5 days shows as
        /// "36.00 시간".
        /// </summary>
        private void DrawTotalInformation(PortRotationItem total)
        {
            LabelDistance.Text = "총 거리 : " + TotalValueToString(total.Distance) + " M/M";
            LabelEca.Text = "총 ECA : " + TotalValueToString(total.Eca);

            if (MapViewModel.Setting.TimeUnitType == TimeUnitType.Days)
                LabelSeaDays.Text = "총 기간 : " + TotalValueToString(total.SeaDays) + @" 일";
            else
                LabelSeaDays.Text = "총 기간 : " + TotalValueToString(total.SeaDays * 24) + @" 시간";
        }

        private string TotalValueToString(double value)
        {
            // N2 gives two decimals with the current culture's group separator, so 1234.5 becomes
            // "1,234.50" in cultures that use commas.
            return value.ToString(@"N2");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Device.BeginInvokeOnMainThread(async () =>
             {
                 await MenuSheet.CloseSheet();
             });
        }

        /// <summary>
        /// Pins without a Tag keep the map's default click behaviour. ROUTING_POINT pins open the
        /// action sheet. TYPHOON pins are marked handled only, which suppresses the default
        /// behaviour.
        /// </summary>
        private void MapPin_PinClicked(object s, PinClickedEventArgs e)
        {
            if (e.Pin?.Tag != null)
            {
                if ((MarkerManager.MarkerType)e.Pin.Tag == MarkerManager.MarkerType.ROUTING_POINT)
                {
                    e.Handled = true;
                    ShowPortInfo(e.Pin.Label, (DistanceData)e.Pin.GetValue(MarkerManager.DistanceDataBindableProperty));
                }
            }

            if (e.Pin?.Tag != null)
            {
                if ((MarkerManager.MarkerType)e.Pin.Tag == MarkerManager.MarkerType.TYPHOON)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// PORT info windows go to the view model's port info. ROUTING_POINT info windows open the
        /// same action sheet as a pin click.
        /// </summary>
        private async void GoogleMapOnInfoWindowClicked(object s, InfoWindowClickedEventArgs e)
        {

            if (e.Pin?.Tag != null)
            {
                if ((MarkerManager.MarkerType)e.Pin.Tag == MarkerManager.MarkerType.PORT)
                {
                    await _model.ShowPortInfo(e.Pin.Label);
                }
                else if ((MarkerManager.MarkerType)e.Pin.Tag == MarkerManager.MarkerType.ROUTING_POINT)
                {
                    ShowPortInfo(e.Pin.Label, (DistanceData)e.Pin.GetValue(MarkerManager.DistanceDataBindableProperty));
                }
            }
        }

        /// <summary>
        /// Shows an action sheet for a tapped stop, applies the choice to
        /// GetDistanceManager.LastResult, requests a new distance result and then redraws. IsBusy
        /// is cleared in finally on every path, including cancel.
        /// </summary>
        private async void ShowPortInfo(string pressedPortName, DistanceData distanceData)
        {
            try
            {
                Model.IsBusy = true;

                var distanceDataTotalPortNameList = new System.Collections.Generic.List<string> { distanceData.FromPort };
                // The sheet always offers removal, plus the name of each routing point whose
                // waypoint name equals the tapped label.
                var portListViewActionList = new System.Collections.Generic.List<string> { "항차 삭제" };

                MapViewModel.RpList.Clear();

                foreach (RoutingPoint rp in distanceData.RoutingPointList)
                {
                    if (!string.IsNullOrWhiteSpace(rp.WayPoint.Name))
                    {
                        distanceDataTotalPortNameList.Add(rp.WayPoint.Name);

                        if (rp.WayPoint.Name == pressedPortName)
                        { 
                            // Case-insensitive de-duplication: routing points "Suez" and "SUEZ" on
                            // the same waypoint give one entry.
                            if (!portListViewActionList.Contains(rp.Name, StringComparer.InvariantCultureIgnoreCase))
                            {
                                portListViewActionList.Add(rp.Name);
                            }
                        }
                    }
                }

                distanceDataTotalPortNameList.Add(distanceData.ToPort);

                #region ActionSheet
                string action = await DisplayActionSheet("Menu", "Cancel", null, portListViewActionList.ToArray());

                // Cancel or dismissing the sheet changes nothing.
                if (string.IsNullOrWhiteSpace(action) || action.Equals("Cancel")) return;
                ClearPolylines();

                if (!action.Equals("항차 삭제"))
                {
                    // Marks the first routing point whose name matches the choice, ignoring case.
                    // The rebuild loop below includes only routing points with IsChanged set.
                    distanceData.RoutingPointList.Find(model => model.Name.Equals(action, StringComparison.InvariantCultureIgnoreCase)).IsChanged = true;
                }

                // When the tapped label is the leg's start or end port, that port is nulled out of
                // the leg that arrives there and the leg that leaves it, so the rebuild skips it.
                // Example: legs A→B, B→C, tapping B sets ToPort of leg 0 and FromPort of leg 1 to
                // null, giving A, C. This is the 항차 삭제 choice; a routing point keeps the port.
                else if (distanceData.FromPort.Equals(pressedPortName, StringComparison.InvariantCultureIgnoreCase) || distanceData.ToPort.Equals(pressedPortName, StringComparison.InvariantCultureIgnoreCase))
                {
                    DistanceData target = GetDistanceManager.LastResult.GetDistanceData.Find(model => model.ToPort.Equals(pressedPortName, StringComparison.InvariantCultureIgnoreCase));

                    int index = GetDistanceManager.LastResult.GetDistanceData.IndexOf(target);
                    if (GetDistanceManager.LastResult.GetDistanceData.Count > index + 1)
                    {
                        GetDistanceManager.LastResult.GetDistanceData[index + 1].FromPort = null;
                    }
                    if (index >= 0)
                    {
                        GetDistanceManager.LastResult.GetDistanceData[index].ToPort = null;
                    }
                }

                // Rebuilds the ordered stop list from every leg. Example: legs A→B and B→C, where
                // B→C has a changed point R, give A, B, R, C. The FromPort B of the second leg is
                // skipped because it equals prePortName.
                List<string> routingPointList = new List<string>();
                string prePortName = null;

                foreach (DistanceData dd in GetDistanceManager.LastResult.GetDistanceData)
                {
                    // A nulled FromPort is skipped, and prePortName keeps the previous port for
                    // the next comparison.
                    if (dd.FromPort != null)
                    {
                        if (!dd.FromPort.Equals(prePortName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            routingPointList.Add(dd.FromPort);
                            prePortName = dd.FromPort;
                        }
                    }

                    routingPointList.AddRange(dd.RoutingPointList.Where(model => model.IsChanged).Select(model => model.Name));

                    if (dd.ToPort != null)
                    {
                        routingPointList.Add(dd.ToPort);
                        prePortName = dd.ToPort;
                    }
                }

                // 항차 삭제 takes the port out of the rotation too. DeleteItem clears LastResult, so
                // it runs after the stop list above is rebuilt from it.
                if (action.Equals("항차 삭제"))
                {
                    MapViewModel.DataStore.DeleteItem(MapViewModel.DataStore.Items.FirstOrDefault(item => item.Port.Name.Equals(pressedPortName, StringComparison.InvariantCultureIgnoreCase))?.Id);
                }

                // The route is recomputed from the rebuilt list. DrawMap then redraws only if a
                // change flag is set or an hour has passed.
                await MapViewModel.GetDistanceAndDraw(routingPointList, MapViewModel.Setting.IsShowBypassOption);
                DrawMap();
                #endregion
            }
            finally
            {
                Model.IsBusy = false;
            }
        }

        /// <summary>
        /// Only one branch can fire. Example: idling at zoom 7.5 animates back to 6 at the same
        /// target; zoom 0.5 animates to 1. Setting InitialCameraUpdate as well keeps it equal to
        /// the clamped view.
        /// </summary>
        public async Task GoogleMapCameraIdled(object sender, CameraIdledEventArgs e)
        {
            if (e.Position.Zoom > MaxZoomLevel)
            {
                var cameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(e.Position.Target, MaxZoomLevel));
                GoogleMap.InitialCameraUpdate = cameraUpdate;
                await GoogleMap.AnimateCamera(cameraUpdate);
            }

            if (e.Position.Zoom < MinZoomLevel)
            {
                var cameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(e.Position.Target, MinZoomLevel));
                GoogleMap.InitialCameraUpdate = cameraUpdate;
                await GoogleMap.AnimateCamera(cameraUpdate);
            }
        }

        /// <summary>
        /// The async void wrapper lets the awaitable GoogleMapCameraIdled serve as the event
        /// handler.
        /// </summary>
        private async void GoogleMapOnCameraIdled(object sender, CameraIdledEventArgs e)
        {
            await GoogleMapCameraIdled(sender, e);
        }

        // 돋보기 클릭 했을 때 리스트 열기 및 닫기
        private async void ToolBarItem_OnClickedAsync(object sender, EventArgs e)
        {
            // Toggles the sheet from its current IsOpen state.
            if (MenuSheet.IsOpen)
                await MenuSheet.CloseSheet();
            else
                await MenuSheet.OpenSheet();
        }

        private void MenuSheet_OnDataLoaded(object sender, EventArgs e)
        {
            // Once the sheet has loaded its data, a redraw is requested; it still passes through
            // DrawMap's guards.
            DrawMap();
        }
    }
}
