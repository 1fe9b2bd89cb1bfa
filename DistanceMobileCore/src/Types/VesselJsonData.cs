/*
 * Plain data shapes that Newtonsoft.Json fills from, and writes to, a vessel record. The record
 * has a vessel name, a DWT, and two consumption blocks under the keys "full" and "eco". Each block
 * is a flat set of 22 properties: engine type plus figures for the normal and ECA main and sub
 * engines, and two Fs values. The accessors have no logic, so values pass through unchanged, and
 * nothing here checks units, ranges or consistency. The Eco class declares the same 22 keys as
 * VesselConsumption.
 */
using Newtonsoft.Json;

namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Root object of the vessel JSON. It has no constructor and no field initialisers, so Full and
    /// Eco stay null when their keys are missing and MvName stays null when "mvName" is missing.
    /// Callers must null-check before reading these.
    /// </summary>
    public class VesselJsonData
    {
        /// <summary>
        /// 선박 이름
        /// </summary>
        [JsonProperty("mvName")]
        public string MvName
        {
            get { return m_MvName; }
            set { m_MvName = value; }
        }

        /// <summary>
        /// DWT
        /// </summary>
        [JsonProperty("dwt")]
        public double Dwt
        {
            // Dwt is a non-nullable double. A missing "dwt" key leaves it at 0, and a literal JSON
            // null cannot be converted and makes Newtonsoft raise a serialization error.
            get { return m_Dwt; }
            set { m_Dwt = value; }
        }

        /// <summary>
        /// Full Speed
        /// </summary>
        [JsonProperty("full")]
        public VesselConsumption Full
        {
            // Full and Eco use the same VesselConsumption type, so both speed profiles share one
            // block layout. Only the JSON key, "full" or "eco", decides which property a block
            // fills.
            get { return m_Full; }
            set { m_Full = value; }
        }

        /// <summary>
        /// Eco Speed
        /// </summary>
        [JsonProperty("eco")]
        public VesselConsumption Eco
        {
            get { return m_Eco; }
            set { m_Eco = value; }
        }

        /// <summary>
        /// 선박 이름
        /// </summary>
        private string m_MvName;

        /// <summary>
        /// DWT
        /// </summary>
        private double m_Dwt;

        /// <summary>
        /// Full Speed
        /// </summary>
        private VesselConsumption m_Full;

        /// <summary>
        /// Eco Speed
        /// </summary>
        private VesselConsumption m_Eco;
    }

    /// <summary>
    /// One speed profile, flattened so each JSON key maps to one property named prefix plus engine
    /// plus figure. Main groups carry Sea, Ballast, Laden, Idle and Work. Sub groups carry only
    /// Sea, Idle and Work. VesselDataMainConsumption in the data model has no Sea property, so
    /// NormalMainSea and EcaMainSea have no matching field there.
    /// </summary>
    public class VesselConsumption
    {
        [JsonProperty("normalMainType")]
        public string NormalMainType
        {
            // The engine type is kept as raw text, unlike the BunkerType? enum used by
            // VesselDataMainConsumption. Nothing in this class parses or validates it, and it is
            // null when the key is absent.
            get { return m_NormalMainType; }
            set { m_NormalMainType = value; }
        }

        [JsonProperty("normalMainSea")]
        public double NormalMainSea
        {
            // Every numeric figure here is a plain double. An absent key therefore reads as 0, and
            // 0 cannot be told apart from a missing value, whereas the data model's consumption
            // classes use double? for the same figures.
            get { return m_NormalMainSea; }
            set { m_NormalMainSea = value; }
        }

        [JsonProperty("normalMainBallast")]
        public double NormalMainBallast
        {
            get { return m_NormalMainBallast; }
            set { m_NormalMainBallast = value; }
        }

        [JsonProperty("normalMainLaden")]
        public double NormalMainLaden
        {
            get { return m_NormalMainLaden; }
            set { m_NormalMainLaden = value; }
        }

        [JsonProperty("normalMainIdle")]
        public double NormalMainIdle
        {
            get { return m_NormalMainIdle; }
            set { m_NormalMainIdle = value; }
        }

        [JsonProperty("normalMainWork")]
        public double NormalMainWork
        {
            get { return m_NormalMainWork; }
            set { m_NormalMainWork = value; }
        }

        [JsonProperty("normalSubType")]
        public string NormalSubType
        {
            // The sub engine group has its own type string. The main and sub engines can therefore
            // name different fuels within the same normal or ECA group.
            get { return m_NormalSubType; }
            set { m_NormalSubType = value; }
        }

        [JsonProperty("normalSubSea")]
        public double NormalSubSea
        {
            get { return m_NormalSubSea; }
            set { m_NormalSubSea = value; }
        }

        [JsonProperty("normalSubIdle")]
        public double NormalSubIdle
        {
            get { return m_NormalSubIdle; }
            set { m_NormalSubIdle = value; }
        }

        [JsonProperty("normalSubWork")]
        public double NormalSubWork
        {
            get { return m_NormalSubWork; }
            set { m_NormalSubWork = value; }
        }

        [JsonProperty("ecaMainType")]
        public string EcaMainType
        {
            // The ECA main group repeats the normal main group's six keys with the "eca" prefix in
            // place of "normal". The two groups are filled independently, so any of them may be
            // missing from the JSON and stay at its default.
            get { return m_EcaMainType; }
            set { m_EcaMainType = value; }
        }

        [JsonProperty("ecaMainSea")]
        public double EcaMainSea
        {
            get { return m_EcaMainSea; }
            set { m_EcaMainSea = value; }
        }

        [JsonProperty("ecaMainBallast")]
        public double EcaMainBallast
        {
            get { return m_EcaMainBallast; }
            set { m_EcaMainBallast = value; }
        }

        [JsonProperty("ecaMainLaden")]
        public double EcaMainLaden
        {
            get { return m_EcaMainLaden; }
            set { m_EcaMainLaden = value; }
        }

        [JsonProperty("ecaMainIdle")]
        public double EcaMainIdle
        {
            get { return m_EcaMainIdle; }
            set { m_EcaMainIdle = value; }
        }

        [JsonProperty("ecaMainWork")]
        public double EcaMainWork
        {
            get { return m_EcaMainWork; }
            set { m_EcaMainWork = value; }
        }

        [JsonProperty("ecaSubType")]
        public string EcaSubType
        {
            // The ECA sub group mirrors the normal sub group: a type string plus Sea, Idle and
            // Work, with no Ballast or Laden.
            get { return m_EcaSubType; }
            set { m_EcaSubType = value; }
        }

        [JsonProperty("ecaSubSea")]
        public double EcaSubSea
        {
            get { return m_EcaSubSea; }
            set { m_EcaSubSea = value; }
        }

        [JsonProperty("ecaSubIdle")]
        public double EcaSubIdle
        {
            get { return m_EcaSubIdle; }
            set { m_EcaSubIdle = value; }
        }

        [JsonProperty("ecaSubWork")]
        public double EcaSubWork
        {
            get { return m_EcaSubWork; }
            set { m_EcaSubWork = value; }
        }

        [JsonProperty("fsBallast")]
        public double FsBallast
        {
            // FsBallast and FsLaden sit outside the normal and ECA groups and have no engine type
            // of their own. Only their ballast and laden values travel with each profile.
            get { return m_FsBallast; }
            set { m_FsBallast = value; }
        }

        [JsonProperty("fsLaden")]
        public double FsLaden
        {
            get { return m_FsLaden; }
            set { m_FsLaden = value; }
        }

        /// <summary>
        /// Backing fields get no initialisers, so each one keeps the CLR default (null for strings,
        /// 0 for doubles) until the serializer or a caller sets it.
        /// </summary>
        private string m_NormalMainType;

        private double m_NormalMainSea;

        private double m_NormalMainBallast;

        private double m_NormalMainLaden;

        private double m_NormalMainIdle;

        private double m_NormalMainWork;

        private string m_NormalSubType;

        private double m_NormalSubSea;

        private double m_NormalSubIdle;

        private double m_NormalSubWork;

        private string m_EcaMainType;

        private double m_EcaMainSea;

        private double m_EcaMainBallast;

        private double m_EcaMainLaden;

        private double m_EcaMainIdle;

        private double m_EcaMainWork;

        private string m_EcaSubType;

        private double m_EcaSubSea;

        private double m_EcaSubIdle;

        private double m_EcaSubWork;

        private double m_FsBallast;

        private double m_FsLaden;
    }

    /// <summary>
    /// Declares the same 22 JSON keys as VesselConsumption, with identical property names and
    /// types. Any JSON block that fills one fills the other the same way. VesselJsonData's own Eco
    /// property is typed VesselConsumption, not this class.
    /// </summary>
    public class Eco
    {
        [JsonProperty("normalMainType")]
        public string NormalMainType
        {
            // Type strings here behave as in VesselConsumption: raw text, null when the key is
            // absent.
            get { return m_NormalMainType; }
            set { m_NormalMainType = value; }
        }

        [JsonProperty("normalMainSea")]
        public double NormalMainSea
        {
            get { return m_NormalMainSea; }
            set { m_NormalMainSea = value; }
        }

        [JsonProperty("normalMainBallast")]
        public double NormalMainBallast
        {
            get { return m_NormalMainBallast; }
            set { m_NormalMainBallast = value; }
        }

        [JsonProperty("normalMainLaden")]
        public double NormalMainLaden
        {
            get { return m_NormalMainLaden; }
            set { m_NormalMainLaden = value; }
        }

        [JsonProperty("normalMainIdle")]
        public double NormalMainIdle
        {
            get { return m_NormalMainIdle; }
            set { m_NormalMainIdle = value; }
        }

        [JsonProperty("normalMainWork")]
        public double NormalMainWork
        {
            get { return m_NormalMainWork; }
            set { m_NormalMainWork = value; }
        }

        [JsonProperty("normalSubType")]
        public string NormalSubType
        {
            get { return m_NormalSubType; }
            set { m_NormalSubType = value; }
        }

        [JsonProperty("normalSubSea")]
        public double NormalSubSea
        {
            get { return m_NormalSubSea; }
            set { m_NormalSubSea = value; }
        }

        [JsonProperty("normalSubIdle")]
        public double NormalSubIdle
        {
            get { return m_NormalSubIdle; }
            set { m_NormalSubIdle = value; }
        }

        [JsonProperty("normalSubWork")]
        public double NormalSubWork
        {
            get { return m_NormalSubWork; }
            set { m_NormalSubWork = value; }
        }

        [JsonProperty("ecaMainType")]
        public string EcaMainType
        {
            get { return m_EcaMainType; }
            set { m_EcaMainType = value; }
        }

        [JsonProperty("ecaMainSea")]
        public double EcaMainSea
        {
            get { return m_EcaMainSea; }
            set { m_EcaMainSea = value; }
        }

        [JsonProperty("ecaMainBallast")]
        public double EcaMainBallast
        {
            get { return m_EcaMainBallast; }
            set { m_EcaMainBallast = value; }
        }

        [JsonProperty("ecaMainLaden")]
        public double EcaMainLaden
        {
            get { return m_EcaMainLaden; }
            set { m_EcaMainLaden = value; }
        }

        [JsonProperty("ecaMainIdle")]
        public double EcaMainIdle
        {
            get { return m_EcaMainIdle; }
            set { m_EcaMainIdle = value; }
        }

        [JsonProperty("ecaMainWork")]
        public double EcaMainWork
        {
            get { return m_EcaMainWork; }
            set { m_EcaMainWork = value; }
        }

        [JsonProperty("ecaSubType")]
        public string EcaSubType
        {
            get { return m_EcaSubType; }
            set { m_EcaSubType = value; }
        }

        [JsonProperty("ecaSubSea")]
        public double EcaSubSea
        {
            get { return m_EcaSubSea; }
            set { m_EcaSubSea = value; }
        }

        [JsonProperty("ecaSubIdle")]
        public double EcaSubIdle
        {
            get { return m_EcaSubIdle; }
            set { m_EcaSubIdle = value; }
        }

        [JsonProperty("ecaSubWork")]
        public double EcaSubWork
        {
            get { return m_EcaSubWork; }
            set { m_EcaSubWork = value; }
        }

        [JsonProperty("fsBallast")]
        public double FsBallast
        {
            get { return m_FsBallast; }
            set { m_FsBallast = value; }
        }

        [JsonProperty("fsLaden")]
        public double FsLaden
        {
            get { return m_FsLaden; }
            set { m_FsLaden = value; }
        }

        /// <summary>
        /// These are defaults-only backing fields, as in VesselConsumption. Missing numeric keys
        /// read as 0.
        /// </summary>
        private string m_NormalMainType;

        private double m_NormalMainSea;

        private double m_NormalMainBallast;

        private double m_NormalMainLaden;

        private double m_NormalMainIdle;

        private double m_NormalMainWork;

        private string m_NormalSubType;

        private double m_NormalSubSea;

        private double m_NormalSubIdle;

        private double m_NormalSubWork;

        private string m_EcaMainType;

        private double m_EcaMainSea;

        private double m_EcaMainBallast;

        private double m_EcaMainLaden;

        private double m_EcaMainIdle;

        private double m_EcaMainWork;

        private string m_EcaSubType;

        private double m_EcaSubSea;

        private double m_EcaSubIdle;

        private double m_EcaSubWork;

        private double m_FsBallast;

        private double m_FsLaden;
    }
}
