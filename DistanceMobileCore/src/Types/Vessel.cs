/*
 * Holds a vessel record: account and sharing details, identity, dimensions with separate unit
 * labels, capacities, and five named speed profiles, each paired with a bunker consumption object.
 * Every setter goes through SetField inherited from ObservableData, and every string field starts
 * non-null, most of them empty and the unit labels with fixed defaults. Copies come from two
 * routes: the copy constructor, which moves values across by reflection, and Clone, which starts
 * from base.Clone. Both finish in PropNetCopy, so the ten speed and consumption objects are cloned
 * rather than shared. DirName keeps its text Base64-encoded in TreeListName.
 */
using System;
using System.Text;

namespace DistanceMobileCore.Types
{
	public class Vessel : ObservableData
	{
        /// <summary>
        /// VesselVersion is a class-wide constant that this class never reads; the per-instance
        /// Version property below is a separate value that starts at zero.
        /// </summary>
        public const int VesselVersion = 4;

        private string email = string.Empty;

        public string Email
        {
            get => email;
            set => SetField(ref email, value);
        }

        private string grant = string.Empty;

        public string Grant
        {
            get => grant;
            set => SetField(ref grant, value);
        }

        private string phone = string.Empty;

        public string Phone
        {
            get => phone;
            set => SetField(ref phone, value);
        }

        private string userID = string.Empty;

        public string UserID
        {
            get => userID;
            set => SetField(ref userID, value);
        }

        private string userName = string.Empty;

        public string UserName
        {
            get => userName;
            set => SetField(ref userName, value);
        }

        private bool isDeleted;

        public bool IsDeleted
        {
            get => isDeleted;
            set => SetField(ref isDeleted, value);
        }

        /// <summary>
        /// Linked is derived, not stored: a Grant that is null, empty or only whitespace gives
        /// false, so a Grant of two spaces reads as unlinked. It has no setter, so the copy
        /// constructor's reflection loop skips it.
        /// </summary>
        public bool Linked => !string.IsNullOrWhiteSpace(Grant);

        private int version;

        public int Version
        {
            get => version;
            set => SetField(ref version, value);
        }

        private int id;

        public int Id
        {
            get => id;
            set => SetField(ref id, value);
        }

        private string vesselName = string.Empty;

        public string VesselName
        {
            get => vesselName;
            set => SetField(ref vesselName, value);
        }

        private bool shared;

        public bool Shared
        {
            get => shared;
            set => SetField(ref shared, value);
        }

        /// <summary>
        /// Created and Modified start at default(DateTime), which is DateTime.MinValue, not the
        /// current time, and nothing here updates Modified when other properties change.
        /// </summary>
        private DateTime created;

        public DateTime Created
        {
            get => created;
            set => SetField(ref created, value);
        }

        private DateTime modified;

        public DateTime Modified
        {
            get => modified;
            set => SetField(ref modified, value);
        }

        private string callSign = string.Empty;

        public string CallSign
        {
            get => callSign;
            set => SetField(ref callSign, value);
        }

        private string imo = string.Empty;

        public string Imo
        {
            get => imo;
            set => SetField(ref imo, value);
        }

        private string vesselKind = string.Empty;

        public string VesselKind
        {
            get => vesselKind;
            set => SetField(ref vesselKind, value);
        }

        private string vesselCode = string.Empty;

        public string VesselCode
        {
            get => vesselCode;
            set => SetField(ref vesselCode, value);
        }

        /// <summary>
        /// A new vessel's VesselType starts as DRY BULK CARRIER rather than empty, and the copy
        /// constructor sets the same default before copying.
        /// </summary>
        private string vesselType = "DRY BULK CARRIER";

        public string VesselType
        {
            get => vesselType;
            set => SetField(ref vesselType, value);
        }

        private string hullNo = string.Empty;

        public string HullNo
        {
            get => hullNo;
            set => SetField(ref hullNo, value);
        }

        private double dwt;

        public double Dwt
        {
            get => dwt;
            set => SetField(ref dwt, value);
        }

        private double grain;

        public double Grain
        {
            get => grain;
            set => SetField(ref grain, value);
        }

        private string grainType = "m³";

        public string GrainType
        {
            get => grainType;
            set => SetField(ref grainType, value);
        }

        private double bale;

        public double Bale
        {
            get => bale;
            set => SetField(ref bale, value);
        }

        private string tpcTpiType = "tons";

        public string TpcTpiType
        {
            get => tpcTpiType;
            set => SetField(ref tpcTpiType, value);
        }

        private double tpcTpi;

        public double TpcTpi
        {
            get => tpcTpi;
            set => SetField(ref tpcTpi, value);
        }

        /// <summary>
        /// Each speed profile's Name comes from a Properties.Resources string, so the label follows
        /// the resources in use when the vessel is created.
        /// </summary>
        private VesselDataSpeed fullSpeed = new VesselDataSpeed() 
        {
            Name = Properties.Resources.FullKey 
        };

        public VesselDataSpeed FullSpeed
        {
            get => fullSpeed;
            set => SetField(ref fullSpeed, value);
        }

        private VesselDataSpeed ecoSpeed = new VesselDataSpeed()
        {
            Name = Properties.Resources.EconomicKey
        };

        public VesselDataSpeed EcoSpeed
        {
            get => ecoSpeed;
            set => SetField(ref ecoSpeed, value);
        }

        private VesselDataSpeed custom1Speed = new VesselDataSpeed()
        {
            Name = Properties.Resources.Custom1Key
        };

        public VesselDataSpeed Custom1Speed
        {
            get => custom1Speed;
            set => SetField(ref custom1Speed, value);
        }

        private VesselDataSpeed custom2Speed = new VesselDataSpeed()
        {
            Name = Properties.Resources.Custom2Key
        };

        public VesselDataSpeed Custom2Speed
        {
            get => custom2Speed;
            set => SetField(ref custom2Speed, value);
        }

        private VesselDataSpeed custom3Speed = new VesselDataSpeed()
        {
            Name = Properties.Resources.Custom3Key
        };

        public VesselDataSpeed Custom3Speed
        {
            get => custom3Speed;
            set => SetField(ref custom3Speed, value);
        }

        /// <summary>
        /// The five consumption objects start as fresh instances, one for each speed profile; they
        /// are paired with the profiles only by property name, and no reference links them.
        /// </summary>
        private VesselDataBunkerConsumption fullBunkerConsumption
            = new VesselDataBunkerConsumption();

        public VesselDataBunkerConsumption FullBunkerConsumption
        {
            get => fullBunkerConsumption;
            set => SetField(ref fullBunkerConsumption, value);
        }

        private VesselDataBunkerConsumption ecoBunkerConsumption =
            new VesselDataBunkerConsumption();

        public VesselDataBunkerConsumption EcoBunkerConsumption
        {
            get => ecoBunkerConsumption;
            set => SetField(ref ecoBunkerConsumption, value);
        }

        private VesselDataBunkerConsumption custom1BunkerConsumption =
            new VesselDataBunkerConsumption();

        public VesselDataBunkerConsumption Custom1BunkerConsumption
        {
            get => custom1BunkerConsumption;
            set => SetField(ref custom1BunkerConsumption, value);
        }

        private VesselDataBunkerConsumption custom2BunkerConsumption =
            new VesselDataBunkerConsumption();

        public VesselDataBunkerConsumption Custom2BunkerConsumption
        {
            get => custom2BunkerConsumption;
            set => SetField(ref custom2BunkerConsumption, value);
        }

        private VesselDataBunkerConsumption custom3BunkerConsumption =
            new VesselDataBunkerConsumption();

        public VesselDataBunkerConsumption Custom3BunkerConsumption
        {
            get => custom3BunkerConsumption;
            set => SetField(ref custom3BunkerConsumption, value);
        }

        private double dailyHire;

        public double DailyHire
        {
            get => dailyHire;
            set => SetField(ref dailyHire, value);
        }

        private bool dailyHireCheck;

        public bool DailyHireCheck
        {
            get => dailyHireCheck;
            set => SetField(ref dailyHireCheck, value);
        }

        private double ilohc;

        public double Ilohc
        {
            get => ilohc;
            set => SetField(ref ilohc, value);
        }

        private double cev;

        public double Cev
        {
            get => cev;
            set => SetField(ref cev, value);
        }

        private string ownerName = string.Empty;

        public string OwnerName
        {
            get => ownerName;
            set => SetField(ref ownerName, value);
        }

        private int built;

        public int Built
        {
            get => built;
            set => SetField(ref built, value);
        }

        private double draft;

        public double Draft
        {
            get => draft;
            set => SetField(ref draft, value);
        }

        /// <summary>
        /// Each measurement and its unit label are separate fields, as with Draft and DraftType
        /// here. Setting a unit string does not convert the number, and every length-style label
        /// defaults to "m".
        /// </summary>
        private string draftType = "m";

        public string DraftType
        {
            get => draftType;
            set => SetField(ref draftType, value);
        }

        private double dwcc;

        public double Dwcc
        {
            get => dwcc;
            set => SetField(ref dwcc, value);
        }

        private string flag = string.Empty;

        public string Flag
        {
            get => flag;
            set => SetField(ref flag, value);
        }

        private double loa;

        public double Loa
        {
            get => loa;
            set => SetField(ref loa, value);
        }

        private string loaType = "m";

        public string LoaType
        {
            get => loaType;
            set => SetField(ref loaType, value);
        }

        private double constant;

        public double Constant
        {
            get => constant;
            set => SetField(ref constant, value);
        }

        private string vesselClass = string.Empty;

        public string VesselClass
        {
            get => vesselClass;
            set => SetField(ref vesselClass, value);
        }

        private double beam;

        public double Beam
        {
            get => beam;
            set => SetField(ref beam, value);
        }

        private string beamType = "m";

        public string BeamType
        {
            get => beamType;
            set => SetField(ref beamType, value);
        }

        private double grt;

        public double Grt
        {
            get => grt;
            set => SetField(ref grt, value);
        }

        private string pni = string.Empty;

        public string Pni
        {
            get => pni;
            set => SetField(ref pni, value);
        }

        private double depth;

        public double Depth
        {
            get => depth;
            set => SetField(ref depth, value);
        }

        private string depthType = "m";

        public string DepthType
        {
            get => depthType;
            set => SetField(ref depthType, value);
        }

        private double nrt;

        public double Nrt
        {
            get => nrt;
            set => SetField(ref nrt, value);
        }

        private double scnt;

        public double Scnt
        {
            get => scnt;
            set => SetField(ref scnt, value);
        }

        private double pcUmsNt;

        public double PcUmsNt
        {
            get => pcUmsNt;
            set => SetField(ref pcUmsNt, value);
        }

        private string gearDesc = string.Empty;

        public string GearDesc
        {
            get => gearDesc;
            set => SetField(ref gearDesc, value);
        }

        private double ho = 60;

        public double Ho
        {
            get => ho;
            set => SetField(ref ho, value);
        }

        private double ha = 50;

        public double Ha
        {
            get => ha;
            set => SetField(ref ha, value);
        }

        private string hoType = "m³/min";

        public string HoType
        {
            get => hoType;
            set => SetField(ref hoType, value);
        }

        private string haType = "tons/hr";

        public string HaType
        {
            get => haType;
            set => SetField(ref haType, value);
        }

        private double tankTopStrengthUpper;

        public double TankTopStrengthUpper
        {
            get => tankTopStrengthUpper;
            set => SetField(ref tankTopStrengthUpper, value);
        }

        private double tankTopStrengthTween;

        public double TankTopStrengthTween
        {
            get => tankTopStrengthTween;
            set => SetField(ref tankTopStrengthTween, value);
        }

        private double hatchCoverStrength;

        public double HatchCoverStrength
        {
            get => hatchCoverStrength;
            set => SetField(ref hatchCoverStrength, value);
        }

        private string remark = string.Empty;

        public string Remark
        {
            get => remark;
            set => SetField(ref remark, value);
        }

        private string linkedUserId = string.Empty;

        public string LinkedUserId
        {
            get => linkedUserId;
            set => SetField(ref linkedUserId, value);
        }

        /// <summary>
        /// TreeListName holds Base64 text that DirName encodes and decodes. Anything written here
        /// directly must be valid Base64, or reading DirName throws FormatException.
        /// </summary>
        private string treeListName = string.Empty;

        public string TreeListName
        {
            get => treeListName;
            set => SetField(ref treeListName, value);
        }

        /// <summary>
        /// The parameterless constructor relies entirely on the field initializers above for its
        /// defaults.
        /// </summary>
        public Vessel() { }

        /// <summary>
        /// Builds a copy of vessel in three steps: defaults first, then every property with a set
        /// accessor copied from vessel by reflection, then PropNetCopy to replace the copied speed
        /// and consumption references with clones. A null vessel makes the first GetValue call
        /// throw TargetException.
        /// </summary>
        public Vessel(Vessel vessel)
        {
            // These assignments repeat the field initializers, which have already run before this
            // body. They write the fields directly, so SetField does not run for them, and the
            // speed and consumption objects made here are overwritten by the reflection loop.
            email = string.Empty;
            grant = string.Empty;
            phone = string.Empty;
            userID = string.Empty;
            userName = string.Empty;
            vesselName = string.Empty;
            callSign = string.Empty;
            imo = string.Empty;
            vesselKind = string.Empty;
            vesselCode = string.Empty;
            vesselType = "DRY BULK CARRIER";
            hullNo = string.Empty;
            grainType = "m³";
            tpcTpiType = "tons";
            fullSpeed = new VesselDataSpeed()
            {
                Name = Properties.Resources.FullKey
            };
            ecoSpeed = new VesselDataSpeed()
            {
                Name = Properties.Resources.EconomicKey
            };
            custom1Speed = new VesselDataSpeed()
            {
                Name = Properties.Resources.Custom1Key
            };
            custom2Speed = new VesselDataSpeed()
            {
                Name = Properties.Resources.Custom2Key
            };
            custom3Speed = new VesselDataSpeed()
            {
                Name = Properties.Resources.Custom3Key
            };
            fullBunkerConsumption = new VesselDataBunkerConsumption();
            ecoBunkerConsumption = new VesselDataBunkerConsumption();
            custom1BunkerConsumption = new VesselDataBunkerConsumption();
            custom2BunkerConsumption = new VesselDataBunkerConsumption();
            custom3BunkerConsumption = new VesselDataBunkerConsumption();
            draftType = "m";
            flag = string.Empty;
            loaType = "m";
            vesselClass = string.Empty;
            beamType = "m";
            pni = string.Empty;
            depthType = "m";
            gearDesc = string.Empty;
            hoType = "m³/min";
            haType = "tons/hr";
            remark = string.Empty;

            // GetProperties gives no guaranteed order, and both DirName and TreeListName get
            // copied. DirName's getter decodes the source's TreeListName and its setter encodes it
            // again, so valid Base64 of UTF-8 text ends up the same either way. Otherwise the one
            // written last decides, and an invalid TreeListName makes the getter throw, which
            // surfaces as TargetInvocationException.
            var proList = typeof(Vessel).GetProperties();

            for (var i = 0;i < proList.Length;i++)
            {
                var pro = proList[i];

                // Properties with no set accessor at all, such as Linked, are skipped, since
                // SetMethod is null for them.
                if (pro.SetMethod == null)
                    continue;

                // SetValue calls the property setter, so each value passes through SetField.
                // Reference values such as the speed objects are copied as references at this
                // point.
                pro.SetValue(this, pro.GetValue(vessel, null));
            }

            // Without this call the new vessel would hold the very same ten speed and consumption
            // instances as the source.
            PropNetCopy();
        }

        /// <summary>
        /// Starts from base.Clone, then swaps the ten speed and consumption objects for the results
        /// of their own Clone methods, so the copy does not keep whatever references base.Clone
        /// carried over.
        /// </summary>
        public override object Clone()
        {
            var result = (Vessel)base.Clone();
            result.PropNetCopy();

            return result;
        }

        /// <summary>
        /// Reads each private field and writes its clone back through the property, so the swap
        /// passes through SetField. A null speed or consumption object, such as one copied from a
        /// source that had it set to null, throws NullReferenceException here.
        /// </summary>
        private void PropNetCopy()
        {
            FullSpeed = (VesselDataSpeed)fullSpeed.Clone();
            EcoSpeed = (VesselDataSpeed)ecoSpeed.Clone();
            Custom1Speed = (VesselDataSpeed)custom1Speed.Clone();
            Custom2Speed = (VesselDataSpeed)custom2Speed.Clone();
            Custom3Speed = (VesselDataSpeed)custom3Speed.Clone();
            FullBunkerConsumption = (VesselDataBunkerConsumption)fullBunkerConsumption.Clone();
            EcoBunkerConsumption = (VesselDataBunkerConsumption)ecoBunkerConsumption.Clone();
            Custom1BunkerConsumption = (VesselDataBunkerConsumption)custom1BunkerConsumption.Clone();
            Custom2BunkerConsumption = (VesselDataBunkerConsumption)custom2BunkerConsumption.Clone();
            Custom3BunkerConsumption = (VesselDataBunkerConsumption)custom3BunkerConsumption.Clone();
        }

        /// <summary>
        /// DirName shows TreeListName as plain text: the setter stores the value's UTF-8 bytes as
        /// Base64 and the getter reverses that. For example, "Fleet" is stored as "RmxlZXQ=" and
        /// reads back as "Fleet".
        /// </summary>
        public string DirName
        {
            get
            {
                // A null or empty TreeListName reads as an empty name, and no decoding is
                // attempted.
                if (string.IsNullOrEmpty(TreeListName))
                {
                    return string.Empty;
                }

                // Text that is not valid Base64 throws FormatException here, while bytes that are
                // not valid UTF-8 decode to replacement characters instead of failing.
                byte[] data = Convert.FromBase64String(TreeListName);
                return Encoding.UTF8.GetString(data);
            }

            set
            {
                // Null and empty both clear TreeListName to empty, so the getter then returns
                // empty rather than null. Whitespace does not count as empty and is encoded, so a
                // single space is stored as "IA==".
                if (string.IsNullOrEmpty(value))
                {
                    TreeListName = string.Empty;
                    return;
                }

                byte[] data = Encoding.UTF8.GetBytes(value);
                TreeListName = Convert.ToBase64String(data);
            }
        }
    }
}
