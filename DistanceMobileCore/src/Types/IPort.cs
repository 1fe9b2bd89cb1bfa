namespace DistanceMobileCore.Types
{
    /// <summary>
    /// A place a rotation can call at: a named port or routing point (Port), or a position typed
    /// in by the user (Coordinate).
    /// </summary>
    public interface IPort
    {
        string Name { get; }

        double Latitude { get; }

        double Longitude { get; }

        /// <summary>The name as shown to the user.</summary>
        string GetDisplayName();

        /// <summary>The name, optionally followed by the country and by the UTC offset.</summary>
        string GetDisplayName(bool withCountry, bool withTimeZone);
    }
}
