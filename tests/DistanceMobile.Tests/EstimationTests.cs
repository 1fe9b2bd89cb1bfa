// Issue 7 on the device stand-in: the estimation tab, the bunker info page and the vessel manager,
// against the server stand-in that TestEnvironment runs; then the rules these jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using AndroidHost;
using DistanceMobile.Services;
using DistanceMobile.Types;
using DistanceMobile.ViewModels;
using DistanceMobile.Views;
using DistanceMobileCore;
using DistanceMobileCore.Consts;
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xunit;

namespace DistanceMobile.Tests
{
    /// <summary>
    /// The device tests start from OpenEstimationTab; the last three call the view model and the
    /// bunker data directly.
    /// </summary>
    public class EstimationTests
    {
        /// <summary>
        /// Static, so every view model and these tests see the same store.
        /// </summary>
        static DataStore Store => BaseViewModel.DataStore;

        /// <summary>
        /// Signs a new user in, puts a 25-day rotation in the data store (10 ballast and 10 laden
        /// sea days, 1 idle and 4 work days) with a main engine burning 30 t/day of VLSFO at 600
        /// in ballast (bunker cost 180,000), and opens the estimation tab. The tabs' titles are
        /// blanked, so the tab is chosen the way the app's own code does (MainPage.SwitchTab).
        /// </summary>
        static AndroidDevice OpenEstimationTab()
        {
            var device = TestEnvironment.LaunchSignedIn();
            device.MainThread.Send(() =>
            {
                // Each distance is 2880 at 12 knots: 2880 / (12 × 24) = 10 sea days, so the two
                // legs give the rotation's 20 sea days.
                Store.Items = new List<PortRotationItem>
                {
                    new PortRotationItem { Type = PortRotationType.Ballast, Speed = 12, IdleDays = 1, WorkDays = 2 },
                    new PortRotationItem { Type = PortRotationType.Laden, Distance = 2880, Speed = 12, WorkDays = 2 },
                    new PortRotationItem { Distance = 2880, Speed = 12 },
                };
                Store.Bunker.BunkerConsumption.NormalMain.BunkerType = BunkerType.VLSFO;
                Store.Bunker.BunkerConsumption.NormalMain.Ballast = 30;
                Store.Bunker.NormalMainPrice = 600;
                // The totals are computed before the tab is shown, so the page opens on them.
                Store.Calculate();
                ((MainPage)Application.Current.MainPage).SwitchTab(MainPageTabType.Estimation);
            });
            device.WaitIdle();
            Assert.IsType<EstimationPage>(device.CurrentPage);
            return device;
        }

        /// <summary>
        /// Reads a Label's text, or else a Button's; any other element makes the cast throw.
        /// </summary>
        static string Text(AndroidDevice device, string name) => device.MainThread.Send(() =>
            device.Find(name) is Label label ? label.Text : ((Button)device.Find(name)).Text);

        /// <summary>Taps a figure of the bunker page, types a number in its popup and presses OK or Cancel.</summary>
        static void EnterFigure(AndroidDevice device, string name, string value, string button = "priceConfirmButton")
        {
            device.Tap(name);
            // Every figure's popup uses the same entry name, so one helper serves all of them.
            device.Type("StartBunkerPriceEntry", value);
            device.Tap(button);
        }

        [Fact]
        public void EstimationEntry_WorksOutTheEstimateTakesALumpSumAndClears()
        {
            using var device = OpenEstimationTab();
            device.Type("quantityEntry", "50000");
            device.Type("freightEntry", "20");
            device.Type("commissionEntry", "0.025");
            device.Type("otherChargeEntry", "5000");
            device.Type("dailyHireEntry", "10000");
            device.Type("addressCommissionEntry", "0.05");
            // The expected figures fit over 25 days: revenue 50,000 × 20; hire 10,000 × 25 less 5%
            // = 237,500; operation expense 180,000 bunker + 2.5% of revenue (25,000) + 5,000 =
            // 210,000; total 447,500 and profit 552,500; charter base (1,000,000 − 210,000) / 25 =
            // 31,600; daily expense 447,500 / 25 = 17,900.
            Assert.Equal("Total revenue: 1,000,000.00", Text(device, "totalRevenueLabel"));
            Assert.Equal("Bunker cost: 180,000.00", Text(device, "bunkerCostLabel"));
            Assert.Equal("Total hire: 237,500.00", Text(device, "totalHireLabel"));
            Assert.Equal("Operation expense: 210,000.00", Text(device, "operationExpenseLabel"));
            Assert.Equal("Total expense: 447,500.00", Text(device, "totalExpenseLabel"));
            Assert.Equal("Profit: 552,500.00", Text(device, "profitLabel"));
            Assert.Equal("Charter base: 31,600.00", Text(device, "charterBaseLabel"));
            Assert.Equal("Daily expense: 17,900.00", Text(device, "dailyExpenseLabel"));

            // A revenue that differs from quantity × freight is a lump sum.
            device.Type("revenueEntry", "1200000");
            device.Enter("revenueEntry");
            Assert.Equal("Total revenue: 1,200,000.00", Text(device, "totalRevenueLabel"));
            // 1,200,000 differs from 50,000 × 20, and afterwards the quantity field shows only
            // zeros and a decimal point, or nothing.
            Assert.Equal("", device.MainThread.Send(() => ((Entry)device.Find("quantityEntry")).Text.TrimEnd('0', '.')));

            // Clear zeroes the bunker cost too, although it came from consumption (analysis S5).
            device.Tap("clearButton");
            Assert.Equal("Bunker cost: 0.00", Text(device, "bunkerCostLabel"));
            Assert.Equal("Profit: 0.00", Text(device, "profitLabel"));
        }

        [Fact]
        public void EstimationBunkerEntry_TypesFiguresAndPricesThenSaveReachesTheEstimate()
        {
            using var device = OpenEstimationTab();
            // The server log records each request with its status; it goes back to null in finally
            // so later tests do not write into this writer.
            var requests = new StringWriter();
            TestEnvironment.Server.Log = requests;
            try
            {
                device.Tap("bunkerInfoButton");
                // Opening the bunker page calls the server's grand total, and the test waits until
                // that call has been answered.
                Assert.True(device.WaitFor(() => requests.ToString().Contains("/common/grand_total 200")));
            }
            finally
            {
                TestEnvironment.Server.Log = null;
            }
            Assert.Equal("Bunker cost: 180,000.00", Text(device, "bunkerCost"));
            // The info shows while its animation plays.
            device.Tap("infoButton");
            Assert.True(device.MainThread.Send(() => ((Label)device.Find("infoLabel")).IsVisible));

            // A price typed before the slot has a fuel type stays with that slot alone.
            EnterFigure(device, "ecaMainPrice", "555");
            Assert.False(device.Activity.IsFinishing);
            // No fuel type is chosen yet; once MGO is picked the slot shows that grade's price,
            // which is why the cancelled entry below leaves 0.00.
            Assert.Equal("Price: 555.00", Text(device, "ecaMainPrice"));
            Assert.Equal("Price: 0.00", Text(device, "ecaSubPrice"));

            device.Tap("ecaMainType");
            device.Tap("MGO");
            Assert.Equal("Fuel: MGO", device.MainThread.Send(() => ((Label)((StackLayout)device.Find("ecaMainType")).Children[0]).Text));
            // A normal figure seeds the empty ECA one.
            EnterFigure(device, "normalMainLaden", "33");
            Assert.Equal("Laden: 33.00", Text(device, "ecaMainLaden"));
            // Main engine use is now 30 × 10 ballast + 33 × 10 laden = 630 t, at 600 that is
            // 378,000.
            Assert.Equal("Bunker cost: 378,000.00", Text(device, "bunkerCost"));
            EnterFigure(device, "ecaMainPrice", "700", "priceCancelButton");
            Assert.Equal("Price: 0.00", Text(device, "ecaMainPrice"));
            EnterFigure(device, "ecaMainPrice", "700");
            Assert.Equal("Price: 700.00", Text(device, "ecaMainPrice"));

            // The presets' names are blanked, so a preset changes no price.
            device.Tap("priceButton");
            // Tapping a preset closes the price list.
            device.Tap("priceType1");
            Assert.Null(device.Find("priceType1"));
            Assert.Equal("Price: 600.00", Text(device, "normalMainPrice"));

            device.Tap("saveButton");
            Assert.IsType<EstimationPage>(device.CurrentPage);
            Assert.Equal("Bunker cost: 378,000.00", Text(device, "bunkerCostLabel"));
            // The saved ECA main price is kept in the app's properties as a double.
            Assert.Equal(700d, device.MainThread.Send(() => Application.Current.Properties["ECAMainPrice"]));

            // Cancel drops the edits; the recent prices come back from the last save.
            device.Tap("bunkerInfoButton");
            EnterFigure(device, "normalMainPrice", "650");
            // 630 t at 650 = 409,500; refresh puts the 600 from the last save back, and Cancel
            // drops the edits, so the store keeps a ballast of 30.
            Assert.Equal("Bunker cost: 409,500.00", Text(device, "bunkerCost"));
            device.Tap("refreshPriceButton");
            Assert.Equal("Price: 600.00", Text(device, "normalMainPrice"));
            EnterFigure(device, "normalMainBallast", "40");
            device.Tap("cancelButton");
            Assert.Equal("Bunker cost: 378,000.00", Text(device, "bunkerCostLabel"));
            Assert.Equal(30, Store.Bunker.BunkerConsumption.NormalMain.Ballast);
        }

        [Fact]
        public void EstimationBunkerCaps_FiguresStopAtTheirLimitsAndALumpSumReplacesTheBunkerData()
        {
            using var device = OpenEstimationTab();
            device.Tap("bunkerInfoButton");
            EnterFigure(device, "normalSubWork", "250000");
            // 250,000 is cut to the 100,000 cap, and the empty ECA sub figure is seeded with the
            // capped value.
            Assert.Equal("Work: 100,000.00", Text(device, "normalSubWork"));
            Assert.Equal("Work: 100,000.00", Text(device, "ecaSubWork"));
            EnterFigure(device, "normalMainPrice", "250000");
            Assert.Equal("Price: 100,000.00", Text(device, "normalMainPrice"));

            EnterFigure(device, "bunkerCost", "2000000000000");
            Assert.Equal("Bunker cost: 999,999,999,999.00", Text(device, "bunkerCost"));
            // A bunker cost typed directly is a lump sum: anything above 999,999,999,999 is
            // capped, and once set the consumption figures show as cleared.
            EnterFigure(device, "bunkerCost", "250000");
            Assert.Equal("Ballast: -", Text(device, "normalMainBallast"));
            device.Tap("saveButton");
            Assert.Equal("Bunker cost: 250,000.00", Text(device, "bunkerCostLabel"));
            Assert.True(Store.Bunker.IsLumpsum);
        }

        [Fact]
        public void EstimationVesselPick_SearchesTheServersVesselsAndLoadsOrClearsConsumption()
        {
            using var device = OpenEstimationTab();
            // After Clear's lump sum of 0, a vessel's consumption is costed again.
            device.Tap("clearButton");
            device.Tap("bunkerInfoButton");
            device.Tap("loadVesselButton");
            Assert.IsType<VesselManagerPage>(device.CurrentPage);
            Assert.NotNull(device.Find("STAND-IN PANAMAX"));
            // The search narrows the list, and clearIcon restores it.
            device.Type("_textEdit", "stand-in cape");
            Assert.Null(device.Find("STAND-IN PANAMAX"));
            device.Tap("clearIcon");
            Assert.NotNull(device.Find("STAND-IN PANAMAX"));

            device.Tap("STAND-IN CAPESIZE");
            device.Answer(Keys.Available_Update);
            Assert.IsType<BunkerInfoPage>(device.CurrentPage);
            Assert.Equal("Ballast: 45.00", Text(device, "normalMainBallast"));
            Assert.Equal("Work: 0.30", Text(device, "ecaSubWork"));
            Assert.Equal("Vessel: STAND-IN CAPESIZE", Text(device, "Vessel:"));
            // 586,800 is the main engine's 978 t at the 600 still set; after the new price, 978 ×
            // 400 = 391,200.
            Assert.Equal("Bunker cost: 586,800.00", Text(device, "bunkerCost"));
            // The main engine's 978 t (now HSFO) priced at 400; the auxiliary MGO has no price yet.
            EnterFigure(device, "normalMainPrice", "400");
            Assert.Equal("Bunker cost: 391,200.00", Text(device, "bunkerCost"));

            device.Tap("loadVesselButton");
            device.Tap("STAND-IN PANAMAX");
            // Answering set-as-null clears the loaded figures, so nothing is left to cost.
            device.Answer(Keys.VesselManager_SetAsNull);
            Assert.Equal("Ballast: -", Text(device, "normalMainBallast"));
            Assert.Equal("Bunker cost: 0.00", Text(device, "bunkerCost"));
        }

        [Fact]
        public void EstimationLumpSumRevenue_FollowsQuantityTimesFreightUntilARevenueDiffers()
        {
            using var device = TestEnvironment.Launch();
            device.MainThread.Send(() =>
            {
                // Built outside the tab, so LoadData is called by hand on the main thread.
                var vm = new EstimationViewModel();
                vm.LoadData();
                var est = vm.EstimationData;
                est.Quantity = 10;
                est.Freight = 5000;
                Assert.False(est.IsLumpsumRevenue);
                Assert.Equal(50000m, est.TotalRevenue);

                // A revenue equal to quantity × freight, 10 × 5,000 = 50,000, stays computed;
                // 52,000 differs, so quantity and freight are zeroed and the revenue is kept as
                // given.
                est.Revenue = 50000;
                vm.SetIsLumpsumRevenue();
                Assert.False(est.IsLumpsumRevenue);

                est.Revenue = 52000;
                vm.SetIsLumpsumRevenue();
                Assert.True(est.IsLumpsumRevenue);
                Assert.Equal((0m, 0m, 52000m), (est.Quantity, est.Freight, est.TotalRevenue));

                // A freight typed afterwards ends the lump sum.
                est.Freight = 20;
                Assert.False(est.IsLumpsumRevenue);
                // The quantity is still 0 after the lump sum, so 0 × 20 gives a revenue of 0.
                Assert.Equal(0m, est.TotalRevenue);
            });
        }

        [Fact]
        public void EstimationBunkerClone_EditsOfTheCopyLeaveTheOriginal()
        {
            var original = new BunkerData { NormalMainPrice = 600, Vessel = new VesselJsonData { MvName = "A" } };
            original.BunkerConsumption.NormalMain.Ballast = 30;
            original.BunkerTypePrice[BunkerType.MGO] = 700;

            // The edits touch a price, a consumption slot, a slot that is still null in the
            // original, both dictionaries and the vessel.
            var copy = (BunkerData)original.Clone();
            copy.NormalMainPrice = 1;
            copy.BunkerConsumption.NormalMain.Ballast = 1;
            copy.BunkerConsumption.EcaSub.Sea = 1;
            copy.BunkerTypePrice[BunkerType.MGO] = 1;
            copy.BunkerTypeConsumption[BunkerType.MGO] = 1;
            copy.Vessel.MvName = "B";

            Assert.Equal((600d, 30d, (double?)null), (original.NormalMainPrice, original.BunkerConsumption.NormalMain.Ballast.Value, original.BunkerConsumption.EcaSub.Sea));
            Assert.Equal((700d, 0d, "A"), (original.BunkerTypePrice[BunkerType.MGO], original.BunkerTypeConsumption[BunkerType.MGO], original.Vessel.MvName));
        }

        [Fact]
        public void EstimationVesselParse_TakesFullOrEcoFiguresReadsGradesAndClears()
        {
            var eco = new VesselConsumption { NormalMainType = " vlsfo ", NormalMainLaden = 25, EcaSubType = "IFO380", EcaSubWork = 0.2 };
            var bunker = new BunkerData { Vessel = new VesselJsonData { Eco = eco } };

            // Only Eco is set, so its figures are read: the padded lower-case grade becomes VLSFO,
            // while IFO380 gives no type but still brings its work rate.
            bunker.ParseVesselToBunkerConsumption(Keys.Available_Update);
            Assert.Equal((BunkerType?)BunkerType.VLSFO, bunker.BunkerConsumption.NormalMain.BunkerType);
            Assert.Equal(25, bunker.BunkerConsumption.NormalMain.Laden);
            Assert.Null(bunker.BunkerConsumption.EcaSub.BunkerType);
            Assert.Equal(0.2, bunker.BunkerConsumption.EcaSub.Work);

            bunker.Vessel.Full = new VesselConsumption { NormalMainType = "HSFO", NormalMainLaden = 50 };
            // Once Full is set it is read instead of Eco, so the laden rate becomes 50.
            bunker.ParseVesselToBunkerConsumption(Keys.Available_Update);
            Assert.Equal((BunkerType?)BunkerType.HSFO, bunker.BunkerConsumption.NormalMain.BunkerType);
            Assert.Equal(50, bunker.BunkerConsumption.NormalMain.Laden);

            bunker.ParseVesselToBunkerConsumption(Keys.VesselManager_SetAsNull);
            Assert.Null(bunker.BunkerConsumption.NormalMain.BunkerType);
            Assert.Null(bunker.BunkerConsumption.NormalMain.Laden);
        }
    }
}
