/*
 * Relative request paths of the edge API, one constant per request, each without a leading slash.
 */
namespace DistanceMobileCore
{
    public static class EdgeApiInfo
    {
        public const string GetPortList = "mobile/ReqRoutingPointLists";
        public const string SignUpUser = "mobile/ReqSignUp";
        public const string GetVesselList = "mobile/ReqVesselLists";
    }
}
