namespace DistanceMobileCore.Types
{
    /// <summary>
    /// 4元数
    /// </summary>
    public class Quaternion
    {
        //
        // Props
        //

        /// <summary>
        /// X
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Z
        /// </summary>
        public double Z { get; set; }

        /// <summary>
        /// W
        /// </summary>
        public double W { get; set; }
    }
}
