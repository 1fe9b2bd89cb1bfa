/*
 * Builds a request with the crash report as a nested "report" object rather than as a JSON string.
 */
using Newtonsoft.Json.Linq;

namespace DistanceMobileCore.Net.Protocols.Old
{
    public class CrashReportProtocol : BaseProtocol
    {
        public void SetReport(CrashReport report)
        {
            request["report"] = JObject.Parse(JsonLib.Serialize(report));
        }
    }
}
