namespace DistanceMobile.Helpers
{
    /// <summary>
    /// Plain-text captions of the vessel manager screen.
    /// </summary>
    public static class Language
    {
        public const string vessel_manager = "Vessel Manager";
    }
}
