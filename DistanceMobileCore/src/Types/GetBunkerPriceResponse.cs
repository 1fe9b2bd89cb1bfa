using Newtonsoft.Json;


namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Srv/GetBunkerPrice。
    /// </summary>
    public class GetBunkerPriceResponse
    {
        /// <summary>
        /// バンカー価格
        /// </summary>
        [JsonProperty("bunkerPriceData")]
        public BunkerPriceData BunkerPriceData { get; set; }
    }
}
