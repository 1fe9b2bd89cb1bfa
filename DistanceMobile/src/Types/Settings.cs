/*
 * Keeps the user's preferences as change-notifying properties. The field initializers supply the
 * starting values when an instance is created, and every setter passes through SetField from
 * ObservableData. Fields without an initializer start at their type's default value.
 */
using DistanceMobileCore;
using DistanceMobileCore.Types;

namespace DistanceMobile.Types
{
    /// <summary>
    /// User preferences with their defaults: date pattern MM/dd/yy, hours, Suez and Panama allowed,
    /// Kiel not allowed, typhoon display and auto sign-in on.
    /// </summary>
    public class Settings : ObservableData
    {
        /// <summary>
        /// A custom .NET date format pattern rather than a type name: "MM/dd/yy" gives two-digit
        /// month, day and year.
        /// </summary>
        private string dateType = "MM/dd/yy";
        private TimeUnitType _timeUnitType = TimeUnitType.Hours;
        /// <summary>
        /// There is no initializer, so this starts at the enum's default value.
        /// </summary>
        private CurrencyType _currencyType;
        private bool showTyphoon = true;
        private bool showBypassOption = true;
        private bool moveToMapAfterGetDistance = true;
        private bool isAutoSignIn = true;
        private bool isSuezAllowed = true;
        private bool _isPanamaAllowed = true;
        /// <summary>
        /// There is no initializer, so this starts false. Kiel is the only canal flag here that
        /// starts off.
        /// </summary>
        private bool _isKielAllowed;
        /// <summary>
        /// There is no initializer, so this starts at the type's default value.
        /// </summary>
        private AntiPiracy _antiPiracy;
        /// <summary>
        /// Speed defaults: ballast starts at 14 and laden at 13.
        /// </summary>
        private double _defaultBallastSpeed = 14;
        private double _defaultLadenSpeed = 13;

        /// <summary>
        /// Returns and accepts the format pattern, not a DateTime.
        /// </summary>
        public string DateType { get => dateType; set => SetField(ref dateType, value); }

        public TimeUnitType TimeUnitType { get => _timeUnitType; set => SetField(ref _timeUnitType, value); }

        public CurrencyType CurrencyType { get => _currencyType; set => SetField(ref _currencyType, value); }

        public bool IsShowTyphoon { get => showTyphoon; set => SetField(ref showTyphoon, value); }

        public bool IsShowBypassOption { get => showBypassOption; set => SetField(ref showBypassOption, value); }

        public bool IsMoveToMapAfterGetDistance { get => moveToMapAfterGetDistance; set => SetField(ref moveToMapAfterGetDistance, value); }

        public bool IsAutoSignIn { get => isAutoSignIn; set => SetField(ref isAutoSignIn, value); }

        public bool IsSuezAllowed { get => isSuezAllowed; set => SetField(ref isSuezAllowed, value); } 

        public bool IsPanamaAllowed { get => _isPanamaAllowed; set => SetField(ref _isPanamaAllowed, value); }

        public bool IsKielAllowed { get => _isKielAllowed; set => SetField(ref _isKielAllowed, value); }

        public AntiPiracy AntiPiracy { get => _antiPiracy; set => SetField(ref _antiPiracy, value); }

        public double DefaultBallastSpeed { get => _defaultBallastSpeed; set => SetField(ref _defaultBallastSpeed, value); }

        public double DefaultLadenSpeed { get => _defaultLadenSpeed; set => SetField(ref _defaultLadenSpeed, value); }
    }
}
