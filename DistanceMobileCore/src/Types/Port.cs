using System;
using System.Linq;

namespace DistanceMobileCore.Types
{
    /// <summary>
    /// A named port or routing point from the server lists.
    /// </summary>
    public class Port : IPort
    {
        public PortType Type { get; set; }

        public string Name { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string CountryCode { get; set; }

        public TimeSpan TimeZone { get; set; }

        /// <summary>
        /// The country from CountryManager's list; a code missing from the list gives a country
        /// named by its code.
        /// </summary>
        public Country Country =>
            CountryManager.Countries.FirstOrDefault(c => string.Equals(c.Code, CountryCode, StringComparison.OrdinalIgnoreCase))
            ?? new Country { Code = CountryCode ?? string.Empty, Name = CountryCode ?? string.Empty };

        /// <summary>
        /// True for an empty search, or when the port name contains the text or the country code
        /// equals it, ignoring case.
        /// </summary>
        public bool IsMatch(string searchString)
        {
            if (string.IsNullOrWhiteSpace(searchString))
                return true;

            var text = searchString.Trim();
            return (Name ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                || string.Equals(CountryCode, text, StringComparison.OrdinalIgnoreCase);
        }

        public string GetDisplayName() => GetDisplayName(true, false);

        public string GetDisplayName(bool withCountry, bool withTimeZone)
        {
            var name = Name ?? string.Empty;
            if (withCountry && !string.IsNullOrEmpty(CountryCode))
                name += ", " + CountryCode;
            if (withTimeZone)
                name += " " + Coordinate.FormatTimeZone(TimeZone);
            return name;
        }

        public override string ToString() => GetDisplayName();
    }
}
