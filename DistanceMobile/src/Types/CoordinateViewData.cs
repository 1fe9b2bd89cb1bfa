/*
 * Holds one coordinate entry in three forms: degree-minute-second, degree-minute and decimal,
 * along with the latitude and longitude directions and a time zone value. Every property setter
 * goes through SetField from ObservableData, so a bound view gets a change notice for each field
 * on its own. The three forms are kept in separate fields, and nothing here converts between them,
 * so any syncing between forms happens outside this class.
 */
using DistanceMobileCore.Types;

namespace DistanceMobile.Types
{
    public class CoordinateViewData : ObservableData
    {
        /// <summary>
        /// Upper bounds for entry: 90 for latitude degrees, 180 for longitude degrees and 59 for
        /// minutes and seconds. The setters accept any int, so any range check happens outside this
        /// class.
        /// </summary>
        public const int MaxLatitude = 90;
        public const int MaxLongitude = 180;
        public const int MaxMinute = 59;
        public const int MaxSecond = 59;
        /// <summary>
        /// 99 is the largest value that fits in two decimal digits.
        /// </summary>
        public const int Max2DecimalDigits = 99;
        
        /// <summary>
        /// The DMS group and the DM group are independent, so writing LatitudeDegreeDMS leaves
        /// LatitudeDegreeDM and LatitudeDecimal unchanged.
        /// </summary>
        private int _latitudeDegreeDMS;
        private int _latitudeMinuteDMS;
        private int _latitudeSecondDMS;
        private int _longitudeDegreeDMS;
        private int _longitudeMinuteDMS;
        private int _longitudeSecondDMS;
        private int _latitudeDegreeDM;
        private int _latitudeMinuteDM;
        private int _latitudeSecondDM;
        private int _longitudeDegreeDM;
        private int _longitudeMinuteDM;
        private int _longitudeSecondDM;
        /// <summary>
        /// Uses decimal rather than double, so the value keeps the exact decimal digits it was
        /// given.
        /// </summary>
        private decimal _latitudeDecimal;
        private decimal _longitudeDecimal;
        /// <summary>
        /// The hemisphere is held apart from the numeric fields.
        /// </summary>
        private LatitudeDirectionType _latitudeDirection;
        private LongitudeDirectionType _longitudeDirection;
        /// <summary>
        /// Backs TimeZoneItem; the field name and the property name differ.
        /// </summary>
        private double _timezone;

        public int LatitudeDegreeDMS
        {
            get => _latitudeDegreeDMS;
            set => SetField(ref _latitudeDegreeDMS, value);
        }

        public int LatitudeMinuteDMS
        {
            get => _latitudeMinuteDMS;
            set => SetField(ref _latitudeMinuteDMS, value);
        }

        public int LatitudeSecondDMS
        {
            get => _latitudeSecondDMS;
            set => SetField(ref _latitudeSecondDMS, value);
        }

        public int LongitudeDegreeDMS
        {
            get => _longitudeDegreeDMS;
            set => SetField(ref _longitudeDegreeDMS, value);
        }
        public int LongitudeMinuteDMS
        {
            get => _longitudeMinuteDMS;
            set => SetField(ref _longitudeMinuteDMS, value);
        }
        public int LongitudeSecondDMS
        {
            get => _longitudeSecondDMS;
            set => SetField(ref _longitudeSecondDMS, value);
        }

        public int LatitudeDegreeDM
        {
            get => _latitudeDegreeDM;
            set => SetField(ref _latitudeDegreeDM, value);
        }
        public int LatitudeMinuteDM
        {
            get => _latitudeMinuteDM;
            set => SetField(ref _latitudeMinuteDM, value);
        }
        public int LatitudeSecondDM
        {
            get => _latitudeSecondDM;
            set => SetField(ref _latitudeSecondDM, value);
        }
        public int LongitudeDegreeDM
        {
            get => _longitudeDegreeDM;
            set => SetField(ref _longitudeDegreeDM, value);
        }
        public int LongitudeMinuteDM
        {
            get => _longitudeMinuteDM;
            set => SetField(ref _longitudeMinuteDM, value);
        }
        public int LongitudeSecondDM
        {
            get => _longitudeSecondDM;
            set => SetField(ref _longitudeSecondDM, value);
        }

        public decimal LatitudeDecimal
        {
            get => _latitudeDecimal;
            set => SetField(ref _latitudeDecimal, value);
        }

        public decimal LongitudeDecimal
        {
            get => _longitudeDecimal;
            set => SetField(ref _longitudeDecimal, value);
        }

        public LatitudeDirectionType LatitudeDirection
        {
            get => _latitudeDirection;
            set => SetField(ref _latitudeDirection, value);
        }

        public LongitudeDirectionType LongitudeDirection
        {
            get => _longitudeDirection;
            set => SetField(ref _longitudeDirection, value);
        }
        /// <summary>
        /// Stored as a double, so values that are not whole numbers can be held.
        /// </summary>
        public double TimeZoneItem
        {
            get => _timezone;
            set => SetField(ref _timezone, value);
        }
    }
}
