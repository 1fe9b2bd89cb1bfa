/*
 * Vessel-list request; SetUserInfo writes the user id under "userId".
 */
namespace DistanceMobileCore.Net.Protocols.Old
{
    public class GetVesselList : BaseProtocol
    {
        public void SetUserInfo(string userId)
        {
            request["userId"] = userId;
        }
    }
}
