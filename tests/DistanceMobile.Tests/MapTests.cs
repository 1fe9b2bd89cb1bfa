// Issue 6 on the device stand-in, against the server stand-in: get distance, the map, pin actions
// and the menu sheet (save, load, settings, default speeds), plus the rules behind them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AndroidHost;
using DistanceMobile.Types;
using DistanceMobile.ViewModels;
using DistanceMobile.Views;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace DistanceMobile.Tests
{
    /// <summary>
    /// Most tests start from LaunchWithPorts and get a route through GetDistance; the last one
    /// calls PortRotationViewModel directly.
    /// </summary>
    public class MapTests
    {
        /// <summary>
        /// Signs a new user in and adds the ports through the port picker. A phone runs one app per
        /// process; here earlier launches left their map pages on the static draw event and the
        /// first App's settings in MapViewModel, so only this launch's page and settings are kept.
        /// </summary>
        static async Task<AndroidDevice> LaunchWithPorts(bool bypass, params string[] ports)
        {
            var device = TestEnvironment.LaunchSignedIn();
            // GetInvocationList().Last() is the newest subscriber; setting the field to that
            // delegate alone drops all earlier ones.
            var drawEvent = typeof(MapViewModel).GetField("DrawEvent", BindingFlags.Static | BindingFlags.NonPublic);
            drawEvent.SetValue(null, ((EventHandler)drawEvent.GetValue(null)).GetInvocationList().Last());
            device.MainThread.Send(() =>
            {
                MapViewModel.Setting = BaseViewModel.DataStore.Setting;
                MapViewModel.Setting.IsShowBypassOption = bypass;
                MapViewModel.Setting.IsMoveToMapAfterGetDistance = true;
            });
            foreach (var port in ports)
            {
                device.Tap("addPortButton");
                // Ports are found by their first four letters and picked by their full name, so
                // each name needs at least four characters.
                device.Type("PortTextEdit", port.Substring(0, 4));
                device.Tap(port);
            }
            return device;
        }

        /// <summary>
        /// The map page is the root of one of the tabs' navigation pages; Single fails unless
        /// exactly one such page exists.
        /// </summary>
        static Map GoogleMap(AndroidDevice device) => device.MainThread.Send(() => ((MainPage)Application.Current.MainPage)
            .Children.Select(c => ((NavigationPage)c).RootPage).OfType<MapPage>().Single().FindByName<Map>("GoogleMap"));

        static string Text(AndroidDevice device, string name) => device.MainThread.Send(() => ((Label)device.Find(name)).Text);

        /// <summary>
        /// Dialogs keep their order, so the last is the one just shown; its text holds the kind,
        /// title, message and buttons.
        /// </summary>
        static string LastDialog(AndroidDevice device) => device.Dialogs.Last().ToString();

        /// <summary>The finger on a pin: its tap, then (when not handled) its info window.</summary>
        static void TapPin(AndroidDevice device, Pin pin, bool infoWindow = false)
        {
            var map = GoogleMap(device);
            device.MainThread.Send(() => { map.SendPinClicked(pin); if (infoWindow) map.SendInfoWindowClicked(pin); });
            device.WaitIdle();
        }

        /// <summary>The title button of the shown tab (in NavigationPage.TitleView, where the device's finger does not reach).</summary>
        static void TapTitleButton(AndroidDevice device)
        {
            // The title view must hold exactly one ImageButton, which is clicked through
            // IButtonController.
            device.MainThread.Send(() =>
            {
                var titleView = (Layout)NavigationPage.GetTitleView(((NavigationPage)((MainPage)Application.Current.MainPage).CurrentPage).RootPage);
                ((IButtonController)titleView.Descendants().OfType<ImageButton>().Single()).SendClicked();
            });
            device.WaitIdle();
        }

        static void ShowTab(AndroidDevice device, int index)
        {
            device.SelectTab(index);
        }

        static void GetDistance(AndroidDevice device) => TestEnvironment.AwaitDistance(device, () => device.Tap("sortListButton"));

        /// <summary>
        /// Read on the main thread; the bypass test expects it to grow by two for one route plus a
        /// bypass answer.
        /// </summary>
        static int DistanceCount(AndroidDevice device) => device.MainThread.Send(() => GetDistanceManager.GetDistanceCount(true));

        [Fact]
        public async Task MapGetDistance_FillsTheLegsAndShowsRouteAndTotalsOnTheMap()
        {
            using var device = await LaunchWithPorts(false, "BUSAN");
            device.Tap("sortListButton");
            // With one port the sort button only shows a toast, which is checked in the device
            // log.
            Assert.Contains("toast 선택 포트가 2개 이상이 되도록 포트를 추가 해 주세요.", device.Log);

            device.Tap("addPortButton");
            device.Type("PortTextEdit", "SING");
            device.Tap("SINGAPORE");
            GetDistance(device);

            Assert.IsType<MapPage>(device.CurrentPage);
            var items = BaseViewModel.DataStore.Items;
            var total = GetDistanceManager.LastResult.GetDistanceData.TotalDistance;
            Assert.True(total > 2000);
            // A two-port route has one leg, so the whole total goes to the second item's distance.
            Assert.Equal(total, items[1].Distance);
            Assert.Equal($"총 거리 : {total:N2} M/M", Text(device, "LabelDistance"));
            Assert.Equal("총 ECA : 0.00", Text(device, "LabelEca"));
            // The duration label shows the leg's sea days as hours, so 10 days would show as
            // 240.00.
            Assert.Equal($"총 기간 : {items[1].SeaDays * 24:N2} 시간", Text(device, "LabelSeaDays"));

            // Areas, typhoons, two pins a port, a route pin at each end of the leg, the route line.
            var map = GoogleMap(device);
            Assert.NotEmpty(map.Polygons);
            Assert.Contains(map.Pins, p => MarkerManager.MarkerType.TYPHOON.Equals(p.Tag));
            Assert.Equal(map.Pins.Count(p => MarkerManager.MarkerType.TYPHOON.Equals(p.Tag)), map.Circles.Count);
            // Two ports give four non-clickable pins and two routing points, one at each end of
            // the leg; each typhoon pin has one circle.
            Assert.Equal(4, map.Pins.Count(p => MarkerManager.MarkerType.NONE_CLICK.Equals(p.Tag)));
            Assert.Equal(new[] { "BUSAN", "SINGAPORE" }, map.Pins.Where(p => MarkerManager.MarkerType.ROUTING_POINT.Equals(p.Tag)).Select(p => p.Label));
            Assert.NotEmpty(map.Polylines);
            Assert.Equal(GetDistanceManager.LastResult.DistanceRouteData.Center, map.CameraPosition.Target);

            // A zoom past 6 is brought back.
            device.MainThread.Send(() => map.SendCameraIdled(new CameraPosition(new Position(0, 0), 9)));
            device.WaitIdle();
            Assert.Equal(6, map.CameraPosition.Zoom);
        }

        [Fact]
        public async Task MapGetDistance_StaysOnTheListWhenSetAndAServerRefusalShowsAToast()
        {
            using var device = await LaunchWithPorts(false, "BUSAN", "TOKYO");
            // With the setting off, the route is still worked out but the list page stays.
            device.MainThread.Send(() => MapViewModel.Setting.IsMoveToMapAfterGetDistance = false);
            GetDistance(device);
            Assert.IsType<PortRotationPage>(device.CurrentPage);
            Assert.True(BaseViewModel.DataStore.Items[1].Distance > 0);

            // A position is asked for as "lat,lon", and the route passes through it.
            var position = new Coordinate(22.258333, 114.166667, TimeSpan.FromHours(8));
            device.MainThread.Send(() => BaseViewModel.DataStore.Items[1].Port = position);
            GetDistance(device);
            // The position replaces the second port, so the leg now ends there and measures
            // between 1,000 and 1,200.
            Assert.InRange(BaseViewModel.DataStore.Items[1].Distance, 1000, 1200);
            Assert.Contains(GetDistanceManager.LastResult.DistanceRouteData.Pins, p => p.Label == position.Name);

            device.MainThread.Send(() => BaseViewModel.DataStore.Items[1].Port = new Port { Name = "ATLANTIS" });
            GetDistance(device);
            // An unknown port is refused and reported as a toast that names it.
            Assert.Contains("toast Unknown port: ATLANTIS", device.Log);
        }

        [Fact]
        public async Task MapBypass_AnEcaRouteOffersTheChoiceAndAsksForTheRouteAgain()
        {
            using var device = await LaunchWithPorts(true, "HAMBURG", "ROTTERDAM");
            var count = DistanceCount(device);
            GetDistance(device);
            // The ECA route makes the app ask first; the dialog text lists the four choices in
            // order.
            Assert.Equal("[ActionSheet] ECA bypass option | [Keep route] | [Bypass ECA] | [Minimize ECA] | [Cancel]", LastDialog(device));

            TestEnvironment.AwaitDistance(device, () => device.Answer("Bypass ECA"));
            // One request for the route and one more after the bypass answer.
            Assert.Equal(count + 2, DistanceCount(device));
            Assert.IsType<MapPage>(device.CurrentPage);
            Assert.True(BaseViewModel.DataStore.Items[1].Eca > 0);
            Assert.True(BaseViewModel.DataStore.Items[1].IsSecaPort);
            // The server flags the SECA that the map draws, and HAMBURG lies outside it.
            Assert.False(BaseViewModel.DataStore.Items[0].IsSecaPort);
        }

        [Fact]
        public async Task MapRoutePin_RemovesAPortOrPicksARoutingPointAndAsksForTheRouteAgain()
        {
            using var device = await LaunchWithPorts(false, "ROTTERDAM", "FUJAIRAH", "SINGAPORE");
            GetDistance(device);

            // The start of the first leg offers the canal it could pass.
            device.Tap("ROTTERDAM");
            // The sheet lists the delete entry first and then the canal; choosing the canal adds
            // it as a request port between the first two.
            Assert.StartsWith("[ActionSheet] Menu | [항차 삭제] | [SUEZ CANAL]", LastDialog(device));
            device.Answer("SUEZ CANAL");
            Assert.Equal(new[] { "ROTTERDAM", "SUEZ CANAL", "FUJAIRAH", "SINGAPORE" }, GetDistanceManager.LastResult.RequestPorts);

            device.Info("FUJAIRAH");
            // Deleting FUJAIRAH from its info window keeps the canal as a routing point, so three
            // request ports give two legs while the list holds two ports; the totals agree to one
            // decimal place.
            device.Answer("항차 삭제");
            Assert.Equal(new[] { "ROTTERDAM", "SUEZ CANAL", "SINGAPORE" }, GetDistanceManager.LastResult.RequestPorts);
            Assert.Equal(2, GetDistanceManager.LastResult.GetDistanceData.Count);
            Assert.Equal(new[] { "ROTTERDAM", "SINGAPORE" }, BaseViewModel.DataStore.Items.Select(i => i.Port.Name));
            Assert.Equal(GetDistanceManager.LastResult.GetDistanceData.TotalDistance, BaseViewModel.DataStore.Total.Distance, 1);
        }

        [Fact]
        public async Task MapPortPin_InfoWindowOfARoutingPointOpensItsViewerPage()
        {
            using var device = await LaunchWithPorts(false, "SUEZ CANAL", "MUMBAI");
            GetDistance(device);
            var pin = GoogleMap(device).Pins.Single(p => MarkerManager.MarkerType.PORT.Equals(p.Tag));

            TapPin(device, pin, infoWindow: true);
            var page = Assert.IsType<ViewPage>(device.CurrentPage);
            var source = device.MainThread.Send(() => ((HtmlWebViewSource)page.FindByName<WebView>("webView").Source).Html);
            // The viewer page's HTML carries the port name URL-encoded, with the space as %20.
            Assert.Contains("PORT_NAME=SUEZ%20CANAL", source);
        }

        [Fact]
        public async Task MapMenuSheet_SavesASlotAndLoadsItBackOnBothTabs()
        {
            using var device = await LaunchWithPorts(false, "BUSAN", "SHANGHAI");
            TapTitleButton(device);
            // Saving before a route exists is refused with an alert.
            device.Tap("プロファイル保存");
            Assert.Equal("[Alert] info Calculate a route first. | [ｷｬﾝｾﾙ]", LastDialog(device));
            device.Answer("ｷｬﾝｾﾙ");

            GetDistance(device);
            var distance = BaseViewModel.DataStore.Total.Distance;
            // A cancelled name closes the sheet, so the next tap opens it again.
            foreach (var name in new[] { null, "Busan/Shanghai" })
            {
                TapTitleButton(device);
                device.Tap("プロファイル保存");
                device.Answer(device.Dialogs.Last().Buttons.First(b => b.StartsWith("1. ")));
                device.Answer(name == null ? "ｷｬﾝｾﾙ" : "OK", name);
            }
            Assert.Equal("1. Busan/Shanghai", FileManager.GetSlotFileNames()[0]);
            Assert.Equal("Busan/Shanghai", BaseViewModel.DataStore.DataName);

            // Clearing the store first shows that the load, not leftover state, brings back the
            // ports, the distance, the label and the route line.
            device.MainThread.Send(() => BaseViewModel.DataStore.Clear());
            TapTitleButton(device);
            device.Tap("プロファイル読込");
            device.Answer("1. Busan/Shanghai");

            Assert.Equal(new[] { "BUSAN", "SHANGHAI" }, BaseViewModel.DataStore.Items.Select(i => i.Port.Name));
            Assert.Equal(distance, BaseViewModel.DataStore.Total.Distance);
            Assert.Equal($"총 거리 : {distance:N2} M/M", Text(device, "LabelDistance"));
            Assert.NotEmpty(GoogleMap(device).Polylines);
            // The port list on the first tab shows the loaded ports as well.
            ShowTab(device, 0);
            Assert.Contains("CustomButton #portButton \"SHANGHAI\"", device.Show());
        }

        [Fact]
        public async Task MapMenuSheet_RefusesNamesWithSpacesOrEmptyAndOffersToDeleteABrokenSlot()
        {
            using var device = await LaunchWithPorts(false, "BUSAN", "TOKYO");
            GetDistance(device);
            // The last slot is used, listed one-based, and emptied first.
            var slot = FileManager.SlotCount - 1;
            var label = $"{slot + 1}. EMPTY";
            FileManager.DeleteFiles(FileManager.GetSlotPath(slot, null));
            // A name with a space and one containing "Empty" are each refused with its message,
            // and after both the slot is still empty.
            foreach (var (name, message) in new[] { ("my route", "Use letters"), ("MyEmptyRoute", "must not contain") })
            {
                TapTitleButton(device);
                device.Tap("プロファイル保存");
                device.Answer(label);
                device.Answer("OK", name);
                Assert.Contains(message, LastDialog(device));
                device.Answer("ｷｬﾝｾﾙ");
            }
            Assert.Equal(label, FileManager.GetSlotFileNames()[slot]);

            // A slot file that cannot be read as slot data makes the load offer to delete it, and
            // confirming empties the slot.
            FileManager.WriteFile(FileManager.GetSlotPath(slot, "Broken"), "not a slot");
            TapTitleButton(device);
            device.Tap("プロファイル読込");
            device.Answer($"{slot + 1}. Broken");
            Assert.Equal("[Alert] err The profile Broken could not be loaded. Delete it? | [削除して続行] | [ｷｬﾝｾﾙ]", LastDialog(device));
            device.Answer("削除して続行");
            Assert.Equal(label, FileManager.GetSlotFileNames()[slot]);
        }

        [Fact]
        public async Task MapMenuSheet_SetsDefaultSpeedsOfAtLeastOneAndOpensTheSettings()
        {
            using var device = await LaunchWithPorts(false);
            TapTitleButton(device);
            device.Tap("ボタン設定");
            device.Type("saveDefaultBallastSpeedNumericEdit", "11.5");
            // A speed of 0 is raised to 1, while 11.5 is kept and stored in the app properties as
            // a double.
            device.Type("saveDefaultLadenSpeedNumericEdit", "0");
            device.Tap("OK");
            var setting = BaseViewModel.DataStore.Setting;
            Assert.Equal((11.5, 1d), (setting.DefaultBallastSpeed, setting.DefaultLadenSpeed));
            Assert.Equal(11.5, device.MainThread.Send(() => Application.Current.Properties["DefaultBallastSpeed"]));

            TapTitleButton(device);
            device.Tap("設定");
            Assert.IsType<SettingPage>(device.CurrentPage);
        }

        [Fact]
        public void MapSetIsSecaPort_TakesEachPortsFlagFromItsWaypointInThisOrALaterLeg()
        {
            DistanceData Leg(params WayPoint[] points)
            {
                var leg = new DistanceData();
                leg.WayPointList.AddRange(points);
                return leg;
            }
            var legs = new DistanceList
            {
                Leg(new WayPoint(1, "A", 0, 0), new WayPoint(2, "", 0, 1) { IsInSeca = true }, new WayPoint(3, "b", 0, 2) { IsInSeca = true }),
                Leg(new WayPoint(4, "x", 0, 2), new WayPoint(5, "C", 0, 3)),
            };
            // All three items start flagged, so every false below was written by SetIsSecaPort.
            var items = new[] { "A", "B", "C" }.Select(n => new PortRotationItem { Port = new Port { Name = n }, IsSecaPort = true }).ToList();

            // A takes the flag of the first leg's A waypoint, B that of waypoint b in the same
            // leg, and C that of the second leg's C, giving false, true, false; with a port D that
            // no waypoint names, the call throws.
            PortRotationViewModel.SetIsSecaPort(items, legs);

            Assert.Equal(new[] { false, true, false }, items.Select(i => i.IsSecaPort));
            items[2].Port = new Port { Name = "D" };
            Assert.Throws<ArgumentOutOfRangeException>(() => PortRotationViewModel.SetIsSecaPort(items, legs));
        }
    }
}
