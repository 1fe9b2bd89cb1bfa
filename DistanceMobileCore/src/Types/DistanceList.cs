/*
 * A list of route legs that also carries overall distance and SECA distance totals; the totals are
 * stored values and are not summed from the legs.
 */
using System;
using System.Collections.Generic;


namespace DistanceMobileCore.Types
{
    /// <summary>
    /// DistanceData群の集合。
    /// Srv/GetDistanceからの応答として出力される。
    /// </summary>
    public class DistanceList : List<DistanceData>, ICloneable
    {
        //
        // Props
        //

        /// <summary>
        /// 総距離（単位：ナウティカルマイル = NM）
        /// </summary>
        public double TotalDistance { get; set; } = 0;

        /// <summary>
        /// SECA総距離（単位：ナウティカルマイル = NM）
        /// </summary>
        public double TotalSecaDistance { get; set; } = 0;

        /// <summary>
        /// 複製を生成。
        /// </summary>
        public object Clone()
        {
            // The totals are copied as they are, then each leg is cloned, so edits to the copy
            // leave this list and its legs unchanged.
            var distList = new DistanceList
            {
                TotalDistance = this.TotalDistance,
                TotalSecaDistance = this.TotalSecaDistance
            };

            foreach (var data in this)
            {
                distList.Add((DistanceData)data.Clone());
            }

            return distList;
        }
    }
}
