/*
 * No fields are set here; the request body is the empty object "{}".
 */
namespace DistanceMobileCore.Net.Protocols.Old
{
    public class GetPortList : BaseProtocol
    {
    }
}
