/*
 * Holds three integer values, IWorldX, IWorldY and IWorldZ, which the constructor sets together.
 * Every setter stays public, so each value can later be changed on its own.
 */
namespace DistanceMobileCore.Types
{
    public class Point3D
    {
        //
        // Props
        //

        public int IWorldX { get; set; }

        public int IWorldY { get; set; }

        public int IWorldZ { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="iWorldX"></param>
        /// <param name="iWorldY"></param>
        /// <param name="iWorldZ"></param>
        public Point3D(int iWorldX, int iWorldY, int iWorldZ)
        {
            this.IWorldX = iWorldX;
            this.IWorldY = iWorldY;
            this.IWorldZ = iWorldZ;
        }
    }
}
