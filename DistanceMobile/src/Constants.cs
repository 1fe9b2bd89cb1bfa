namespace DistanceMobile
{
    /// <summary>
    /// Titles of the port rotation's value popup.
    /// </summary>
    public static class Constants
    {
        public const string IDEL_DAYS = "Idle time";
        public const string PERCENT = "Weather %";
        public const string WORKING_DAY = "Working time";
    }
}
