namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Values that change through SetField come from ObservableData; any property that bypasses it
    /// is not observable.
    /// </summary>
    public class EstimationData : ObservableData
    {
        /// <summary>
        /// 航海数
        /// </summary>
        private decimal quantity;
        /// <summary>
        /// 運賃率
        /// </summary>
        private decimal freight;
        /// <summary>
        /// 収入
        /// </summary>
        private decimal revenue;
        /// <summary>
        /// 全体commission
        /// </summary>
        private decimal totalCommission;
        /// <summary>
        /// 港湾料
        /// </summary>
        private decimal portCharge;
        /// <summary>
        /// 変動費
        /// </summary>
        private decimal otherCharge;
        /// <summary>
        /// 経常経費
        /// </summary>
        private decimal dailyExpense;
        /// <summary>
        /// Basic hire
        /// </summary>
        private decimal dailyHire;
        /// <summary>
        /// Daily net hire
        /// </summary>
        private decimal dailyNetHire;
        /// <summary>
        /// address commission
        /// </summary>
        private decimal addressCommission;
        /// <summary>
        /// 利益
        /// </summary>
        private decimal profit;
        /// <summary>
        /// 固定費
        /// </summary>
        private decimal operationExpense;
        /// <summary>
        /// 用船料
        /// </summary>
        private decimal charterBase;
        /// <summary>
        /// 収入
        /// </summary>
        private decimal totalRevenue;
        /// <summary>
        /// 運航費
        /// </summary>
        private decimal totalExpense;
        /// <summary>
        /// 利益計
        /// </summary>
        private decimal totalHire;
        /// <summary>
        /// This flag is the only field that does not go through SetField.
        /// </summary>
        private bool isLumpsumRevenue;

        /// <summary>
        /// 収入を一括（Lumpsum）で扱うか
        /// </summary>
        public bool IsLumpsumRevenue
        {
            get => this.isLumpsumRevenue;
            // Assigning directly means changing this flag raises no change notification, so a
            // bound view does not refresh on its own.
            set => this.isLumpsumRevenue = value;
        }

        /// <summary>
        /// 航海数
        /// </summary>
        public decimal Quantity
        {
            get => this.quantity;
            // Each decimal property below stores its value through SetField, so a bound view is
            // notified when the value changes.
            set => this.SetField(ref quantity, value);
        }

        /// <summary>
        /// 運賃率
        /// </summary>
        public decimal Freight
        {
            get => this.freight;
            set => this.SetField(ref freight, value);
        }

        /// <summary>
        /// 収入
        /// </summary>
        public decimal Revenue
        {
            // Revenue, TotalRevenue, Profit and TotalHire are plain stored values; nothing in this
            // type recomputes them when the inputs change.
            get => this.revenue;
            set => this.SetField(ref revenue, value);
        }

        /// <summary>
        /// 全体commission
        /// </summary>
        public decimal TotalCommission
        {
            get => this.totalCommission;
            set => this.SetField(ref totalCommission, value);
        }

        /// <summary>
        /// 港湾料
        /// </summary>
        public decimal PortCharge
        {
            get => this.portCharge;
            set => this.SetField(ref portCharge, value);
        }

        /// <summary>
        /// その他航海費
        /// </summary>
        public decimal OtherCharge
        {
            get => this.otherCharge;
            set => this.SetField(ref otherCharge, value);
        }

        /// <summary>
        /// 経常経費
        /// </summary>
        public decimal DailyExpense
        {
            get => this.dailyExpense;
            set => this.SetField(ref dailyExpense, value);
        }

        /// <summary>
        /// 用船料(Basic hire)
        /// </summary>
        public decimal DailyHire
        {
            get => this.dailyHire;
            set => this.SetField(ref dailyHire, value);
        }

        /// <summary>
        /// Daily net hire
        /// </summary>
        public decimal DailyNetHire
        {
            get => this.dailyNetHire;
            set => this.SetField(ref dailyNetHire, value);
        }

        /// <summary>
        /// address commission
        /// </summary>
        public decimal AddressCommission
        {
            get => this.addressCommission;
            set => this.SetField(ref addressCommission, value);
        }

        /// <summary>
        /// 利益
        /// </summary>
        public decimal Profit
        {
            // Profit, OperationExpense, CharterBase, TotalRevenue, TotalExpense and TotalHire all
            // use block-bodied setters, but they behave the same as the one-line setters above.
            get => this.profit;
            set
            {
                this.SetField(ref profit, value);
            }
        }

        /// <summary>
        /// 固定費
        /// </summary>
        public decimal OperationExpense
        {
            get => this.operationExpense;
            set
            {
                this.SetField(ref operationExpense, value);
            }
        }

        /// <summary>
        /// 用船料
        /// </summary>
        public decimal CharterBase
        {
            get => this.charterBase;
            set
            {
                this.SetField(ref charterBase, value);
            }
        }

        /// <summary>
        /// 収入の合計
        /// </summary>
        public decimal TotalRevenue
        {
            get => this.totalRevenue;
            set
            {
                this.SetField(ref totalRevenue, value);
            }
        }

        /// <summary>
        /// 設備/運航費用
        /// </summary>
        public decimal TotalExpense
        {
            get => this.totalExpense;
            set
            {
                this.SetField(ref totalExpense, value);
            }

        }

        /// <summary>
        /// Vessel‘s hire反映後の利益
        /// </summary>
        public decimal TotalHire
        {
            get => this.totalHire;
            set
            {
                this.SetField(ref totalHire, value);
            }
        }

    }
}
