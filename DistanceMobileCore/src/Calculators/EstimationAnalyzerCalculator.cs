/*
 * Solves a voyage estimate for one unknown (freight rate, cargo quantity, daily hire or profit)
 * from the other figures in an EstimationData, writing results back into that same object.
 * Calculate copies its arguments into fields and dispatches on the type to one private solver, and
 * those solvers read only the fields, so they depend on Calculate running first. A flag makes a
 * call that arrives while one is running return without changes.
 */
using DistanceMobileCore.Types;
using System;

namespace DistanceMobileCore.Calculators
{
    public class EstimationAnalyzerCalculator
    {
        EstimationData estimationData;
        Double bunkerCost;
        Double totalDuration;
        /// <summary>
        /// Set for the whole of Calculate and cleared in finally, so an exception from a solver
        /// does not leave later calls blocked.
        /// </summary>
        bool _lock = false;

        /// <summary>
        /// A type not matched below leaves the data untouched; bunkerCost and totalDuration are
        /// cast to Decimal, which throws OverflowException for NaN, infinity or out-of-range
        /// values.
        /// </summary>
        public void Calculate(EstimatonAnalyzerType type, EstimationData estimationData, Double bunkerCost, Double totalDuration)
        {
            if (_lock) { return; }
            _lock = true;
            try
            {
                this.estimationData = estimationData;
                this.bunkerCost = bunkerCost;
                this.totalDuration = totalDuration;
                if (type == EstimatonAnalyzerType.Freight)
                {
                    CalculateFreight();
                }
                else if (type == EstimatonAnalyzerType.Quantity)
                {
                    CalculateQuantity();
                }
                else if (type == EstimatonAnalyzerType.Hire)
                {
                    CalculateHire();
                }
                else if (type == EstimatonAnalyzerType.Profit)
                {
                    CalculateProfit();
                }
            }
            finally
            {
                _lock = false;
            }
        }

        private void CalculateFreight()
        {
            // A non-positive quantity exits before it can become a zero divisor, leaving earlier
            // values in place.
            if (estimationData.Quantity <= 0) { return; }
            estimationData.DailyNetHire = estimationData.DailyHire * (1 - estimationData.AddressCommission);
            estimationData.TotalHire = estimationData.DailyNetHire * (Decimal)totalDuration;
            // Solves costs plus profit equal net revenue for the rate: costs of 10000 with
            // commission 0.05 and quantity 1000 give 10000 / 950, about 10.53.
            estimationData.Freight = (estimationData.Profit + estimationData.TotalHire + (Decimal)bunkerCost + estimationData.OtherCharge + estimationData.PortCharge) / ((1 - estimationData.TotalCommission) * estimationData.Quantity);
        }
        private void CalculateQuantity()
        {
            // Freight is the divisor here, so a non-positive rate exits without changes.
            if (estimationData.Freight <= 0) { return; }
            estimationData.DailyNetHire = estimationData.DailyHire * (1 - estimationData.AddressCommission);
            estimationData.TotalHire = estimationData.DailyNetHire * (Decimal)totalDuration;
            estimationData.Quantity = (estimationData.Profit + estimationData.TotalHire + (Decimal)bunkerCost + estimationData.OtherCharge + estimationData.PortCharge) / ((1 - estimationData.TotalCommission) * estimationData.Freight);
        }
        private void CalculateHire()
        {
            // Duration divides the result, so a non-positive duration exits without changes.
            if (totalDuration <= 0) { return; }
            estimationData.Revenue = estimationData.Quantity * estimationData.Freight;
            estimationData.TotalRevenue = estimationData.Revenue;
            estimationData.OperationExpense = (Decimal)bunkerCost + estimationData.OtherCharge + estimationData.PortCharge + estimationData.TotalCommission * estimationData.TotalRevenue;
            // Whatever revenue remains after profit and operating expense is spread over the days,
            // grossed up for address commission.
            estimationData.DailyHire = (estimationData.TotalRevenue - estimationData.Profit - estimationData.OperationExpense) / ((1 - estimationData.AddressCommission) * (Decimal)totalDuration);
        }
        private void CalculateProfit()
        {
            estimationData.Revenue = estimationData.Quantity * estimationData.Freight;
            estimationData.TotalRevenue = estimationData.Revenue;
            estimationData.DailyNetHire = estimationData.DailyHire * (1 - estimationData.AddressCommission);
            estimationData.OperationExpense = (Decimal)bunkerCost + estimationData.OtherCharge + estimationData.PortCharge + estimationData.TotalCommission * estimationData.TotalRevenue;
            estimationData.TotalHire = estimationData.DailyNetHire * (Decimal)totalDuration;
            estimationData.TotalExpense = estimationData.OperationExpense + estimationData.TotalHire;
            estimationData.Profit = estimationData.TotalRevenue - estimationData.TotalExpense;
            // Per-day figures fall back to zero rather than dividing by a non-positive duration.
            if (totalDuration > 0)
            {
                estimationData.CharterBase = (estimationData.TotalRevenue - estimationData.OperationExpense) / (Decimal)totalDuration;
                estimationData.DailyExpense = estimationData.TotalExpense / (Decimal)totalDuration;
            }
            else
            {
                estimationData.CharterBase = 0;
                estimationData.DailyExpense = 0;
            }
        }
    }
}
