/*
 * Checks the voyage calculator, its distance-lookup variant and the estimation analyzer against
 * hand-worked figures. Each test builds PortRotationItem rows through Item, plus a BunkerData and
 * an EstimationData. It runs one calculator call and then reads the results the calculator wrote
 * back into those same objects.
 */
using System;
using System.Collections.Generic;
using DistanceMobileCore.Calculators;
using DistanceMobileCore.Types;
using Xunit;

namespace DistanceMobile.Tests
{
    public class CoreCalculatorTests
    {
        /// <summary>
        /// Every row sails at 12 knots, and its port carries only a name.
        /// </summary>
        static PortRotationItem Item(string name, PortRotationType type, double distance, double eca, double weather,
            double work, double idle, double portCharge, bool seca = false) => new PortRotationItem
        {
            Port = new Port { Name = name },
            Type = type,
            Distance = distance,
            Eca = eca,
            Weather = weather,
            Speed = 12,
            WorkDays = work,
            IdleDays = idle,
            PortCharge = portCharge,
            IsSecaPort = seca
        };

        /// <summary>
        /// Leg sea days are distance times one plus weather, divided by speed times 24. The leg
        /// takes the type of the port it leaves.
        /// </summary>
        [Fact]
        public void Calculate_TwoLegRotation_GivesDaysArrivalsBunkerAndProfit()
        {
            var start = new DateTime(2024, 1, 1);
            var items = new List<PortRotationItem>
            {
                Item("A", PortRotationType.Ballast, 0, 0, 0, 1, 0, 5000),
                Item("B", PortRotationType.Laden, 2400, 240, 0.1, 2, 1, 10000, seca: true),
                Item("C", PortRotationType.Ballast, 1200, 0, 0, 1, 0, 0),
            };
            items[0].Arrival = start;
            var total = new PortRotationItem();
            var bunker = new BunkerData { NormalMainPrice = 500, EcaMainPrice = 800, NormalSubPrice = 800 };
            var c = bunker.BunkerConsumption;
            c.NormalMain.BunkerType = BunkerType.HSFO;
            c.NormalMain.Ballast = 20; c.NormalMain.Laden = 25; c.NormalMain.Idle = 3; c.NormalMain.Work = 5;
            c.EcaMain.BunkerType = BunkerType.MGO;
            c.EcaMain.Ballast = 20; c.EcaMain.Laden = 25; c.EcaMain.Idle = 3; c.EcaMain.Work = 5;
            c.NormalSub.BunkerType = BunkerType.MGO;
            c.NormalSub.Sea = 2; c.NormalSub.Idle = 1; c.NormalSub.Work = 1;
            c.EcaSub.Sea = 9; // no fuel grade: adds nothing
            var est = new EstimationData
            {
                Quantity = 50000, Freight = 20, TotalCommission = 0.05m, AddressCommission = 0.0375m,
                DailyHire = 10000, OtherCharge = 20000
            };

            new Calculator().Calculate(items, total, est, bunker);

            // 2400 nm * 1.1 / (12 kn * 24) = 9 d 4 h after A leaves on day 2; B stays 3 days.
            Assert.Equal(55.0 / 6, items[1].SeaDays, 9);
            Assert.Equal(11.0 / 12, items[1].EcaSeaDays, 9);
            Assert.Equal(new DateTime(2024, 1, 11, 4, 0, 0), items[1].Arrival, TimeSpan.FromSeconds(1));
            // B is left after 2 work and 1 idle day, on 14 Jan 04:00. 1200 nm / 288 adds 4 d 4 h,
            // giving 18 Jan 08:00.
            Assert.Equal(new DateTime(2024, 1, 18, 8, 0, 0), items[2].Arrival, TimeSpan.FromSeconds(1));
            Assert.Equal(new DateTime(2024, 1, 19, 8, 0, 0), total.Departure, TimeSpan.FromSeconds(1));
            Assert.Equal(55.0 / 3, total.Duration, 9);

            // HSFO: 20*8.25 ballast + 25*25/6 laden + 5*2 work; MGO: ECA main 94/3 + sub 161/6.
            Assert.Equal(1675.0 / 6, bunker.BunkerTypeConsumption[BunkerType.HSFO], 6);
            // ECA main: 20 × 11/12 + 5 × 2 + 3 × 1 = 94/3. Normal sub: 2 × (80/6 − 11/12) sea + 1
            // × 2 work = 161/6.
            Assert.Equal(349.0 / 6, bunker.BunkerTypeConsumption[BunkerType.MGO], 6);
            Assert.Equal(0, bunker.BunkerTypeConsumption[BunkerType.LNG]);
            // Each slot's consumption is priced by its slot: 500 × 1675/6 + 800 × 188/6 + 800 ×
            // 161/6.
            Assert.Equal(1116700.0 / 6, bunker.BunkerCost, 4);

            Assert.Equal(1000000m, est.Revenue);
            Assert.Equal(15000m, est.PortCharge);
            // Hire is 10,000 × 55/3 days × (1 − 0.0375) address commission.
            Assert.Equal(176458.33m, Math.Round(est.TotalHire, 2));
            // Operating expense is bunker 186,116.67 + port 15,000 + other 20,000 + 5 % commission
            // on 1,000,000 revenue.
            Assert.Equal(271116.67m, Math.Round(est.OperationExpense, 2));
            Assert.Equal(447575.00m, Math.Round(est.TotalExpense, 2));
            // Profit is revenue 1,000,000 less hire plus operating expense, 447,575.
            Assert.Equal(552425.00m, Math.Round(est.Profit, 2));
        }

        [Fact]
        public void Calculate_LumpsumBunker_KeepsEnteredCost()
        {
            var items = new List<PortRotationItem> { Item("A", PortRotationType.Ballast, 0, 0, 0, 1, 0, 0) };
            var bunker = new BunkerData { IsLumpsum = true, BunkerCost = 1234, NormalMainPrice = 500 };
            bunker.BunkerConsumption.NormalMain.BunkerType = BunkerType.HSFO;
            bunker.BunkerConsumption.NormalMain.Work = 5;

            new Calculator().Calculate(items, new PortRotationItem(), new EstimationData(), bunker);

            // Consumption is still worked out for a lump sum (5 per day × 1 work day at A), but
            // the entered cost is not replaced.
            Assert.Equal(5, bunker.BunkerTypeConsumption[BunkerType.HSFO]);
            Assert.Equal(1234, bunker.BunkerCost);
        }

        [Fact]
        public void CalculateGetDistanceData_SumsLegsUpToTheNextPort()
        {
            var items = new List<PortRotationItem>
            {
                Item("A", PortRotationType.Ballast, 0, 0, 0, 0, 0, 0),
                Item("C", PortRotationType.Ballast, 0, 0, 0, 0, 0, 0),
            };
            var legs = new DistanceList
            {
                new DistanceData { FromPort = "A", ToPort = "B", Distance = 100, SecaDistance = 10 },
                new DistanceData { FromPort = "B", ToPort = "c", Distance = 200, SecaDistance = 0 },
            };

            new Calculator().CalculateGetDistanceData(items, new PortRotationItem(), new EstimationData(), new BunkerData(), legs);

            // The second leg ends at "c" while the port is named "C", yet both legs, 100 + 200 nm,
            // go to the row for C, and so do the 10 SECA miles.
            Assert.Equal(300, items[1].Distance);
            Assert.Equal(10, items[1].Eca);
        }

        [Fact]
        public void EstimationAnalyzer_SolvesEachFigureBackFromTheOthers()
        {
            // 50,000 t at 10 = 500,000 revenue; hire 10,000/day less 5 % over 20 days = 190,000;
            // costs 100,000 bunker + 20,000 other + 10,000 port + 5 % commission = 155,000.
            EstimationData Case() => new EstimationData
            {
                Quantity = 50000, Freight = 10, DailyHire = 10000, AddressCommission = 0.05m,
                TotalCommission = 0.05m, OtherCharge = 20000, PortCharge = 10000, Profit = 155000
            };
            var calculator = new EstimationAnalyzerCalculator();

            var profit = Case();
            profit.Profit = 0;
            // The last two arguments are the bunker cost and the days that the figures in Case
            // assume.
            calculator.Calculate(EstimatonAnalyzerType.Profit, profit, 100000, 20);
            Assert.Equal(155000m, profit.Profit);
            // Total expense is hire 190,000 + costs 155,000, and revenue 500,000 less that leaves
            // 155,000.
            Assert.Equal(345000m, profit.TotalExpense);

            var freight = Case();
            freight.Freight = 0;
            calculator.Calculate(EstimatonAnalyzerType.Freight, freight, 100000, 20);
            // Solved figures are rounded to six places, because solving back divides in decimal
            // and may not come out exact.
            Assert.Equal(10m, Math.Round(freight.Freight, 6));

            var quantity = Case();
            quantity.Quantity = 0;
            calculator.Calculate(EstimatonAnalyzerType.Quantity, quantity, 100000, 20);
            Assert.Equal(50000m, Math.Round(quantity.Quantity, 6));

            var hire = Case();
            hire.DailyHire = 0;
            calculator.Calculate(EstimatonAnalyzerType.Hire, hire, 100000, 20);
            Assert.Equal(10000m, Math.Round(hire.DailyHire, 6));
        }

        [Fact]
        public void EstimationAnalyzer_ZeroQuantityLeavesFreightUnchanged()
        {
            var est = new EstimationData { Quantity = 0, Freight = 7 };
            // With zero quantity, freight cannot be solved from revenue, so the entered 7 must
            // survive.
            new EstimationAnalyzerCalculator().Calculate(EstimatonAnalyzerType.Freight, est, 1000, 10);
            Assert.Equal(7m, est.Freight);
        }
    }
}
