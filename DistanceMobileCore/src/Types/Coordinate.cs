using System;
using System.Globalization;

namespace DistanceMobileCore.Types
{
    /// <summary>
    /// A position entered by the user instead of a named port. Its Name is the position in
    /// decimal degrees, "lat,lon" (invariant culture), which is what a distance request sends.
    /// </summary>
    public class Coordinate : IPort
    {
        public Coordinate(double latitude, double longitude, TimeSpan timeZone)
        {
            Latitude = latitude;
            Longitude = longitude;
            TimeZone = timeZone;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public TimeSpan TimeZone { get; }

        public string Name =>
            Latitude.ToString("0.######", CultureInfo.InvariantCulture) + "," + Longitude.ToString("0.######", CultureInfo.InvariantCulture);

        public string GetDisplayName() => GetDisplayName(false, false);

        /// <summary>For example "35.1000N 129.0400E", then " UTC+09:00" with the time zone.</summary>
        public string GetDisplayName(bool withCountry, bool withTimeZone)
        {
            var name = string.Format(CultureInfo.InvariantCulture, "{0:0.0000}{1} {2:0.0000}{3}",
                Math.Abs(Latitude), Latitude < 0 ? "S" : "N",
                Math.Abs(Longitude), Longitude < 0 ? "W" : "E");
            if (withTimeZone)
                name += " " + FormatTimeZone(TimeZone);
            return name;
        }

        /// <summary>"UTC+09:00", "UTC-03:30".</summary>
        internal static string FormatTimeZone(TimeSpan timeZone) =>
            "UTC" + (timeZone < TimeSpan.Zero ? "-" : "+") + timeZone.ToString(@"hh\:mm", CultureInfo.InvariantCulture);

        public override string ToString() => GetDisplayName();
    }
}
