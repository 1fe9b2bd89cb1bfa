namespace DistanceMobileCore.Types
{
    /// <summary>
    /// 始点と終点からなる線分。
    /// </summary>
    public class GeoLine
    {
        /// <summary>
        /// 始点
        /// </summary>
        public GeoPoint FromPoint { get; set; }

        /// <summary>
        /// 終点
        /// </summary>
        public GeoPoint ToPoint { get; set; }

        /// <summary>
        /// The given points are stored by reference, so later changes to them show through this
        /// line.
        /// </summary>
        public GeoLine(GeoPoint fromPoint, GeoPoint toPoint)
        {
            this.FromPoint = fromPoint;
            this.ToPoint = toPoint;
        }

        /// <summary>
        /// Provides deep copy.
        /// </summary>
        public GeoLine Clone()
        {
            // Both end points are cloned, so the copy shares no points with this line; a null end
            // point throws here.
            return new GeoLine(this.FromPoint.Clone(), this.ToPoint.Clone());
        }
    }
}
