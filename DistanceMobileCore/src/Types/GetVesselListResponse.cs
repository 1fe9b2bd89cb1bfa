using System.Collections.Generic;
using Newtonsoft.Json;

namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Srv/GetVesselList。
    /// </summary>
    public class GetVesselListResponse : BaseResponse
    {
        /// <summary>
        /// 船舶データ一覧
        /// </summary>
        [JsonProperty("vesselData")]
        public IList<VesselJsonData> Vessels { get; set; }
    }
}
