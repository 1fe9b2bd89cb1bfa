using System;

namespace DistanceMobileCore.Types
{
	/// <summary>
	/// A named routing point that owns its own WayPoint copy, so editing one point never moves
	/// another that was built from the same waypoint.
	/// </summary>
	public class RoutingPoint : ICloneable
	{
        private WayPoint wayPoint;

        public WayPoint WayPoint
        {
            get => wayPoint;
            set => wayPoint = value;
        }

        private string name;

        public string Name
        {
            get => name;
            set => name = value;
        }

        private bool isChanged;

        public bool IsChanged
        {
            get => isChanged;
            set => isChanged = value;
        }

        public RoutingPoint(WayPoint wayPoint, string name, bool isChanged)
        {
            // The waypoint passed in is cloned rather than stored, so later changes to the
            // caller's waypoint do not reach this point.
            WayPoint = (WayPoint)wayPoint.Clone();
            Name = name;
            IsChanged = isChanged;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            RoutingPoint result = (RoutingPoint)MemberwiseClone();
            // MemberwiseClone copies only the reference, so the waypoint is cloned again to keep
            // copies from sharing it.
            result.WayPoint = (WayPoint)WayPoint.Clone();

            return result;
        }
    }
}
