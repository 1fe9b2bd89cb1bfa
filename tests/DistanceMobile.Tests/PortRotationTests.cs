// Issue 5: the port-rotation tab and the port picker, driven on the device stand-in from the app's
// start (signed in), plus the rules these jobs rest on.
using System;
using System.Linq;
using AndroidHost;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Popup;
using DistanceMobile.Controls;
using DistanceMobile.Types;
using DistanceMobile.ViewModels;
using DistanceMobile.Views;
using DistanceMobileCore;
using DistanceMobileCore.Consts;
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DistanceMobile.Tests
{
    /// <summary>
    /// Drives the port-rotation tab through the test device. Each device test launches the app,
    /// signs in with one account shared by the class and lands on an empty rotation. It then adds,
    /// edits, reorders, clears, saves or reloads ports by tapping named controls, and reads the
    /// rows back on the main thread. Helpers add a port through the picker, press a row's button
    /// and fill the value popup, while the coordinate test calls the picker's view model directly.
    /// Several tests write to the static data store, settings or port list, and one restores the
    /// port list in a finally block.
    /// </summary>
    public class PortRotationTests
    {
        /// <summary>
        /// Account name created on the first launch and kept for every later test in the process,
        /// so sign-up runs once; the profile test also uses it to name its saved route.
        /// </summary>
        static string user;

        /// <summary>Starts the app, signs in and shows the port-rotation tab with an empty rotation.</summary>
        static AndroidDevice LaunchOnRotation()
        {
            var device = TestEnvironment.Launch();
            if (user == null)
            {
                // "pr" plus the first 8 hex digits of a new GUID gives a fresh name each run.
                user = "pr" + Guid.NewGuid().ToString("N").Substring(0, 8);
                // Blocks on the sign-up task so the account exists before the sign-in fields are
                // filled.
                SignUpManager.SignUp(user, "pass1", "a@b.com", "Pat", "Ship Co", "1", "ops", "mgr", "KR", 0).Wait();
            }
            device.Type("userIdEntry", user);
            device.Type("passwordEntry", "pass1");
            device.Tap("signInButton");
            // Signing in has to land on the port-rotation page, and the test fails here if it does
            // not.
            Assert.IsType<PortRotationPage>(device.CurrentPage);
            return device;
        }

        /// <summary>
        /// Opens the picker from the add button, types the search text and taps the port's entry,
        /// which returns to the rotation with the port appended as the last row.
        /// </summary>
        static void AddByName(AndroidDevice device, string search, string port)
        {
            device.Tap("addPortButton");
            device.Type("PortTextEdit", search);
            device.Tap(port);
        }

        /// <summary>
        /// Reads the list's items on the main thread into an array, so assertions work on a
        /// snapshot rather than the live collection.
        /// </summary>
        static PortRotationItem[] Rows(AndroidDevice device) => device.MainThread.Send(() =>
            device.CurrentPage.FindByName<DXCollectionView>("collectionView").Items.Cast<PortRotationItem>().ToArray());

        /// <summary>Taps a row's button (rows by index) and waits for the app.</summary>
        static void Press(AndroidDevice device, int row, string button)
        {
            // Every row carries buttons with the same automation ids, so the button is looked up
            // inside the indexed row's view and clicked through its controller instead of being
            // tapped by name; WaitIdle then lets the app finish handling the click.
            device.MainThread.Send(() => ((IButtonController)RowButton(device.CurrentPage, row, button)).SendClicked());
            device.WaitIdle();
        }

        /// <summary>
        /// First throws when the row has no child with that id, so a wrong name fails the test at
        /// once.
        /// </summary>
        static Button RowButton(Page page, int row, string button) =>
            (Button)page.FindByName<DXCollectionView>("collectionView").ItemViews[row].LogicalChildren.First(c => c.AutomationId == button);

        /// <summary>
        /// Taps a row's value button, types the value into the popup (the box that applies it to all
        /// ports too, if asked) and presses OK or Cancel. Returns the value the popup showed.
        /// </summary>
        static decimal? EditRow(AndroidDevice device, int row, string button, string value, bool allPorts = false, bool ok = true)
        {
            var page = device.CurrentPage;
            // The popup is looked up once here and polled until the row's click opens it.
            var popup = page.FindByName<DXPopup>("popup");
            device.MainThread.Send(() => ((IButtonController)RowButton(page, row, button)).SendClicked());
            Assert.True(device.WaitFor(() => popup.IsOpen));
            // While the popup is open the device counts the awaiting handler as busy work and its
            // type/tap commands wait 20 s for idle; so these go to the same entry points directly.
            var shown = device.MainThread.Send(() =>
            {
                var edit = page.FindByName<NumericEdit>("popupValueEdit");
                // The value shown before typing is returned, so a caller can check how a stored
                // value is displayed, as the port-days test does with 48 hours.
                var before = edit.Value;
                Screen.Current.Focus(edit);
                // A null value leaves the shown value untouched, so the popup can be opened just
                // to read it and then cancelled.
                if (value != null)
                    edit.EnterText(value);
                if (allPorts)
                    page.FindByName<CheckEdit>("popupCheckEdit").Toggle();
                ((IButtonController)page.FindByName<Button>(ok ? "popupOkButton" : "popupCancelButton")).SendClicked();
                return before;
            });
            // Waits after the popup closes so the row and totals reflect the applied or cancelled
            // value before the caller reads them.
            device.WaitIdle();
            return shown;
        }

        [Fact]
        public void PortRotationAddPort_ByNameSearchOrFromHistory()
        {
            using var device = LaunchOnRotation();
            // With no rows, the empty-list area itself opens the port picker.
            device.Tap("emptyListLayout");
            Assert.IsType<SelectPortPage>(device.CurrentPage);
            device.Type("PortTextEdit", "ang");
            // Searching "ang" lists every port whose name contains it anywhere, not only at the
            // start, in the order shown.
            Assert.Equal(new[] { "SHANGHAI", "LOS ANGELES" }, device.MainThread.Send(() =>
                device.CurrentPage.FindByName<DXCollectionView>("PortGrid").Items.Cast<Port>().Select(p => p.Name).ToArray()));
            // Pressing Enter in the search box must hide the keyboard.
            device.Enter("PortTextEdit");
            Assert.False(device.KeyboardShown);
            device.Tap("SHANGHAI");

            // The second add types nothing: SHANGHAI is tapped from the history kept by the first
            // pick.
            device.Tap("addPortButton");
            device.Tap("SHANGHAI");
            Assert.IsType<PortRotationPage>(device.CurrentPage);
            // The same port may appear twice in a rotation.
            Assert.Equal(new[] { "SHANGHAI", "SHANGHAI" }, Rows(device).Select(r => r.Port.Name));
        }

        [Fact]
        public void PortRotationAddPort_ByCountry()
        {
            using var device = LaunchOnRotation();
            device.Tap("addPortButton");
            // Switches the picker to its country mode, where a country is chosen first and then
            // one of its ports.
            device.Tap("Country");
            device.Type("CountryTextEdit", "united st");
            device.Tap("United States");
            device.Tap("HOUSTON");
            // A port picked by country is stored as a Port that carries its country.
            var port = Assert.IsType<Port>(Rows(device).Single().Port);
            Assert.Equal("United States", port.Country.Name);
        }

        [Fact]
        public void PortRotationAddPort_ByCoordinateWithDirectionAndTimeZone()
        {
            using var device = LaunchOnRotation();
            device.Tap("addPortButton");
            device.Tap("Coordinate");
            // The device cannot tap a RadioButton yet; checking it is what the tap does.
            device.MainThread.Send(() => device.CurrentPage.FindByName<RadioButton>("SelectCoordinateDm").IsChecked = true);
            // Lets the page switch to the degree-minute fields before they are typed into.
            device.WaitIdle();
            // In this format the third field is hundredths of a minute: 12° 30.50' is 12 + 30.5/60
            // = 12.508333, and the S direction makes it negative.
            device.Type("LatitudeDegreeDMEdit", "12");
            device.Type("LatitudeMinuteDMEdit", "30");
            device.Type("LatitudeSecondDMEdit", "50");
            device.Pick("LatitudeDirectionPicker", "S");
            // Only degrees are given, so the longitude is exactly 70, and W makes it -70.
            device.Type("LongitudeDegreeDMEdit", "70");
            device.Pick("LongitudeDirectionPicker", "W");
            device.Type("TimeZoneEdit", "-5");
            device.Tap("AddCoordinateBtn");

            // A coordinate entry is stored as a Coordinate, not a Port, with its time zone as an
            // offset in hours.
            var coordinate = Assert.IsType<Coordinate>(Rows(device).Single().Port);
            Assert.Equal(-12.508333, coordinate.Latitude, 5);
            Assert.Equal(-70, coordinate.Longitude, 5);
            Assert.Equal(TimeSpan.FromHours(-5), coordinate.TimeZone);
        }

        [Fact]
        public void PortRotationCoordinates_ConvertBetweenFormatsAndClampToTheGlobe()
        {
            // Runs without the device: the view model's validate methods convert the coordinate
            // fields from one format into the others.
            var vm = new SelectPortViewModel();
            var c = vm.CoordinateViewData;
            c.LatitudeDegreeDMS = 35; c.LatitudeMinuteDMS = 30; c.LatitudeSecondDMS = 30;
            // 35° 30' 30" becomes 35 + 30/60 + 30/3600 = 35.508333, and in degree-minute form 30'
            // 30" is 30.50', shown as minute 30 and hundredths 50.
            vm.ValidateDmsCoordinate();
            Assert.Equal(35.508333m, Math.Round(c.LatitudeDecimal, 6));
            Assert.Equal((35, 30, 50), (c.LatitudeDegreeDM, c.LatitudeMinuteDM, c.LatitudeSecondDM));

            c.LongitudeDecimal = 129.25m;
            // 129.25 gives 129° and 0.25 × 60 = 15', while the latitude fields keep 35° 30' 30"
            // through this conversion.
            vm.ValidateDecimalCoordinate();
            Assert.Equal((129, 15, 0), (c.LongitudeDegreeDMS, c.LongitudeMinuteDMS, c.LongitudeSecondDMS));
            Assert.Equal((35, 30, 30), (c.LatitudeDegreeDMS, c.LatitudeMinuteDMS, c.LatitudeSecondDMS));

            c.LatitudeDegreeDM = 95; c.LongitudeDegreeDM = 200;
            // 95° latitude and 200° longitude are clamped to 90 and 180, and the latitude's other
            // formats follow the clamped value.
            vm.ValidateDmCoordinate();
            Assert.Equal((90m, 180m), (c.LatitudeDecimal, c.LongitudeDecimal));
            Assert.Equal((90, 0, 0), (c.LatitudeDegreeDMS, c.LatitudeMinuteDMS, c.LatitudeSecondDMS));
        }

        [Fact]
        public void PortRotationAddPort_The21stPortIsRefused()
        {
            using var device = LaunchOnRotation();
            // Fills the rotation to 20 rows straight through the shared data store and reloads the
            // page, rather than adding each row through the picker.
            device.MainThread.Send(() =>
            {
                for (var i = 0; i < 20; i++)
                    BaseViewModel.DataStore.AddItem(new PortRotationItem { Port = new Coordinate(i, i, TimeSpan.Zero) });
                ((PortRotationPage)device.CurrentPage).LoadData(true);
            });
            device.Tap("addPortButton");
            // At 20 rows the add button shows an action sheet instead of opening the picker; once
            // it is answered, the page and its 20 rows stay unchanged.
            Assert.Equal(DialogKind.ActionSheet, device.Dialogs.Single().Kind);
            device.Answer("#0");
            Assert.IsType<PortRotationPage>(device.CurrentPage);
            Assert.Equal(20, Rows(device).Length);
        }

        [Fact]
        public void PortRotationHistory_KeepsTheTenLatestPortsOnceEach()
        {
            using var device = LaunchOnRotation();
            // Eleven ports, one more than the history holds.
            var names = new[] { "BUSAN", "SHANGHAI", "TOKYO", "SINGAPORE", "MUMBAI", "FUJAIRAH", "ROTTERDAM", "HAMBURG", "NEW YORK", "HOUSTON", "LOS ANGELES" };
            foreach (var name in names)
                AddByName(device, name.Substring(0, 4).ToLower(), name);
            // TOKYO is picked again from the history, which moves it to the front.
            device.Tap("addPortButton");
            device.Tap("TOKYO");

            device.Tap("addPortButton");
            string[] History() => device.MainThread.Send(() => device.CurrentPage.FindByName<DXCollectionView>("PortHistoryListView").Items.Cast<Port>().Select(p => p.Name).ToArray());
            // Expected history, latest first: TOKYO, then the later ports back to SINGAPORE
            // without TOKYO's older entry, then SHANGHAI. That is ten names, and BUSAN, the
            // oldest, has dropped out.
            Assert.Equal(new[] { "TOKYO" }.Concat(names.Skip(2).Where(n => n != "TOKYO").Reverse()).Concat(new[] { "SHANGHAI" }), History());

            // A listed port whose name starts with a stored one's does not take its place.
            device.Back();
            // Inserted at the front of the static port list that all tests share.
            device.MainThread.Send(() => PortManager.Ports.Insert(0, new Port { Name = "TOKYO BAY", CountryCode = "JP" }));
            try
            {
                device.Tap("addPortButton");
                Assert.Equal("TOKYO", History()[0]);
            }
            finally
            {
                // The insert is undone even when the assertion fails, so later tests see the usual
                // port list.
                device.MainThread.Send(() => PortManager.Ports.RemoveAt(0));
            }
        }

        [Fact]
        public void PortRotationEditPort_ReplacesThePortAndClearsDistances()
        {
            using var device = LaunchOnRotation();
            AddByName(device, "bus", "BUSAN");
            AddByName(device, "tok", "TOKYO");
            var before = Rows(device);
            // The second row's port button reopens the picker with that row's port name already in
            // the search box.
            Press(device, 1, "portButton");
            Assert.Equal("TOKYO", device.MainThread.Send(() => device.CurrentPage.FindByName<Xamarin.Forms.View>("PortTextEdit").GetValue(DevExpress.XamarinForms.Editors.TextEdit.TextProperty)));
            device.Type("PortTextEdit", "sing");
            device.Tap("SINGAPORE");
            Assert.Equal(new[] { "BUSAN", "SINGAPORE" }, Rows(device).Select(r => r.Port.Name));
            // The row object itself is kept; only its port changes.
            Assert.Same(before[1], Rows(device)[1]);
        }

        [Fact]
        public void PortRotationDeletePort_AsksFirst()
        {
            using var device = LaunchOnRotation();
            AddByName(device, "bus", "BUSAN");
            AddByName(device, "tok", "TOKYO");
            // Deleting asks first: answering No keeps both rows, and Yes removes the first row.
            Press(device, 0, "deleteButton");
            device.Answer(Message.No);
            Assert.Equal(2, Rows(device).Length);
            Press(device, 0, "deleteButton");
            device.Answer(Message.Yes);
            Assert.Equal("TOKYO", Rows(device).Single().Port.Name);
        }

        [Fact]
        public void PortRotationLegSpeed_ZeroIsRefusedCancelKeepsTheValue()
        {
            using var device = LaunchOnRotation();
            AddByName(device, "bus", "BUSAN");
            // A zero speed brings up a dialog with this message, which is answered before the next
            // edit.
            EditRow(device, 0, "speedButton", "0");
            Assert.Equal("Speed must be greater than zero.", device.Dialogs.Single().Message);
            device.Answer(Message.Yes);
            EditRow(device, 0, "speedButton", "18");
            // Cancel discards the typed 5 and keeps the 18 applied before it.
            EditRow(device, 0, "speedButton", "5", ok: false);
            Assert.Equal(18, Rows(device)[0].Speed);
        }

        [Fact]
        public void PortRotationLegWeather_ForOneLegOrForAll()
        {
            using var device = LaunchOnRotation();
            AddByName(device, "bus", "BUSAN");
            AddByName(device, "tok", "TOKYO");
            // Weather is typed as a percentage and stored as a fraction: 15 becomes 0.15, on the
            // second row only.
            EditRow(device, 1, "weatherButton", "15");
            Assert.Equal(new[] { 0, 0.15 }, Rows(device).Select(r => r.Weather));
            // Ticking the popup's box applies 10 %, stored as 0.1, to every row and not just the
            // edited one.
            EditRow(device, 0, "weatherButton", "10", allPorts: true);
            Assert.Equal(new[] { 0.1, 0.1 }, Rows(device).Select(r => r.Weather));
        }

        [Fact]
        public void PortRotationPortDays_AreEditedInTheSettingsUnitAndKeptInDays()
        {
            using var device = LaunchOnRotation();
            var setting = BaseViewModel.DataStore.Setting;
            AddByName(device, "bus", "BUSAN");
            // In hours, 36 idle hours are stored as 1.5 days. In days, 2 working days stay 2, so
            // port days are 1.5 + 2 = 3.5 and departure is arrival plus 3.5 days.
            setting.TimeUnitType = TimeUnitType.Hours;
            EditRow(device, 0, "idleButton", "36");
            setting.TimeUnitType = TimeUnitType.Days;
            EditRow(device, 0, "workingButton", "2");
            var row = Rows(device)[0];
            Assert.Equal((1.5, 2, 3.5), (row.IdleDays, row.WorkDays, row.PortDays));
            Assert.Equal(row.Arrival.AddDays(3.5), row.Departure);

            setting.TimeUnitType = TimeUnitType.Hours;
            // Back in hours, the popup shows the 2 stored working days as 48, and Cancel leaves
            // them unchanged.
            Assert.Equal(48m, EditRow(device, 0, "workingButton", null, ok: false));
        }

        [Fact]
        public void PortRotationPortCharge_GoesIntoTheTotal()
        {
            using var device = LaunchOnRotation();
            AddByName(device, "bus", "BUSAN");
            AddByName(device, "tok", "TOKYO");
            EditRow(device, 1, "chargeButton", "25000");
            // The row's charge is also summed into the store's totals, here from the only charged
            // row.
            Assert.Equal(25000, Rows(device)[1].PortCharge);
            Assert.Equal(25000, BaseViewModel.DataStore.Total.PortCharge);
        }

        [Fact]
        public void PortRotationFirstArrival_MovesTheLaterArrivals()
        {
            using var device = LaunchOnRotation();
            AddByName(device, "bus", "BUSAN");
            AddByName(device, "tok", "TOKYO");
            EditRow(device, 0, "idleButton", "24");
            // Tapping the first arrival opens a date picker and then a time picker, and each one
            // is confirmed with OK.
            device.Tap("label1");
            device.SetDate(new DateTime(2027, 1, 5));
            device.Answer("OK");
            // An afternoon time shows on the 24-hour clock.
            device.SetTime(new TimeSpan(15, 30, 0));
            device.Answer("OK");
            // Show returns the page's text as name and value lines; label2 must start with the
            // 24-hour time.
            Assert.Contains("#label2 \"15:30", device.Show());
            var rows = Rows(device);
            // Changing the first arrival moves the later one too: the second row now arrives on
            // the next calendar day, which the page also shows in year-month-day form.
            Assert.Equal(new DateTime(2027, 1, 5), rows[0].Arrival.Date);
            Assert.Equal(new DateTime(2027, 1, 6), rows[1].Arrival.Date);
            Assert.Contains("2027-01-06", device.Show());
        }

        [Fact]
        public void PortRotationLegType_BallastSetsTheNextLegsDefaultSpeed()
        {
            using var device = LaunchOnRotation();
            AddByName(device, "bus", "BUSAN");
            AddByName(device, "tok", "TOKYO");
            // The first row's type button toggles its leg type. Ballast sets the following row's
            // speed to the default ballast speed from the settings, and toggling back sets the
            // default laden speed.
            Press(device, 0, "typeButton");
            var rows = Rows(device);
            Assert.Equal(PortRotationType.Ballast, rows[0].Type);
            Assert.Equal(BaseViewModel.DataStore.Setting.DefaultBallastSpeed, rows[1].Speed);
            Press(device, 0, "typeButton");
            Assert.Equal(BaseViewModel.DataStore.Setting.DefaultLadenSpeed, Rows(device)[1].Speed);
        }

        [Fact]
        public void PortRotationReorder_ByDragAndDrop()
        {
            using var device = LaunchOnRotation();
            foreach (var name in new[] { "BUSAN", "TOKYO", "SINGAPORE" })
                AddByName(device, name.Substring(0, 3), name);
            // The device has no drag gesture yet; this is the list's drag entry point a finger uses.
            device.MainThread.Send(() => device.CurrentPage.FindByName<DXCollectionView>("collectionView").DragDropItem(0, 2));
            device.WaitIdle();
            // Moving item 0 to position 2 puts BUSAN last, and the data store's list is reordered
            // as well as the view.
            Assert.Equal(new[] { "TOKYO", "SINGAPORE", "BUSAN" }, Rows(device).Select(r => r.Port.Name));
            Assert.Equal(new[] { "TOKYO", "SINGAPORE", "BUSAN" }, BaseViewModel.DataStore.Items.Select(r => r.Port.Name));
        }

        [Fact]
        public void PortRotationClear_EmptiesTheList()
        {
            using var device = LaunchOnRotation();
            AddByName(device, "bus", "BUSAN");
            device.Tap("clearListButton");
            Assert.Empty(Rows(device));
            // Once the list is empty, the page shows the empty-list area again.
            Assert.NotNull(device.Find("emptyListLayout"));
        }

        [Fact]
        public void PortRotationReload_AfterAProfileIsLoaded()
        {
            using var device = LaunchOnRotation();
            // Keeps the app on this page after distances are computed instead of moving to the
            // map.
            BaseViewModel.DataStore.Setting.IsMoveToMapAfterGetDistance = false;
            AddByName(device, "bus", "BUSAN");
            AddByName(device, "tok", "TOKYO");
            // The sort button is tapped inside AwaitDistance, and a distance result must exist
            // afterwards.
            TestEnvironment.AwaitDistance(device, () => device.Tap("sortListButton"));
            Assert.NotNull(GetDistanceManager.LastResult);
            // Opens the page's sheet through the title-bar button's controller.
            void OpenSheet()
            {
                // The title-bar button: the device cannot reach a NavigationPage.TitleView yet.
                device.MainThread.Send(() => ((IButtonController)device.CurrentPage.FindByName<ImageButton>("backImageButton")).SendClicked());
                device.WaitIdle();
            }
            OpenSheet();
            // The save entry offers numbered slots; the test takes the one starting with "3." and
            // names the profile "route" plus the account name.
            device.Tap("プロファイル保存");
            var slot = device.Dialogs.Last().Buttons.First(b => b.StartsWith("3."));
            device.Answer(slot);
            device.Answer("OK", "route" + user);
            // Clearing first proves that the rows come back from the saved profile and not from
            // the list.
            device.Tap("clearListButton");
            Assert.Empty(Rows(device));

            OpenSheet();
            device.Tap("プロファイル読込");
            // The load entry offers the slot under its number and name, and loading it restores
            // both ports in order.
            device.Answer("3. route" + user);
            Assert.Equal(new[] { "BUSAN", "TOKYO" }, Rows(device).Select(r => r.Port.Name));
        }
    }
}
