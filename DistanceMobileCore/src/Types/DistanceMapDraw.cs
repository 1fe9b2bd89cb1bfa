/*
 * Bundles what a map view needs to draw a route: polylines, port pins, a center position, totals,
 * duration and routing points. Polylines and Pins start as empty lists, while RoutingPoints stays
 * null until it is assigned.
 */
using Xamarin.Forms.GoogleMaps;
using System.Collections.Generic;

namespace DistanceMobileCore.Types
{
    /// <summary>
    /// ルートを描画するデータ
    /// </summary>
    public class DistanceMapDraw
    {
        /// <summary>
        /// 海路デジタルデータ
        /// </summary>
        public IList<Polyline> Polylines { get; set; } = new List<Polyline>();

        /// <summary>
        /// ポートマーカー
        /// </summary>
        public IList<Pin> Pins { get; set; } = new List<Pin>();

        /// <summary>
        /// センターポジション
        /// </summary>
        public Position Center { get; set; }

        /// <summary>
        /// Plain values set by the caller; nothing here derives them from the polylines or routing
        /// points.
        /// </summary>
        public double TotalDistance { get; set; }
        public double TotalSecaDistance { get; set; }
        public double Duration { get; set; }

        /// <summary>
        /// ルーティングポイント
        /// </summary>
        public IList<RoutingPoint> RoutingPoints { get; set; }
    }
}
