namespace DistanceMobileCore.Properties
{
    /// <summary>Names of the five speed profiles of a vessel.</summary>
    public static class Resources
    {
        public static string FullKey => "Full";

        public static string EconomicKey => "Economic";

        public static string Custom1Key => "Custom 1";

        public static string Custom2Key => "Custom 2";

        public static string Custom3Key => "Custom 3";
    }
}
