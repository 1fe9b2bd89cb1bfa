/*
 * Latitude hemisphere marker: N is 0 and S is 1.
 */
namespace DistanceMobile.Types
{
    public enum LatitudeDirectionType
    {
        N,
        S
    }
}
