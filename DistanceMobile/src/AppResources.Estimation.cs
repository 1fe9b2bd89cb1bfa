/*
 * Holds fixed English captions as string constants, grouped by prefix: unprefixed ones for
 * consumption and price, COMMON_ for voyage and port terms, PORTROTATION_ for the rotation screen
 * and REPORT_ for the financial report.
 */
namespace DistanceMobile
{
    /// <summary>
    /// The app's plain-text captions: here those of the bunker info page and the report. The class
    /// is partial, so other screens keep their captions in their own part.
    /// </summary>
    public static partial class AppResources
    {
        /// <summary>
        /// Because these are const, every caller compiles the text into itself, so a changed
        /// caption only shows after the code that reads it is rebuilt.
        /// </summary>
        public const string CalculationBallastConsumption = "Ballast consumption";
        public const string CalculationLadenConsumption = "Laden consumption";
        public const string Price = "Price";

        public const string COMMON_Report = "Report";
        public const string COMMON_Port = "Port";
        public const string COMMON_Distance = "Distance";
        public const string COMMON_Eca = "ECA";
        public const string COMMON_BadWeather = "Bad weather";
        public const string COMMON_SeaDays = "Sea days";
        public const string COMMON_IdleDays = "Idle days";
        public const string COMMON_WorkDays = "Work days";
        public const string COMMON_Arrival = "Arrival";
        public const string COMMON_Departure = "Departure";
        public const string COMMON_TotalDays = "Total days";
        public const string COMMON_TotalDistance = "Total distance";
        public const string COMMON_PortCharge = "Port charge";
        public const string PORTROTATION_Speed = "Speed";
        /// <summary>
        /// Same text as COMMON_PortCharge, but a separate constant, so changing one leaves the
        /// other as it is.
        /// </summary>
        public const string PORTROTATION_PortCharge = "Port charge";
        public const string REPORT_Revenue = "Revenue";
        public const string REPORT_TotalExpense = "Total expense";
        public const string REPORT_Profit = "Profit";
        public const string REPORT_DailyRevenue = "Daily revenue";
        public const string REPORT_DailyCharterBase = "Daily charter base";
        public const string REPORT_SeaDaysIncludingEca = "Sea days (incl. ECA)";
        public const string REPORT_PortDaysIncludingEca = "Port days (incl. ECA)";
        public const string REPORT_OperationCost = "Operation cost";
        /// <summary>
        /// The name says cost, but the caption this constant gives is "Total hire".
        /// </summary>
        public const string REPORT_TotalCost = "Total hire";
        public const string REPORT_TotalBunkerCost = "Total bunker cost";
        public const string REPORT_OtherExpense = "Other expense";
        public const string REPORT_TotalDailyExpenseIncludingPortAndOtherCharge = "Daily expense (incl. port and other charges)";
    }
}
