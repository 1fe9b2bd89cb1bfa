/*
 * Longitude hemisphere marker: E is 0 and W is 1.
 */
namespace DistanceMobile.Types
{
    public enum LongitudeDirectionType
    {
        E,
        W
    }
}
