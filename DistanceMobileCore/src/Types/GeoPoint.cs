/*
 * A latitude and longitude pair. Its Equals treats two points as equal when both coordinates match
 * within a small epsilon, and its Clone returns a new point with the same coordinates.
 */
using Xamarin.Forms.GoogleMaps;

namespace DistanceMobileCore.Types
{
    /// <summary>
    /// 重複計算回避用。
    /// </summary>
    public class GeoPoint
    {
        /// <summary>
        /// 緯度
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// 経度
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// EqualsをオーバーライドするならGetHashCode()も。
        /// See: https://docs.microsoft.com/en-us/dotnet/api/system.object.gethashcode?view=netframework-4.7.2#remarks
        /// </summary>
        public override bool Equals(object obj)
        {
            // Tolerance passed to CompareWithEpsilon for each coordinate separately.
            double epsilon = 0.00000001D;
            if (obj is GeoPoint geoPoint)
            {
                return
                    this.Latitude.CompareWithEpsilon(geoPoint.Latitude, epsilon) &&
                    this.Longitude.CompareWithEpsilon(geoPoint.Longitude, epsilon);
            }

            // For anything that is not a GeoPoint, including null, object's default equality is
            // used; it compares references, so it returns false here.
            return base.Equals(obj);
        }

        /// <summary>
        /// EqualsをオーバーライドするならGetHashCode()も。
        /// See: https://docs.microsoft.com/en-us/dotnet/api/system.object.gethashcode?view=netframework-4.7.2#remarks
        /// </summary>
        public override int GetHashCode() => base.GetHashCode();

        public GeoPoint(double latitude, double longitude)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
        }

        /// <summary>
        /// Provides deep copy.
        /// </summary>
        public GeoPoint Clone()
        {
            // Copying the two doubles gives a full copy, since the point holds nothing else.
            return new GeoPoint(this.Latitude, this.Longitude);
        }
    }
}
