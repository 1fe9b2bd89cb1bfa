namespace DistanceMobileCore
{
    /// <summary>Unit suffixes appended to figures in the report.</summary>
    public static class Units
    {
        public const string nm = " NM";

        public const string ton = " MT";
    }
}
