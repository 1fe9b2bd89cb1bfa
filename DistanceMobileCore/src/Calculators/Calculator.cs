/*
 * Estimates a voyage from an ordered list of port rotation legs and writes results into the
 * objects passed in. Calculate keeps its inputs in fields and runs four steps in a fixed order:
 * per-leg days and timeline, totals, bunker consumption and cost per fuel type, then revenue,
 * expense and profit. Each step reads values the one before it wrote, such as per-leg SeaDays,
 * total Duration and BunkerCost. CalculateBunker reruns only the bunker step, and
 * CalculateGetDistanceData fills leg distances from a distance list before running the full
 * calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DistanceMobileCore.Types;

namespace DistanceMobileCore.Calculators
{
    public class Calculator
    {
        /// <summary>
        /// These fields are shared by the private steps and keep referring to the objects from the
        /// last public call.
        /// </summary>
        List<PortRotationItem> portRotationitems;
        PortRotationItem portRotationTotal;
        EstimationData estimationData;
        BunkerData bunkerData;

        /// <summary>
        /// A Calculate call made while one is running returns at once without work; the finally
        /// block clears the flag even if a step throws.
        /// </summary>
        bool isCalculationing = false;

        public void Calculate(List<PortRotationItem> portRotationitems, PortRotationItem portRotationTotal, EstimationData estimationData, BunkerData bunkerData)
        {
            if (isCalculationing)
                return;
            isCalculationing = true;
            try
            {
                this.portRotationitems = portRotationitems;
                this.portRotationTotal = portRotationTotal;
                this.estimationData = estimationData;
                this.bunkerData = bunkerData;

                // The order is required: totals sum per-leg values, bunkers use per-leg sea days,
                // and expenses use Duration and BunkerCost.
                CalculatePortRotationItems();
                CalculatePortRotationTotal();
                CalculateBunkersData();
                ReCalculateExpanseAndRevenue();
            }
            finally
            {
                isCalculationing = false;
            }
        }

        private void CalculatePortRotationItems()
        {

            for (int i = 0; i < portRotationitems.Count; i++)
            {
                var item = portRotationitems[i];
                item.IsLast = i == portRotationitems.Count - 1;
                item.IsFirst = i == 0;
                // Sea days are distance plus a weather margin, divided by speed times 24 hours;
                // for example, Distance 2400, Weather 0.1 and Speed 10 give 2400 * 1.1 / 240 = 11
                // days.
                item.SeaDays = item.Distance * (1 + item.Weather) / (item.Speed * 24);
                item.EcaSeaDays = (item.Eca * (1 + item.Weather)) / (item.Speed * 24);
                item.PortDays = item.WorkDays + item.IdleDays;

                // PortRotationItem has seca port info.
                item.EcaIdleDays = item.IsSecaPort ? item.IdleDays : 0;
                item.EcaWorkDays = item.IsSecaPort ? item.WorkDays : 0;
                item.EcaPortDays = item.IsSecaPort ? item.PortDays : 0;


                // The first item keeps its own Arrival as the voyage start, and each later arrival
                // is the previous departure plus this item's sea days. Item i's sea days therefore
                // describe the passage into port i.
                if (i > 0)
                {
                    item.Arrival = portRotationitems[i - 1].Departure.AddDays(item.SeaDays);
                    item.PrevDeparture = portRotationitems[i - 1].Departure;
                }

                // For example, arriving on day 11 with 2 work days and 1 idle day gives a
                // departure on day 14.
                item.Departure = item.Arrival.AddDays(item.PortDays);
            }
        }



        private void CalculatePortRotationTotal()
        {
            portRotationTotal.Distance = portRotationitems.Sum(d => d.Distance);
            portRotationTotal.Eca = portRotationitems.Sum(d => d.Eca);
            portRotationTotal.SeaDays = portRotationitems.Sum(d => d.SeaDays);
            portRotationTotal.EcaSeaDays = portRotationitems.Sum(d => d.EcaSeaDays);
            portRotationTotal.IdleDays = portRotationitems.Sum(d => d.IdleDays);
            portRotationTotal.WorkDays = portRotationitems.Sum(d => d.WorkDays);
            // PortDays and EcaPortDays are rebuilt from the summed parts rather than summed
            // directly.
            portRotationTotal.PortDays = portRotationTotal.IdleDays + portRotationTotal.WorkDays;
            portRotationTotal.EcaIdleDays = portRotationitems.Sum(d => d.EcaIdleDays);
            portRotationTotal.EcaWorkDays = portRotationitems.Sum(d => d.EcaWorkDays);
            portRotationTotal.EcaPortDays = portRotationTotal.EcaIdleDays + portRotationTotal.EcaWorkDays;
            // Duration is the total of sea days and port days, and it drives hire cost and the
            // daily figures later on.
            portRotationTotal.Duration = portRotationTotal.SeaDays + portRotationTotal.PortDays;

            // With an empty list, the total's Arrival and Departure keep their earlier values.
            if (portRotationitems.Count > 0)
            {
                portRotationTotal.Arrival = portRotationitems[0].Arrival;
                portRotationTotal.Departure = portRotationitems[portRotationitems.Count - 1].Departure;
            }

            portRotationTotal.PortCharge = portRotationitems.Sum(d => d.PortCharge);
         }

        /// <summary>
        /// This reuses the SeaDays and EcaSeaDays already stored on the items without recomputing
        /// them, and it replaces the stored list with a new list of those items.
        /// </summary>
        public void CalculateBunker(IEnumerable<PortRotationItem> items, BunkerData bunker)
        {
            this.portRotationitems = items.ToList();
            this.bunkerData = bunker;
            CalculateBunkersData();
        }


        private void CalculateBunkersData()
        {
            // Despite the "Distance" names, these values are sea days returned by CalcDayType,
            // split into ballast and laden legs and into non-ECA and ECA parts.
            double ballastSeaDistance = CalcDayType(PortRotationType.Ballast);
            double ballastEcaSeaDistance = CalcDayType(PortRotationType.Ballast, true);
            double ladenSeaDistance = CalcDayType(PortRotationType.Laden);
            double ladenEcaSeaDistance = CalcDayType(PortRotationType.Laden, true);

            double seaDistance = ballastSeaDistance + ladenSeaDistance;
            double ecaSeaDistance = ballastEcaSeaDistance + ladenEcaSeaDistance;

            // Port days are split by whether the port is a SECA port, so ECA engine rates apply
            // only to days spent in SECA ports.
            double idleDay = this.portRotationitems.Sum(d => d.IsSecaPort ? 0 : d.IdleDays);
            double ecaIdleDay = this.portRotationitems.Sum(d => d.IsSecaPort ? d.IdleDays : 0);
            double workDay = this.portRotationitems.Sum(d => d.IsSecaPort ? 0 : d.WorkDays);
            double ecaWorkDay = this.portRotationitems.Sum(d => d.IsSecaPort ? d.WorkDays : 0);

            // Main engine
            double mainSeaCons =
                ((bunkerData.BunkerConsumption.NormalMain.Ballast ?? 0) * ballastSeaDistance)
                + ((bunkerData.BunkerConsumption.NormalMain.Laden ?? 0) * ladenSeaDistance)
                + ((bunkerData.BunkerConsumption.NormalMain.Idle ?? 0) * idleDay)
                + ((bunkerData.BunkerConsumption.NormalMain.Work ?? 0) * workDay);


            // Every fuel type's consumption is zeroed before the four engine blocks add to it.
            // Engines that share a fuel type therefore add up; for example, a main engine using
            // 300 and a sub engine using 40 of the same type give 340. A consumption rate left
            // null counts as zero.
            ResetBunkerTypeConsumption();
            // When two engines share a fuel type, the later engine's price overwrites the earlier
            // one. A null fuel type records neither a price nor any consumption.
            AddDictionaryValue(bunkerData.BunkerConsumption.NormalMain.BunkerType, this.bunkerData.NormalMainPrice);
            SetBunkerTypeConsumption(this.bunkerData.BunkerConsumption.NormalMain.BunkerType, mainSeaCons);

            var ecaMainSeaCons =
                ((bunkerData.BunkerConsumption.EcaMain.Ballast ?? 0) * ballastEcaSeaDistance)
                + ((bunkerData.BunkerConsumption.EcaMain.Laden ?? 0) * ladenEcaSeaDistance)
                + ((bunkerData.BunkerConsumption.EcaMain.Idle ?? 0) * ecaIdleDay)
                + ((bunkerData.BunkerConsumption.EcaMain.Work ?? 0) * ecaWorkDay);
            // The ECA main engine uses only ECA sea days and SECA-port days.
            AddDictionaryValue(this.bunkerData.BunkerConsumption.EcaMain.BunkerType, this.bunkerData.EcaMainPrice);
            SetBunkerTypeConsumption(this.bunkerData.BunkerConsumption.EcaMain.BunkerType, ecaMainSeaCons);

            // Sub engine

            double subSeaCons =
                ((bunkerData.BunkerConsumption.NormalSub.Sea ?? 0) * seaDistance)
                + ((bunkerData.BunkerConsumption.NormalSub.Idle ?? 0) * idleDay)
                + ((bunkerData.BunkerConsumption.NormalSub.Work ?? 0) * workDay);

            // The sub engine has a single Sea rate, which applies to ballast and laden days
            // combined.
            AddDictionaryValue(bunkerData.BunkerConsumption.NormalSub.BunkerType, this.bunkerData.NormalSubPrice);
            SetBunkerTypeConsumption(this.bunkerData.BunkerConsumption.NormalSub.BunkerType, subSeaCons);

            var ecaSubSeaCons =
                ((bunkerData.BunkerConsumption.EcaSub.Sea ?? 0) * ecaSeaDistance)
                + ((bunkerData.BunkerConsumption.EcaSub.Idle ?? 0) * ecaIdleDay)
                + ((bunkerData.BunkerConsumption.EcaSub.Work ?? 0) * ecaWorkDay);
            AddDictionaryValue(this.bunkerData.BunkerConsumption.EcaSub.BunkerType, this.bunkerData.EcaSubPrice);
            SetBunkerTypeConsumption(this.bunkerData.BunkerConsumption.EcaSub.BunkerType, ecaSubSeaCons);

            CalculateTotalBunkerCost();
        }

        /// <summary>
        /// Leg i is counted when the item before it, i-1, has the requested Type, so the first
        /// item's own sea days are never counted. With getEca set it returns the ECA sea days;
        /// otherwise it returns the non-ECA remainder. For example, 11 sea days with 2 in ECA give
        /// 9 or 2. Fewer than two items give 0.
        /// </summary>
        double CalcDayType(PortRotationType day, bool getEca = false)
        {
            double total = 0;
            double result = 0;

            for (int i = 1; i < portRotationitems.Count; i++)
            {
                if (portRotationitems[i - 1].Type == day)
                {
                    total += portRotationitems[i].SeaDays;
                    result += portRotationitems[i].EcaSeaDays;
                }
            }
            if (getEca)
                return result;
            return total - result;
        }

        /// <summary>
        /// This adds the price or overwrites an earlier one for the same fuel type.
        /// </summary>
        void AddDictionaryValue(BunkerType? type, double value)
        {
            if (type != null)
            {
                bunkerData.BunkerTypePrice[type.Value] = value;
            }
        }

        void ResetBunkerTypeConsumption()
        {
            foreach (BunkerType item in Enum.GetValues(typeof(BunkerType)))
            {
                bunkerData.BunkerTypeConsumption[item] = 0;
            }
        }


        void SetBunkerTypeConsumption(BunkerType? type, double value)
        {
            if (type != null)
            {
                var list = this.bunkerData.BunkerTypeConsumption;
                var key = type.Value;
                // The += relies on ResetBunkerTypeConsumption having already written every enum
                // key.
                list[key] += value;
            }
        }

        void CalculateTotalBunkerCost()
        {
            double total = 0;
            foreach (BunkerType type in Enum.GetValues(typeof(BunkerType)))
            {
                // Consumption times stored price is taken for every fuel type, so types with zero
                // consumption add nothing.
                total += bunkerData.BunkerTypeConsumption[type] * bunkerData.BunkerTypePrice[type];
            }

            // For lump-sum bunkers, BunkerCost keeps its entered value and the computed total is
            // discarded.
            if (bunkerData.IsLumpsum == false)
                bunkerData.BunkerCost = total;

        }

        void ReCalculateExpanseAndRevenue()
        {

            // Calculate Revenue.
            if (estimationData.IsLumpsumRevenue)
            {
                // For lump-sum revenue, the entered Revenue is kept, while Quantity and Freight
                // are cleared.
                estimationData.Quantity = (decimal)0;
                estimationData.Freight = (decimal)0;
            }
            else
            {
                // For example, a Quantity of 50000 at a Freight of 20 gives a Revenue of
                // 1,000,000.
                estimationData.Revenue = estimationData.Quantity * estimationData.Freight;
            }
            estimationData.TotalRevenue = estimationData.Revenue;

            // Calculate Expense
            estimationData.DailyNetHire = estimationData.DailyHire * ((decimal)1 - estimationData.AddressCommission);
            estimationData.TotalHire = estimationData.DailyNetHire * (decimal)portRotationTotal.Duration;
            estimationData.PortCharge = (decimal)portRotationTotal.PortCharge;
            // TotalCommission is applied as a fraction of total revenue.
            estimationData.OperationExpense = (decimal)bunkerData.BunkerCost + estimationData.OtherCharge + estimationData.PortCharge + estimationData.TotalCommission * estimationData.TotalRevenue;
            estimationData.TotalExpense = estimationData.OperationExpense + estimationData.TotalHire;
            estimationData.Profit = estimationData.TotalRevenue - estimationData.TotalExpense;

            // This guard avoids division by zero when the rotation has no days.
            if (portRotationTotal.Duration > 0)
            {
                estimationData.CharterBase = (estimationData.TotalRevenue - estimationData.OperationExpense) / (decimal)portRotationTotal.Duration;
                estimationData.DailyExpense = estimationData.TotalExpense / (decimal)portRotationTotal.Duration;
            }
            else
            {
                estimationData.CharterBase = 0;
                estimationData.DailyExpense = 0;
            }
        }


        /// <summary>
        /// idx points to the next unused distance entry, and the first port's distance is left
        /// untouched. If the entry at idx ends at this port, it is used directly. Otherwise entries
        /// from idx onward are summed until one ends at this port, so intermediate stops merge into
        /// a single leg. If no entry matches, the sum of all remaining entries is kept and idx
        /// stays where it was.
        /// </summary>
        public void CalculateGetDistanceData(List<PortRotationItem> portRotationitems, PortRotationItem portRotationTotal, EstimationData estimationData, BunkerData bunkerData, DistanceList distanceList)
        {
            var idx = 0;
            for (int i = 1; i < portRotationitems.Count; ++i)
            {
                var port = portRotationitems[i];
                var item = distanceList[idx];

                if (item.ToPort.Equals(port.Port.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    port.Distance = item.Distance;
                    port.Eca = item.SecaDistance;
                    ++idx;
                }
                else
                {
                    port.Distance = 0;
                    port.Eca = 0;
                    for (int j = idx; j < distanceList.Count; ++j)
                    {
                        var nextItem = distanceList[j];
                        port.Distance += nextItem.Distance;
                        port.Eca += nextItem.SecaDistance;
                        if (nextItem.ToPort.Equals(port.Port.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            idx = j + 1;
                            break;
                        }
                    }
                }
            }

            // Once distances are filled in, the full calculation runs on the updated items.
            Calculate(portRotationitems, portRotationTotal, estimationData, bunkerData);

        }
    }
}
