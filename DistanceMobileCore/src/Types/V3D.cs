/*
 * Holds three double components, X, Y and Z, which can be given at construction or set one by one.
 */
namespace DistanceMobileCore.Types
{
    public class V3D
    {
        //
        // Props
        //

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// Leaves all three components at 0 until they are set.
        /// </summary>
        public V3D()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public V3D(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }
}
