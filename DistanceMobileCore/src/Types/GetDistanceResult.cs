using System.Collections.Generic;
using Newtonsoft.Json;


namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Srv/GetDistanceからの応答として出力されたのち、結果的にローカルで加工された値。
    /// </summary>
    public class GetDistanceResult
    {
        /// <summary>
        /// 出発地点
        /// </summary>
        public IList<IPort> OriginPorts { get; set; } = new List<IPort>();

        /// <summary>
        /// 指定経由港(经由港口)
        /// </summary>
        public IList<string> RequestPorts { get; set; } = new List<string>();

        /// <summary>
        /// 航海距離(港口间的 港口code和距离,到达目的地的距离和时间)
        /// </summary>
        public DistanceList GetDistanceData { get; set; } = new DistanceList();

        /// <summary>
        /// DistanceMobile の API レスポンスには含まれていない情報を独自で追加。
        /// 永続化の対象外のためIgnoreする。
        /// </summary>
        [JsonIgnore]
        public DistanceMapDraw DistanceRouteData { get; set; } = new DistanceMapDraw();
    }
}
