namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Which piracy areas a distance request keeps the route out of; sent as its int value and
    /// kept as an int in the settings. Africa (the default) is the Gulf of Aden, Somali Basin and
    /// Gulf of Guinea areas.
    /// </summary>
    public enum AntiPiracy
    {
        Africa = 0,
        None = 1
    }

    public static class AntiPiracyExtensions
    {
        /// <summary>The setting's text as shown on the settings page.</summary>
        public static string ConvertText(this AntiPiracy antiPiracy)
        {
            switch (antiPiracy)
            {
                case AntiPiracy.Africa:
                    return "Africa";
                case AntiPiracy.None:
                    return "None";
                default:
                    return antiPiracy.ToString();
            }
        }
    }
}
