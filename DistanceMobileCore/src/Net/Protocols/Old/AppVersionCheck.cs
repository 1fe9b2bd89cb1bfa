/*
 * A request with no fields, so GetRequest gives an empty object, "{}".
 */
namespace DistanceMobileCore.Net.Protocols.Old
{
    public class AppVersionCheck : BaseProtocol
    {
    }
}
