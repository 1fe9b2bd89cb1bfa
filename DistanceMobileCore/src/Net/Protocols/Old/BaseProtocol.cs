using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DistanceMobileCore.Net.Protocols.Old
{
    /// <summary>
    /// A request to the old edge servers: a JSON object holding the fields that the setters were given.
    /// </summary>
    public abstract class BaseProtocol
    {
        protected readonly JObject request = new JObject();

        public string GetRequest() => request.ToString(Formatting.None);
    }
}
