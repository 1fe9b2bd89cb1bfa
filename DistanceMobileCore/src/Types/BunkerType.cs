namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Fuel grades. The names match the price fields of BunkerPrice (compared upper-case), so a
    /// price looked up for a grade finds its field.
    /// </summary>
    public enum BunkerType
    {
        HSFO,
        VLSFO,
        ULSFO,
        MGO,
        LNG
    }
}
