namespace DistanceMobileCore.Types
{
    /// <summary>
    /// 선박속도
    /// </summary>
    public class VesselDataSpeed : ObservableData
    {
        /// <summary>
        /// 속도 이름
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { SetField(ref m_Name, value, false); }
        }

        /// <summary>
        /// Ballast
        /// </summary>
        public double Ballast
        {
            get { return m_Ballast; }
            // Ballast and Laden hold the two speeds of one named speed setting, one per loading
            // condition, with 0 as the default for both.
            set { SetField(ref m_Ballast, value, false); }
        }

        /// <summary>
        /// Laden
        /// </summary>
        public double Laden
        {
            get { return m_Laden; }
            set { SetField(ref m_Laden, value, false); }
        }

        private string m_Name;
        private double m_Ballast;
        private double m_Laden;
    }

    /// <summary>
    /// 선박 연료 소모율 모델
    /// </summary>
    public class VesselDataBunkerConsumption : ObservableData
    {
        /// <summary>
        /// 일반 Sub 엔진 연료 소모량
        /// </summary>
        public VesselDataSubConsumption NormalSub
        {
            get { return m_NormalSub; }
            set { SetField(ref m_NormalSub, value, false); }
        }

        /// <summary>
        /// ECA Sub 엔진 연료 소모량
        /// </summary>
        public VesselDataSubConsumption EcaSub
        {
            get { return m_EcaSub; }
            set { SetField(ref m_EcaSub, value, false); }
        }

        /// <summary>
        /// 일반 Main 엔진 연료 소모량
        /// </summary>
        public VesselDataMainConsumption NormalMain
        {
            get { return m_NormalMain; }
            set { SetField(ref m_NormalMain, value, false); }
        }

        /// <summary>
        /// ECA Main 엔진 연료 소모량
        /// </summary>
        public VesselDataMainConsumption EcaMain
        {
            get { return m_EcaMain; }
            set { SetField(ref m_EcaMain, value, false); }
        }

        /// <summary>
        /// The base clone alone would leave the copy sharing the four consumption objects with the
        /// original, so editing the copy would change the source; each one is cloned again below.
        /// </summary>
        public override object Clone()
        {
            VesselDataBunkerConsumption clonedModel = (VesselDataBunkerConsumption)base.Clone();

            // Each nested clone calls Clone on the current field, so assigning null to any of the
            // four properties makes this method throw.
            clonedModel.NormalSub = (VesselDataSubConsumption)m_NormalSub.Clone();
            clonedModel.EcaSub = (VesselDataSubConsumption)m_EcaSub.Clone();
            clonedModel.NormalMain = (VesselDataMainConsumption)m_NormalMain.Clone();
            clonedModel.EcaMain = (VesselDataMainConsumption)m_EcaMain.Clone();

            return clonedModel;
        }

        /// <summary>
        /// 일반 Sub 엔진 연료 소모량
        /// </summary>
        private VesselDataSubConsumption m_NormalSub = new VesselDataSubConsumption();

        /// <summary>
        /// ECA Sub 엔진 연료 소모량
        /// </summary>
        private VesselDataSubConsumption m_EcaSub = new VesselDataSubConsumption();

        /// <summary>
        /// 일반 Main 엔진 연료 소모량
        /// </summary>
        private VesselDataMainConsumption m_NormalMain = new VesselDataMainConsumption();

        /// <summary>
        /// ECA Main 엔진 연료 소모량
        /// </summary>
        private VesselDataMainConsumption m_EcaMain = new VesselDataMainConsumption();
    }

    /// <summary>
    /// 선박 Main 엔진 연료 소모량
    /// </summary>
    public class VesselDataMainConsumption : ObservableData
    {
        /// <summary>
        /// Bunker 종류
        /// </summary>
        public BunkerType? BunkerType
        {
            // A null bunker type means no fuel was chosen for this engine in this area, which
            // stays apart from any real enum value.
            get { return m_BunkerType; }
            set { SetField(ref m_BunkerType, value, false); }
        }

        /// <summary>
        /// Idle
        /// </summary>
        public double? Idle
        {
            // The rates are nullable so that a value never entered stays null and is not the same
            // as an entered 0.
            get { return m_Idle; }
            set { SetField(ref m_Idle, value, false); }
        }

        /// <summary>
        /// Work
        /// </summary>
        public double? Work
        {
            get { return m_Work; }
            set { SetField(ref m_Work, value, false); }
        }

        /// <summary>
        /// Ballast
        /// </summary>
        public double? Ballast
        {
            // The main engine keeps separate Ballast and Laden sea rates, where the sub engine has
            // a single Sea rate below.
            get { return m_Ballast; }
            set { SetField(ref m_Ballast, value, false); }
        }

        /// <summary>
        /// Laden
        /// </summary>
        public double? Laden
        {
            get { return m_Laden; }
            set { SetField(ref m_Laden, value, false); }
        }

        /// <summary>
        /// Bunker 종류
        /// </summary>
        private BunkerType? m_BunkerType;

        /// <summary>
        /// Idle
        /// </summary>
        private double? m_Idle;

        /// <summary>
        /// Work
        /// </summary>
        private double? m_Work;

        /// <summary>
        /// Ballast
        /// </summary>
        private double? m_Ballast;

        /// <summary>
        /// Laden
        /// </summary>
        private double? m_Laden;
    }

    /// <summary>
    /// 선박 Sub 엔진 연료 소모량
    /// </summary>
    public class VesselDataSubConsumption : ObservableData
    {
        /// <summary>
        /// Bunker 종류
        /// </summary>
        public BunkerType? BunkerType
        {
            get { return m_BunkerType; }
            set { SetField(ref m_BunkerType, value, false); }
        }

        /// <summary>
        /// Idle
        /// </summary>
        public double? Idle
        {
            get { return m_Idle; }
            set { SetField(ref m_Idle, value, false); }
        }

        /// <summary>
        /// Work
        /// </summary>
        public double? Work
        {
            get { return m_Work; }
            set { SetField(ref m_Work, value, false); }
        }

        /// <summary>
        /// Sea
        /// </summary>
        public double? Sea
        {
            // One Sea rate serves both loading conditions for the sub engine.
            get { return m_Sea; }
            set { SetField(ref m_Sea, value, false); }
        }

        /// <summary>
        /// Bunker 종류
        /// </summary>
        private BunkerType? m_BunkerType;

        /// <summary>
        /// Idle
        /// </summary>
        private double? m_Idle;

        /// <summary>
        /// Work
        /// </summary>
        private double? m_Work;

        /// <summary>
        /// Sea
        /// </summary>
        private double? m_Sea;
    }
}
