/*
 * Names the three main-page tabs: PortRotation, Map and Estimation, in order.
 */
namespace DistanceMobile.Types
{
    public enum MainPageTabType
    {
        PortRotation,
        Map,
        Estimation
    }
}
