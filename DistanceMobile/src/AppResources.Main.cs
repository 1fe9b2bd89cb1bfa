namespace DistanceMobile
{
    /// <summary>
    /// The port-selection captions and the Application.Properties key under which the recent
    /// ports are kept.
    /// </summary>
    public static partial class AppResources
    {
        public const string SelectPort_Title = "Select Port";
        public const string PortHistoryName = "PortHistory";
    }
}
