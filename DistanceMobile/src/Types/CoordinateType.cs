/*
 * Three coordinate formats, Dms, Dm and Decimal, with enum values 0 to 2.
 */
namespace DistanceMobile.Types
{
    public enum CoordinateType
    {
        Dms,
        Dm,
        Decimal
    }
}
