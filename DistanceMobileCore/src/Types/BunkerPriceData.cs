using Newtonsoft.Json;


namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Srv/GetBunkerPriceの出力に含まれる。
    /// </summary>
    public class BunkerPriceData
    {
        /// <summary>
        /// 価格（単位：USD）：シンガポール
        /// </summary>
        [JsonProperty("Singapore")]
        public BunkerPrice Singapore { get; set; }

        /// <summary>
        /// 価格（単位：USD）：フジャイラ
        /// </summary>
        [JsonProperty("Fujairah")]
        public BunkerPrice Fujairah { get; set; }

        /// <summary>
        /// 価格（単位：USD）：ロッテルダム
        /// </summary>
        [JsonProperty("Rotterdam")]
        public BunkerPrice Rotterdam { get; set; }

        /// <summary>
        /// 価格（単位：USD）：ヒューストン
        /// </summary>
        [JsonProperty("Houston")]
        public BunkerPrice Houston { get; set; }

        /// <summary>
        /// 価格（単位：USD）：平均
        /// </summary>
        [JsonProperty("Average")]
        public BunkerPrice Average { get; set; }
    }
}
