/*
 * A named route waypoint with an integer id, latitude, longitude and a SECA flag. It converts to
 * and from GeoPoint and copies itself shallowly. Equality by id and coordinates lives in its own
 * Equals overload.
 */
using System;

namespace DistanceMobileCore.Types
{

    /// <summary>
    /// 경유점
    /// </summary>
    public class WayPoint : ICloneable
    {

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get { return m_Name; } set { m_Name = value; } }

        /// <summary>
        /// SECA 해상구역안에 있는지 여부
        /// </summary>
        public bool IsInSeca { get { return m_IsInSeca; } set { m_IsInSeca = value; } }

        /// <summary>
        /// ID
        /// </summary>
        public int Wpid { get { return m_Wpid; } set { m_Wpid = value; } }

        /// <summary>
        /// 위도
        /// </summary>
        public double Latitude { get { return m_Latitude; } set { m_Latitude = value; } }

        /// <summary>
        /// 경도
        /// </summary>
        public double Longitude { get { return m_Longitude; } set { m_Longitude = value; } }

        public WayPoint() { }

        public WayPoint(int wpid, string name, double latitude, double longitude)
        {
            Wpid = wpid;
            Name = name;
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Only the latitude and longitude are taken from the GeoPoint, and IsInSeca keeps its
        /// default of false.
        /// </summary>
        public WayPoint(int wpid, string name, GeoPoint point)
            : this(wpid, name, point.Latitude, point.Longitude) { }

        /// <summary>
        /// 복제
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // This is a member-wise copy. Every field is a value type or a string, so the copy can
            // be changed without affecting the original.
            return this.MemberwiseClone();
        }

        public bool Equals(WayPoint wayPoint)
        {
            // Coordinates are compared through CompareWithEpsilon with a tolerance of 1e-8 instead
            // of exact double equality. Name and IsInSeca play no part in the result.
            double epsilon = 0.00000001;

            // wayPoint is dereferenced directly, so it must not be null. This overload does not
            // override object.Equals, so collections using default equality ignore it.
            if (wayPoint.Wpid == this.Wpid && wayPoint.Latitude.CompareWithEpsilon(this.Latitude, epsilon) &&
                wayPoint.Longitude.CompareWithEpsilon(this.Longitude, epsilon))
            {
                return true;
            }

            return false;
        }

        public GeoPoint ToGeoPoint()
        {
            return new GeoPoint(Latitude, Longitude);
        }

        /// <summary>
        /// The name starts as an empty string, so Name is non-null unless a caller sets null.
        /// </summary>
        private string m_Name = string.Empty;
        private bool m_IsInSeca = false;
        private int m_Wpid;
        private double m_Latitude;
        private double m_Longitude;
    }
}
