/*
 * Request with one field, "userId"; before SetUserInfo it is "{}".
 */
namespace DistanceMobileCore.Net.Protocols.Old
{
    public class GetBunkerPrice : BaseProtocol
    {
        public void SetUserInfo(string userId)
        {
            request["userId"] = userId;
        }
    }
}
