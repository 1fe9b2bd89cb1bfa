using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using DistanceMobileCore.Types;
using DistanceMobile.Types;

namespace DistanceMobile.ViewModels
{
    public class ReportViewModel : BaseViewModel
    {
        EstimationData estimationData = DataStore.Estimation;
        public EstimationData EstimationData
        {
            get => estimationData;
            set => SetProperty(ref estimationData, value);
        }

        PortRotationItem total = DataStore.Total;
        public PortRotationItem Total
        {
            get => total;
            set => SetProperty(ref total, value);
        }

        BunkerData bunker = DataStore.Bunker;
        public BunkerData Bunker
        {
            get => bunker;
            set => SetProperty(ref bunker, value);
        }

        Settings setting = DataStore.Setting;
        public Settings Setting
        {
            get => setting;
            set => SetProperty(ref setting, value);
        }

        public ReportViewModel()
        {
            Title = AppResources.COMMON_Report;

        }

        public string GetExportString()
        {
            var tabString = "{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}";
            var seperateLine = new string('=', 120)+"\r\n";
            var rowString = seperateLine+
                string.Format(tabString,
                AppResources.COMMON_Port, AppResources.COMMON_Distance,
                AppResources.COMMON_Eca, AppResources.COMMON_BadWeather,
                AppResources.PORTROTATION_Speed, AppResources.COMMON_SeaDays,
                AppResources.COMMON_IdleDays, AppResources.COMMON_WorkDays,
                AppResources.PORTROTATION_PortCharge, AppResources.COMMON_Arrival,
                AppResources.COMMON_Departure) + "\r\n";

            // add items
            foreach(var item in DataStore.Items)
            {
                rowString += string.Format(tabString, item.Port.GetDisplayName(false, true),
                    FormatNumber(item.Distance),
                    FormatNumber(item.Eca),
                    FormatNumber(item.Weather, true),
                    FormatNumber(item.Speed),
                    FormatDuration(item.SeaDays), 
                    FormatDuration(item.IdleDays), 
                    FormatDuration(item.WorkDays),
                    FormatNumber(item.PortCharge),
                    string.Format(new CultureInfo("en-GB"), "{0:" + Setting.DateType + "}", item.Arrival),
                    string.Format(new CultureInfo("en-GB"), "{0:" + Setting.DateType + "}", item.Departure))+ "\r\n";
            }
            var tabString2 = "{0}\t:\t{1}\r\n";
            rowString += string.Format(tabString2, AppResources.COMMON_TotalDays,
                FormatDuration(Total.Duration) + Setting.TimeUnitType.ToString())+ "\r\n";

            rowString += string.Format(tabString2, AppResources.COMMON_TotalDistance,
                FormatNumber(Total.Distance) + DistanceMobileCore.Units.nm) + "\r\n";

            // add summary
            rowString += seperateLine + "\r\n";

            seperateLine = new string('-', 40);
            rowString += "\r\n";
            rowString += string.Format(tabString2, AppResources.REPORT_Revenue,
                FormatNumber(DataStore.Estimation.TotalRevenue) + Setting.CurrencyType.ToString()) + "\r\n";
            rowString += string.Format(tabString2, AppResources.REPORT_TotalExpense,
                FormatNumber(DataStore.Estimation.TotalExpense) + Setting.CurrencyType.ToString()) + "\r\n";
            rowString += string.Format(tabString2, AppResources.REPORT_Profit,
                FormatNumber(DataStore.Estimation.Profit) + Setting.CurrencyType.ToString()) + "\r\n";
            rowString += seperateLine + "\r\n";

            rowString += "\r\n";
            rowString += string.Format(tabString2, AppResources.REPORT_DailyRevenue,
                FormatNumber(DataStore.Estimation.DailyNetHire) + Setting.CurrencyType.ToString()) + "\r\n";
            rowString += string.Format(tabString2, AppResources.REPORT_DailyCharterBase,
                FormatNumber(DataStore.Estimation.CharterBase) + Setting.CurrencyType.ToString()) + "\r\n";

            rowString += seperateLine + "\r\n";

            rowString += "\r\n";
            rowString += string.Format(tabString2, AppResources.COMMON_TotalDays,
                FormatDuration(Total.Duration) + Setting.TimeUnitType.ToString()) + "\r\n";

            rowString += string.Format(tabString2, AppResources.REPORT_SeaDaysIncludingEca,
                FormatDuration(Total.SeaDays, (Total.EcaSeaDays)) + Setting.TimeUnitType.ToString()) + "\r\n";

            rowString += string.Format(tabString2, AppResources.REPORT_PortDaysIncludingEca,
                FormatDuration(Total.PortDays, Total.EcaPortDays) + Setting.TimeUnitType.ToString()) + "\r\n";

            rowString += string.Format(tabString2, AppResources.COMMON_Eca,
                FormatWithEca(Total.Distance, Total.Eca) + DistanceMobileCore.Units.nm) + "\r\n";

            rowString += seperateLine + "\r\n";

            rowString += "\r\n";
            rowString += string.Format(tabString2, AppResources.REPORT_OperationCost,
                FormatNumber(DataStore.Estimation.OperationExpense) + Setting.CurrencyType.ToString()) + "\r\n";
            rowString += string.Format(tabString2, AppResources.REPORT_TotalCost,
                FormatNumber(DataStore.Estimation.TotalHire) + Setting.CurrencyType.ToString()) + "\r\n";

            rowString += seperateLine + "\r\n";

            rowString += "\r\n";
            rowString += string.Format(tabString2, AppResources.REPORT_TotalBunkerCost,
                FormatNumber(DataStore.Bunker.BunkerCost) + Setting.CurrencyType.ToString()) + "\r\n";


            foreach(var type in Enum.GetValues(typeof(BunkerType)))
            {
                if(DataStore.Bunker.BunkerTypeConsumption[(BunkerType)type] > 0)
                    rowString += string.Format(tabString2, ((BunkerType)type).ToString().ToUpper() + " : ",
                        FormatNumber(DataStore.Bunker.BunkerTypeConsumption[(BunkerType)type]) + DistanceMobileCore.Units.ton) + "\r\n";
            }

            rowString += seperateLine + "\r\n";

            rowString += "\r\n";
            rowString += string.Format(tabString2, AppResources.COMMON_PortCharge,
                FormatNumber(DataStore.Estimation.PortCharge) + Setting.CurrencyType.ToString()) + "\r\n";

            rowString += string.Format(tabString2, AppResources.REPORT_OtherExpense,
                FormatNumber(DataStore.Estimation.OtherCharge) + Setting.CurrencyType.ToString()) + "\r\n";

            rowString += string.Format(tabString2, AppResources.REPORT_TotalDailyExpenseIncludingPortAndOtherCharge,
                FormatNumber(DataStore.Estimation.DailyExpense) + Setting.CurrencyType.ToString()) + "\r\n";

            rowString += seperateLine + "\r\n";

            return rowString;
        }

        #region ====== Util ==========


        string FormatNumber(decimal value, bool IsPercent = false, int decimalCount = 2)
        {
            var decimals = (decimal)Math.Pow(10, IsPercent ? (decimalCount + 2) : (decimalCount));
            return $"{string.Format(IsPercent ? ("{0:P"+decimalCount.ToString() + "}") : ("{0:N" + decimalCount.ToString() + "}"), (value * decimals) / decimals)}";
        }

        string FormatNumber(double value, bool IsPercent = false, int decimalCount = 2)
        {
            var decimals = Math.Pow(10, IsPercent ? (decimalCount + 2) : (decimalCount));
            return $"{string.Format(IsPercent ? ("{0:P" + decimalCount.ToString() + "}") : ("{0:N" + decimalCount.ToString() + "}"), (value * decimals) / decimals)}";
        }

        string FormatWithEca(double value, double? valueIncludeEca = null)
        {
            return $"{string.Format("{0:N2}",value)}{(valueIncludeEca != null? $"({string.Format("{0:N2}",valueIncludeEca)})":"")}";
        }

        string FormatDuration(double value, double? valueIncludeEca = null)
        {
            if (Setting.TimeUnitType == TimeUnitType.Hours)
            {
                value = value * 24;
                valueIncludeEca = valueIncludeEca * 24;
            }
            return FormatWithEca(value, valueIncludeEca);
        }
        #endregion
        public async Task ShowEstimationAnalyzer()
        {
            await Navigation.NavigateToAsync<EstimationAnalyzerViewModel>();
        }

        public void LoadData()
        {
            EstimationData = DataStore.Estimation;
            Total = DataStore.Total;
            Bunker = DataStore.Bunker;
            Setting = DataStore.Setting;
        }
    }
}
