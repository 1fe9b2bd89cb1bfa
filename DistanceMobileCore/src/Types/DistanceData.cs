/*
 * Holds one leg of a service route: port codes, the leg's distance and SECA distance, and its
 * waypoint and routing point lists. Clone gives a copy with new lists of cloned elements, Equals
 * compares only ports and distances, and Merge extends this leg in place with the next leg's end
 * port and waypoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Srv/GetDistanceからの応答で出力される距離データ。
    /// </summary>
    public class DistanceData : ICloneable
    {
        /// <summary>
        /// Backing fields for Distance and SecaDistance; MemberwiseClone in Clone copies both along
        /// with the ports.
        /// </summary>
        private double distance;
        private double secaDistance;

        //
        // Props
        //

        /// <summary>
        /// 区間開始点ポートコード
        /// </summary>
        public string FromPort { get; set; } = string.Empty;

        /// <summary>
        /// 区間終了点ポートコード
        /// </summary>
        public string ToPort { get; set; } = string.Empty;

        /// <summary>
        /// 区間距離（単位：ナウティカルマイル = NM）
        /// </summary>
        public double Distance
        {
            get => this.distance;
            set => this.distance = value;
        }

        /// <summary>
        /// 区間内のSECA距離（単位：ナウティカルマイル = NM）
        /// </summary>
        public double SecaDistance
        {
            get => this.secaDistance;
            set => this.secaDistance = value;
        }

        /// <summary>
        /// ウェイポイント（経由点。始点 から 終点 までに通る地理的な座標（緯度・経度））
        /// </summary>
        public List<WayPoint> WayPointList { get; private set; } = new List<WayPoint>();

        /// <summary>
        /// ルーティングポイント（港 まで到達するまでに適宜通りすぎる地理的な座標（緯度・経度））
        /// </summary>
        public List<RoutingPoint> RoutingPointList { get; private set; } = new List<RoutingPoint>();

        /// <summary>
        /// 複製を生成。
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies the ports and distances but would leave both copies sharing
            // the same list instances, so both lists are replaced below.
            var distData = (DistanceData)this.MemberwiseClone();
            distData.WayPointList = new List<WayPoint>();
            foreach (var wayPoint in this.WayPointList)
            {
                distData.WayPointList.Add((WayPoint)wayPoint.Clone());
            }
            distData.RoutingPointList = new List<RoutingPoint>();
            foreach (var routingPoint in this.RoutingPointList)
            {
                distData.RoutingPointList.Add((RoutingPoint)routingPoint.Clone());
            }
            return distData;
        }

        /// <summary>
        /// 業務ロジック用の比較演算。
        /// </summary>
        public bool Equals(DistanceData distData)
        {
            // A null argument compares as unequal rather than throwing.
            if (distData is null)
            {
                return false;
            }

            // Waypoints and routing points are ignored, and the distances must match exactly. This
            // is an overload, not an override of object.Equals, so List lookups and hashing still
            // compare references.
            return
                distData.FromPort.Equals(this.FromPort) &&
                distData.ToPort.Equals(this.ToPort) &&
                distData.Distance == this.Distance &&
                distData.SecaDistance == this.SecaDistance;
        }

        /// <summary>
        /// ルートマージ
        /// </summary>
        public void Merge(DistanceData additionalDistanceData)
        {
            // Merging null leaves this leg unchanged.
            if (additionalDistanceData is null)
            {
                return;
            }

            this.ToPort = additionalDistanceData.ToPort;
            var wayPointList = additionalDistanceData.WayPointList;

            // First and Last throw if either waypoint list is empty.
            var first = wayPointList.First();
            var last = this.WayPointList.Last();
            // Skips the shared junction point: with [A,B,C] here and [C,D] added, the result is
            // [A,B,C,D]; with [X,D] added, it is [A,B,C,X,D].
            var targetWayPointList = first.Equals(last) ? wayPointList.GetRange(1, wayPointList.Count() - 1) : wayPointList;
            this.WayPointList.AddRange(targetWayPointList);
        }
    }
}
