using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using DistanceMobile.Types;
using DistanceMobile;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using DevExpress.XamarinForms.Editors;

namespace DistanceMobile.ViewModels
{
    public class MapViewModel: BaseViewModel
    {
        static SecaBypassOption bypassOption = SecaBypassOption.NONE;
        public static Settings Setting { get; set; } = DataStore.Setting;

        public static List<KeyValuePair<int, string>> RpList { get; set; } = new List<KeyValuePair<int, string>>();

        /// <summary>
        /// 지도를 그리는 요청 포트들.
        /// </summary>
        public static List<string> RequestPortNameList { get; set; } = new List<string>();

        /// <summary>
        /// 해로 및 증기기관 사용포트 데이터 넘버가 바끠었는지?
        /// </summary>
        public static bool IsMapDataChanged { get; set; } = false;

        /// <summary>
        /// 해로, 증기기관사용 포트, 다른 연료사용 선박을 위한 포트 중 하나라도 바뀌었는지?
        /// </summary>
        public static bool IsTotalDataChanged { get; set; } = false;

        /// <summary>
        /// 포트 리스팅이 완료되으면 발생하는 이벤트
        /// </summary>
        public static event EventHandler DrawEvent;
        public MapViewModel()
        {
            Title = "경제적인 선박 속력";
        }

        /// <summary>
        /// DataStore.Items의 포트들과 요청 포트들로 경로 거리를 계산한다.
        /// </summary>

        public static async Task<bool> GetDistanceAndDraw(IList<string> requestPortList, bool isNeedSelectEcaBypassOption = false)
        {
            try
            {
                List<IPort> historyList = DataStore.Items.Select(e => e.Port).ToList();

                if (isNeedSelectEcaBypassOption)
                {
                    // The bypass choice is static and reused between calls, so it is reset here
                    // only when the user will be asked again; otherwise the previous choice
                    // carries over.
                    bypassOption = SecaBypassOption.NONE;
                }

                // Options are copied from the current settings before every calculation, because
                // GetDistanceOptions is shared and may hold values from an earlier call.
                GetDistanceManager.GetDistanceOptions.AntiPiracy = DataStore.Setting.AntiPiracy;
                GetDistanceManager.GetDistanceOptions.SuezCanal = DataStore.Setting.IsSuezAllowed;
                GetDistanceManager.GetDistanceOptions.PanamaCanal = DataStore.Setting.IsPanamaAllowed;
                GetDistanceManager.GetDistanceOptions.KielCanal = DataStore.Setting.IsKielAllowed;
                await GetDistanceManager.GetDistance(historyList, requestPortList, bypassOption);

                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    // The sheet is only offered when the caller asked for it and the first route
                    // actually crosses an ECA (TotalSecaDistance above zero); otherwise the first
                    // result is used as is.
                    if (isNeedSelectEcaBypassOption && GetDistanceManager.LastResult.GetDistanceData.TotalSecaDistance > 0d)
                    {
                        const string cancelText = "Cancel";
                        const string noBypassText = "Keep route";
                        const string bypassText = "Bypass ECA";
                        const string minimumSecaText = "Minimize ECA";

                        string selected = await Application.Current.MainPage.DisplayActionSheet("ECA bypass option", cancelText, null, noBypassText, bypassText, minimumSecaText);

                        // Dismissing the sheet yields null, so null, Cancel and Keep route all
                        // leave the first result standing and bypassOption stays NONE.
                        if (selected == null || selected == noBypassText || selected == cancelText)
                        {
                            await Task.Delay(100);
                        }
                        else
                        {
                            // Any other choice defaults to NORMAL (bypass); only the Minimize ECA text,
                            // matched ignoring case, switches it to SHORTEST, and the route is
                            // then recomputed with that option.
                            bypassOption = SecaBypassOption.NORMAL;
                            if (selected.Equals(minimumSecaText, StringComparison.InvariantCultureIgnoreCase))
                            {
                                bypassOption = SecaBypassOption.SHORTEST;
                            }

                            await GetDistanceManager.GetDistance(historyList, requestPortList, bypassOption);
                        }
                    }
                });

                // Runs after the main-thread block has finished, so it sees the recomputed result
                // when a bypass option was picked.
                // It changes the rows on screen, so it runs on the main thread.
                await Device.InvokeOnMainThreadAsync(() => DataStore.CalculateGetDistanceData(GetDistanceManager.LastResult.GetDistanceData));
                IsMapDataChanged = true;
                IsTotalDataChanged = true;
                return true;
            }
            catch (NPRuntimeException e)
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await Application.Current.MainPage.DisplayToastAsync(e.Message, 3000);
                });

                return false;
            }
            catch (Exception e)
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await Application.Current.MainPage.DisplayToastAsync(e.Message, 3000);
                });
                return false;
            }
        }

        public static async Task<bool> GetDistanceAndDraw()
        {
            // Whether to ask about ECA bypass comes from the IsShowBypassOption setting.
            var result = await GetDistanceAndDraw(RequestPortNameList, DataStore.Setting.IsShowBypassOption);
            // The request list is cleared whatever the outcome, so a failed calculation does not
            // resend the same ports.
            RequestPortNameList.Clear();
            return result;
        }

        /// <summary>
        /// 지도에 Port Pin들만 그린다.
        /// </summary>
        public static void DrawPorts()
        {
            var historyList = DataStore.Items.Select(e => e.Port).ToList();
            List<Port> ports = new List<Port>();
            // Each item is copied into a new Port; Type is carried over only when the source is
            // already a Port, so other IPort implementations get the default Type.
            foreach (var item in historyList)
            {
                Port newPort = new Port();
                if (item is Port port)
                {
                    newPort.Type = port.Type;
                }

                newPort.Latitude = item.Latitude;
                newPort.Longitude = item.Longitude;
                newPort.Name = item.Name;

                ports.Add(newPort);
            }

            MapObjectManager.Ports.Pins = DistanceRouteDrawManager.DrawPorts(ports).ToList();
        }

        public static void InvokeDrawEvent(object sender)
        {
            // Copying the event to a local before the null check keeps a handler removed on
            // another thread from causing a null call.
            EventHandler handler = DrawEvent;

            if (handler == null)
            {
                return;
            }

            handler(sender, new EventArgs());
        }


        public async Task ShowPortInfo(string portName)
        {
            // The port name is escaped so spaces or other special characters do not break the
            // navigation query string.
            await Navigation.NavigateToAsync<ViewViewModel>($"{nameof(ViewViewModel)}?PORT_NAME={Uri.EscapeUriString(portName)}");
        }

        public async Task LoadTyphoon()
        {
            await WeatherManager.GetFromServer();
        }
    }
}
