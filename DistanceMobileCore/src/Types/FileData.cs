using System.Collections.Generic;


namespace DistanceMobileCore.Types
{
    /// <summary>
    /// 保存用のファイル。
    /// </summary>
    public class FileData
    {
        /// <summary>
        /// App version
        /// </summary>
        public int appVersion { get; set; }

        /// <summary>
        /// Port Rotation
        /// </summary>
        public List<PortRotationItem> Items { get; set; } = new List<PortRotationItem>();

        /// <summary>
        /// Estimation
        /// </summary>
        public EstimationData Estimation { get; set; } = new EstimationData();

        /// <summary>
        /// Bunker
        /// </summary>
        public BunkerData Bunker { get; set; } = new BunkerData();

        /// <summary>
        /// Distance result
        /// </summary>
        public GetDistanceResult DistanceResult { get; set; } = new GetDistanceResult();
    }
}
