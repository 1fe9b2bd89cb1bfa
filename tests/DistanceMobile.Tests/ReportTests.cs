// Issue 8: the estimation analyzer and the report, driven on the device stand-in from the
// estimation tab, and their rules through EstimationAnalyzerViewModel and ReportViewModel.
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using DistanceMobile.Services;
using DistanceMobile.ViewModels;
using DistanceMobile.Views;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xunit;

namespace DistanceMobile.Tests
{
    /// <summary>
    /// Puts one fixed three-port voyage, with bunker and freight figures, into the shared data
    /// store and checks what the estimation screens derive from it. SetVoyage resets the store and
    /// recalculates before each check. The device tests then open the estimation tab, solve a
    /// figure in the analyzer and apply it back, or share the report. The other tests call the
    /// analyzer and report view models directly on the main thread. Every expected figure follows
    /// from this voyage: 18.33 days, revenue 1,000,000 and profit 731,666.67.
    /// </summary>
    public class ReportTests
    {
        /// <summary>
        /// Builds a row whose port has only a name, with a fixed speed of 12 knots; weather is a
        /// fraction and all durations are in days.
        /// </summary>
        static PortRotationItem Item(string name, PortRotationType type, double distance, double eca, double weather, double work,
            double idle, double portCharge, bool seca = false) => new PortRotationItem
        {
            Port = new Port { Name = name }, Type = type, Distance = distance, Eca = eca, Weather = weather,
            Speed = 12, WorkDays = work, IdleDays = idle, PortCharge = portCharge, IsSecaPort = seca
        };

        /// <summary>
        /// A two-leg voyage A → B → C of 18.33 days (B in an ECA), 100 t of HSFO at 500, and an
        /// estimate of 50,000 t at 20 with a daily hire of 10,000 and 20,000 other charges.
        /// </summary>
        static void SetVoyage(DataStore store)
        {
            // Clearing the store and replacing its settings means each call starts from the same
            // state, whatever an earlier test left there.
            store.Clear();
            store.Setting = new DistanceMobile.Types.Settings();
            store.Items.Add(Item("A", PortRotationType.Ballast, 0, 0, 0, 1, 0, 5000));
            // B's sea time: 2,400 nm at 12 kn is 200 h, plus 10 % weather makes 220 h or 9.17
            // days, and its 240 nm ECA part takes 22 h or 0.92 days. C's 1,200 nm takes 100 h or
            // 4.17 days. With 5 port days the voyage lasts 18.33 days.
            store.Items.Add(Item("B", PortRotationType.Laden, 2400, 240, 0.1, 2, 1, 10000, seca: true));
            store.Items.Add(Item("C", PortRotationType.Ballast, 1200, 0, 0, 1, 0, 0));
            // Only the first arrival is set; the later ones are derived when Calculate runs.
            store.Items[0].Arrival = new DateTime(2024, 1, 1);
            store.Bunker.NormalMainPrice = 500;
            store.Bunker.BunkerConsumption.NormalMain.BunkerType = BunkerType.HSFO;
            store.Bunker.BunkerConsumption.NormalMain.Laden = 24;
            var est = store.Estimation;
            // Profit = 1,000,000 revenue (50,000 × 20) − 50,000 bunker − 183,333.33 hire (18.33
            // days × 10,000) − 15,000 port charges − 20,000 other = 731,666.67.
            est.Quantity = 50000; est.Freight = 20; est.DailyHire = 10000; est.OtherCharge = 20000;
            // Calculate runs after every input is set, so the derived totals match those inputs.
            store.Calculate();
        }

        static async Task<AndroidDevice> OpenEstimationTab()
        {
            // LaunchSignedIn starts the app already past sign-in.
            var device = TestEnvironment.LaunchSignedIn();
            var main = Assert.IsType<MainPage>(Application.Current.MainPage);
            // The tabs have blank titles, so the device cannot tap one; the test picks it as a tap would.
            device.MainThread.Send(() =>
            {
                // The voyage is set on the main thread, where the tab's pages read the store.
                SetVoyage(BaseViewModel.DataStore);
                // Selects the estimation tab by its enum position among the main page's children.
                main.CurrentPage = main.Children[(int)DistanceMobile.Types.MainPageTabType.Estimation];
            });
            device.WaitIdle();
            return device;
        }

        static string TextOf(AndroidDevice device, string name) => device.MainThread.Send(() => ((Label)device.Find(name)).Text);

        [Fact]
        public async Task ReportAnalyzer_SolvesTheChosenFigureAppliesItAndRefusesAnOutOfRangeOne()
        {
            using var device = await OpenEstimationTab();
            Assert.Equal("Profit: 731,666.67", TextOf(device, "profitLabel"));

            // Opening the analyzer keeps the estimate (S6): freight is solved from the rest.
            device.Tap("analyzerButton");
            Assert.IsType<EstimationAnalyzerPage>(device.CurrentPage);
            // The analyzer opens solving for freight, which comes back as the 20.00 already in the
            // estimate.
            Assert.Equal("20.00", TextOf(device, "solvedFreight"));

            // Solving profit with freight 25 adds 50,000 × 5 = 250,000 revenue, giving 981,666.67;
            // Apply writes it to the estimate and returns.
            device.Pick("picker", "Profit");
            device.Type("editFreight", "25");
            Assert.Equal("981,666.67", TextOf(device, "solvedProfit"));
            device.Tap("Apply");
            Assert.IsType<EstimationPage>(device.CurrentPage);
            Assert.Equal("Profit: 981,666.67", TextOf(device, "profitLabel"));

            // A freight of 0.1 needs 12.5 million tons: the message shows and the page stays.
            device.Tap("analyzerButton");
            // Solving quantity at freight 0.1 keeps profit at 981,666.67: (981,666.67 + 268,333.33
            // costs) / 0.1 = 12,500,000 t, which Apply refuses with a toast.
            device.Pick("picker", "Quantity");
            device.Type("editFreight", "0.1");
            Assert.Equal("12,500,000.00", TextOf(device, "solvedQuantity"));
            device.Tap("Apply");
            Assert.Equal("toast You did not enter a correct value.", device.Log.Last());
            Assert.IsType<EstimationAnalyzerPage>(device.CurrentPage);
            // After Back, the store still holds the freight and quantity from the earlier Apply.
            device.Back();
            Assert.Equal(25m, BaseViewModel.DataStore.Estimation.Freight);
            Assert.Equal(50000m, BaseViewModel.DataStore.Estimation.Quantity);
        }

        [Fact]
        public async Task ReportSheet_SharesTheExportTextAndOpensTheAnalyzer()
        {
            using var device = await OpenEstimationTab();
            device.Tap("reportButton");
            var page = Assert.IsType<ReportPage>(device.CurrentPage);
            Assert.Equal("Profit: 731,666.67", TextOf(device, "profitLabel"));

            device.Tap("menuButton");
            // The menu button opens the report's sheet; sharing sends the view model's export text
            // and closes the sheet.
            Assert.True(page.FindByName<Controls.MenuSheetControl>("REPORTCONTROL").IsOpen);
            device.Tap("shareButton");
            var expected = device.MainThread.Send(() => ((ReportViewModel)page.BindingContext).GetExportString());
            // The device logs each share; the title and link are empty and the text is exactly the
            // export string.
            Assert.Equal("shared title=\"\" uri=\"\" text:\n" + expected, device.Log.Last());
            Assert.Contains("Profit\t:\t731,666.67USD", expected);
            Assert.False(page.FindByName<Controls.MenuSheetControl>("REPORTCONTROL").IsOpen);

            device.Tap("menuButton");
            device.Tap("analyzeButton");
            Assert.IsType<EstimationAnalyzerPage>(device.CurrentPage);
            device.Pick("picker", "Profit");
            device.Type("editFreight", "25");
            device.Tap("Apply");
            // Applying from the report returns to the same report page instance, which now shows
            // the new profit.
            Assert.Same(page, device.CurrentPage);
            Assert.Equal("Profit: 981,666.67", TextOf(device, "profitLabel"));
        }

        [Fact]
        public void ReportAnalyzerApply_SolvesEachFigureSoTheFullCalculationAgrees()
        {
            using var device = TestEnvironment.Launch();
            device.MainThread.Send(() =>
            {
                var store = BaseViewModel.DataStore;
                SetVoyage(store);
                // Each figure is solved from the others, then Apply recalculates the whole estimate.
                var cases = new (EstimatonAnalyzerType type, Action<EstimationData> edit, Func<EstimationData, decimal> solved, decimal expected)[]
                {
                    (EstimatonAnalyzerType.Freight, e => e.Profit = 0, e => e.Freight, 5.37m),
                    (EstimatonAnalyzerType.Quantity, e => e.Profit = 1731666.67m, e => e.Quantity, 100000),
                    (EstimatonAnalyzerType.Hire, e => e.Profit = 0, e => e.DailyHire, 49909.09m),
                    (EstimatonAnalyzerType.Profit, e => e.DailyHire = 0, e => e.Profit, 915000),
                };
                foreach (var (type, edit, solved, expected) in cases)
                {
                    // The store is reset for each case so no applied value carries into the next
                    // one.
                    SetVoyage(store);
                    var vm = new EstimationAnalyzerViewModel();
                    // OnAppearing runs as the page's appearance would, before the figure to solve
                    // is chosen.
                    vm.OnAppearing();
                    vm.EstimationAnalyzerType = type;
                    edit(vm.Estimation);
                    Assert.Equal(expected, Math.Round(solved(vm.Estimation), 2));
                    vm.Apply().Wait();
                    // After Apply, the store's full recalculation gives the same figure and profit
                    // to two decimals.
                    Assert.Equal(expected, Math.Round(solved(store.Estimation), 2));
                    Assert.Equal(vm.Estimation.Profit, store.Estimation.Profit, 2);
                }

                // Out of range: nothing reaches the data store.
                SetVoyage(store);
                var refused = new EstimationAnalyzerViewModel();
                refused.OnAppearing();
                // A million tons is out of range, so Apply's task fails and Wait wraps the error
                // in an AggregateException.
                refused.Estimation.Quantity = 1000000;
                var error = Assert.Throws<AggregateException>(() => refused.Apply().Wait()).InnerException;
                Assert.Equal("You did not enter a correct value.", Assert.IsType<NPRuntimeException>(error).Message);
                Assert.Equal(50000m, store.Estimation.Quantity);
            });
        }

        [Fact]
        public void ReportExport_ListsEachPortAndTheTotalsInDaysOrHours()
        {
            using var device = TestEnvironment.Launch();
            var culture = CultureInfo.CurrentCulture;
            // The invariant culture fixes the number separators in the expected text, and the
            // previous culture is restored in finally.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var (days, hours) = device.MainThread.Send(() =>
                {
                    var store = BaseViewModel.DataStore;
                    SetVoyage(store);
                    store.Setting.TimeUnitType = TimeUnitType.Days;
                    // The same voyage is exported once in days and once in hours, and each export
                    // is split into lines on CRLF.
                    var inDays = new ReportViewModel().GetExportString().Split("\r\n");
                    store.Setting.TimeUnitType = TimeUnitType.Hours;
                    return (inDays, new ReportViewModel().GetExportString().Split("\r\n"));
                });

                // Rows: port, distance, ECA, weather, speed, sea/idle/work days, port charge, arrival
                // and departure (MM/dd/yy by default, S2).
                Assert.Equal("A UTC+00:00\t0.00\t0.00\t0.00 %\t12.00\t0.00\t0.00\t1.00\t5,000.00\t01/01/24\t01/02/24", days[2]);
                // B arrives 1 port day plus 9.17 sea days after A and departs 3 port days later; C
                // then arrives 4.17 sea days after that.
                Assert.Equal("B UTC+00:00\t2,400.00\t240.00\t10.00 %\t12.00\t9.17\t1.00\t2.00\t10,000.00\t01/11/24\t01/14/24", days[3]);
                Assert.Equal("C UTC+00:00\t1,200.00\t0.00\t0.00 %\t12.00\t4.17\t0.00\t1.00\t0.00\t01/18/24\t01/19/24", days[4]);
                // In hours, B's row multiplies each duration by 24: 9.17 sea days give 220, 1 idle
                // day gives 24 and 2 working days give 48.
                Assert.Equal("B UTC+00:00\t2,400.00\t240.00\t10.00 %\t12.00\t220.00\t24.00\t48.00\t10,000.00\t01/11/24\t01/14/24", hours[3]);

                // Totals and units (S3: days stay days, hours are days × 24; S4: no " nm" on durations).
                foreach (var line in new[] { "Total days\t:\t18.33Days", "Sea days (incl. ECA)\t:\t13.33(0.92)Days",
                    "Port days (incl. ECA)\t:\t5.00(3.00)Days", "Total distance\t:\t3,600.00 NM", "ECA\t:\t3,600.00(240.00) NM",
                    "Revenue\t:\t1,000,000.00USD", "Total bunker cost\t:\t50,000.00USD", "HSFO : \t:\t100.00 MT",
                    "Total hire\t:\t183,333.33USD", "Profit\t:\t731,666.67USD" })
                    Assert.Contains(line, days);
                // In hours, the totals are the day figures × 24: 18.33 becomes 440, 13.33 (0.92)
                // becomes 320 (22) and 5 (3) becomes 120 (72).
                foreach (var line in new[] { "Total days\t:\t440.00Hours", "Sea days (incl. ECA)\t:\t320.00(22.00)Hours",
                    "Port days (incl. ECA)\t:\t120.00(72.00)Hours" })
                    Assert.Contains(line, hours);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
