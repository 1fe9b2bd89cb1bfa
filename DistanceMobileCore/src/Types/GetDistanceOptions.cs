namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Srv/GetDistanceのオプションサービス。
    /// </summary>
    public class GetDistanceOptions
    {
        /// <summary>
        /// 海賊回避ルート(antiPiracy)
        /// </summary>
        public AntiPiracy AntiPiracy { get; set; } = default(AntiPiracy);

        /// <summary>
        /// スエズ運河通過サービス <see cref="ServiceNames.SuezCanal"/>(SuezCanal)
        /// </summary>
        public bool SuezCanal { get; set; } = true;

        /// <summary>
        /// パナマ運河通過サービス <see cref="ServiceNames.PanamaCanal"/>(PanamaCanal)
        /// </summary>
        public bool PanamaCanal { get; set; } = true;

        /// <summary>
        /// キール運河通過サービス <see cref="ServiceNames.KielCanal"/>(KielCanal)
        /// </summary>
        public bool KielCanal { get; set; } = true;
    }
}
