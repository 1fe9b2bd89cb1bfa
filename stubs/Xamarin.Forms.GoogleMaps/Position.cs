// Stand-in for Xamarin.Forms.GoogleMaps Position: a latitude/longitude pair in degrees.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public readonly struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            // Latitude is clamped to the poles and longitude wrapped into -180..180, as a map
            // shows them.
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.IEEERemainder(longitude, 360.0);
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public bool Equals(Position other) => Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);

        public override bool Equals(object obj) => obj is Position other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);

        public static bool operator ==(Position left, Position right) => left.Equals(right);

        public static bool operator !=(Position left, Position right) => !left.Equals(right);

        public override string ToString() => FormattableString.Invariant($"{Latitude}, {Longitude}");
    }
}
