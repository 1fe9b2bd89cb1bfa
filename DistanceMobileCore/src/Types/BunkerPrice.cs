using Newtonsoft.Json;


namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Srv/GetBunkerPriceの出力に含まれる。
    /// </summary>
    public class BunkerPrice
    {
        /// <summary>
        /// HSFO
        /// </summary>
        [JsonProperty("HSFO")]
        public double HSFO { get; set; }

        /// <summary>
        /// VLSFO
        /// </summary>
        [JsonProperty("VLSFO")]
        public double VLSFO { get; set; }

        /// <summary>
        /// ULSFO
        /// </summary>
        [JsonProperty("ULSFO")]
        public double ULSFO { get; set; }

        /// <summary>
        /// MGO
        /// </summary>
        [JsonProperty("MGO")]
        public double MGO { get; set; }

        /// <summary>
        /// LNG
        /// </summary>
        [JsonProperty("LNG")]
        public double LNG { get; set; }
    }
}
