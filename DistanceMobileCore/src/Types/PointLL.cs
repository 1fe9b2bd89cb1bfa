/*
 * Holds three integer values, ILongX, ILatY and IHeightZ. The only constructor requires all three,
 * and each can still be set on its own later.
 */
namespace DistanceMobileCore.Types
{
    public class PointLL
    {
        //
        // Props
        //

        public int ILongX { get; set; }

        public int ILatY { get; set; }

        public int IHeightZ { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="iLongX"></param>
        /// <param name="iLatY"></param>
        /// <param name="iHeightZ"></param>
        public PointLL(int iLongX, int iLatY, int iHeightZ)
        {
            this.ILongX = iLongX;
            this.ILatY = iLatY;
            this.IHeightZ = iHeightZ;
        }
    }
}
