using System;
using Newtonsoft.Json;


namespace DistanceMobileCore.Types
{
    /// <summary>
    /// App Version Check。
    /// </summary>
    public class CheckAppVersionResponse : BaseResponse
    {
        /// <summary>
        /// 最低動作バージョン
        /// </summary>
        [JsonProperty("minAppVersion")]
        public double MinimumAppVersion { get; set; }

        /// <summary>
        /// 最新バージョン
        /// </summary>
        [JsonProperty("currentAppVersion")]
        public double CurrentAvailableVersion { get; set; }

        /// <summary>
        /// 新アプリリリースのお知らせ
        /// </summary>
        [JsonProperty("appVersionMessage")]
        public string NewAppReleaseNote { get; set; }

        /// <summary>
        /// ストアURL
        /// </summary>
        [JsonProperty("newAppUrl")]
        public string AppStoreUrl { get; set; }
    }
}
