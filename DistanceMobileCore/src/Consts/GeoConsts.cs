namespace DistanceMobileCore.Consts
{
    public static class GeoConsts
    {
        /// <summary>
        /// WGS84 semi-major axis (6,378,137 m) in globe units, 90,000 to the nautical mile of
        /// 1,852 m.
        /// </summary>
        public const double Wgs84A = 6378137.0 / 1852.0 * 90000.0;
    }
}
