using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Bunker inputs and results of an estimation: the consumption rates per engine, the price per
    /// engine, the price and consumption per fuel grade (every BunkerType always has an entry) and
    /// the total bunker cost.
    /// </summary>
    public class BunkerData : ObservableData
    {
        private VesselJsonData vessel = new VesselJsonData();

        /// <summary>The vessel whose figures were loaded, or an empty one after a manual edit.</summary>
        public VesselJsonData Vessel
        {
            get => vessel;
            set => SetField(ref vessel, value);
        }

        private VesselDataBunkerConsumption bunkerConsumption = new VesselDataBunkerConsumption();

        public VesselDataBunkerConsumption BunkerConsumption
        {
            get => bunkerConsumption;
            set => SetField(ref bunkerConsumption, value);
        }

        private double normalMainPrice;

        public double NormalMainPrice
        {
            get => normalMainPrice;
            set => SetField(ref normalMainPrice, value);
        }

        private double ecaMainPrice;

        public double EcaMainPrice
        {
            get => ecaMainPrice;
            set => SetField(ref ecaMainPrice, value);
        }

        private double normalSubPrice;

        public double NormalSubPrice
        {
            get => normalSubPrice;
            set => SetField(ref normalSubPrice, value);
        }

        private double ecaSubPrice;

        public double EcaSubPrice
        {
            get => ecaSubPrice;
            set => SetField(ref ecaSubPrice, value);
        }

        private Dictionary<BunkerType, double> bunkerTypePrice = CreateTable();

        /// <summary>Price per ton for each fuel grade.</summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IDictionary<BunkerType, double> BunkerTypePrice => bunkerTypePrice;

        private Dictionary<BunkerType, double> bunkerTypeConsumption = CreateTable();

        /// <summary>Tons of each fuel grade burnt over the rotation.</summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IDictionary<BunkerType, double> BunkerTypeConsumption => bunkerTypeConsumption;

        private bool isLumpsum;

        /// <summary>When set, BunkerCost is an entered lump sum and is not recomputed.</summary>
        public bool IsLumpsum
        {
            get => isLumpsum;
            set => SetField(ref isLumpsum, value);
        }

        private double bunkerCost;

        public double BunkerCost
        {
            get => bunkerCost;
            set => SetField(ref bunkerCost, value);
        }

        private static Dictionary<BunkerType, double> CreateTable()
        {
            var table = new Dictionary<BunkerType, double>();
            foreach (BunkerType type in Enum.GetValues(typeof(BunkerType)))
            {
                table[type] = 0;
            }
            return table;
        }

        /// <summary>
        /// Copies the consumption figures of Vessel into BunkerConsumption. The fuel grade strings
        /// are read as BunkerType names (ignoring case); an unknown grade leaves the engine with no
        /// grade. With Keys.VesselManager_SetAsNull the rates and grades are cleared instead.
        /// The vessel's full-speed figures are used, or its eco figures when it has no full ones.
        /// </summary>
        public void ParseVesselToBunkerConsumption(string selectedType)
        {
            var consumption = new VesselDataBunkerConsumption();
            var source = Vessel?.Full ?? Vessel?.Eco;

            if (selectedType != Consts.Keys.VesselManager_SetAsNull && source != null)
            {
                consumption.NormalMain.BunkerType = ParseBunkerType(source.NormalMainType);
                consumption.NormalMain.Ballast = source.NormalMainBallast;
                consumption.NormalMain.Laden = source.NormalMainLaden;
                consumption.NormalMain.Idle = source.NormalMainIdle;
                consumption.NormalMain.Work = source.NormalMainWork;

                consumption.NormalSub.BunkerType = ParseBunkerType(source.NormalSubType);
                consumption.NormalSub.Sea = source.NormalSubSea;
                consumption.NormalSub.Idle = source.NormalSubIdle;
                consumption.NormalSub.Work = source.NormalSubWork;

                consumption.EcaMain.BunkerType = ParseBunkerType(source.EcaMainType);
                consumption.EcaMain.Ballast = source.EcaMainBallast;
                consumption.EcaMain.Laden = source.EcaMainLaden;
                consumption.EcaMain.Idle = source.EcaMainIdle;
                consumption.EcaMain.Work = source.EcaMainWork;

                consumption.EcaSub.BunkerType = ParseBunkerType(source.EcaSubType);
                consumption.EcaSub.Sea = source.EcaSubSea;
                consumption.EcaSub.Idle = source.EcaSubIdle;
                consumption.EcaSub.Work = source.EcaSubWork;
            }

            BunkerConsumption = consumption;
            // The cost is worked out from the loaded consumption again, no longer kept as a lump sum.
            IsLumpsum = false;
        }

        private static BunkerType? ParseBunkerType(string text)
        {
            if (Enum.TryParse(text?.Trim(), true, out BunkerType type) && Enum.IsDefined(typeof(BunkerType), type))
                return type;
            return null;
        }

        /// <summary>
        /// A deep copy: the consumption, both per-grade tables and the vessel are copied, so
        /// editing the copy leaves this object unchanged.
        /// </summary>
        public override object Clone()
        {
            var clone = (BunkerData)base.Clone();
            clone.bunkerConsumption = (VesselDataBunkerConsumption)bunkerConsumption.Clone();
            clone.bunkerTypePrice = new Dictionary<BunkerType, double>(bunkerTypePrice);
            clone.bunkerTypeConsumption = new Dictionary<BunkerType, double>(bunkerTypeConsumption);
            clone.vessel = vessel == null ? null : JsonLib.Deserialize<VesselJsonData>(JsonLib.Serialize(vessel, false));
            return clone;
        }
    }
}
