/*
 * Downloads the routing-point list with a POST, parses the reply as a JSON array, and rebuilds the
 * shared name-keyed dictionary of Port objects exposed through Rps.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Net.Protocols.Old;
using DistanceMobileCore.Types;
using Newtonsoft.Json.Linq;

namespace DistanceMobileCore
{
    public static class RpManager
    {
        private static readonly Uri PortListUrl = new Uri(ServerConfig.OldEdgeApiBaseUrl + EdgeApiInfo.GetPortList);
        private static readonly Dictionary<string, Port> rps = new Dictionary<string, Port>();

        public static Dictionary<string, Port> Rps => rps;

        public static async Task GetRpListFromServer()
        {
            var response = await new HttpCommunicator().Post(PortListUrl, new GetPortList());

            var data = JArray.Parse(response);
            // The old entries are cleared only after the reply has parsed, so a failed request or
            // malformed JSON leaves the previous list in place.
            rps.Clear();

            foreach (var rp in data)
            {
                Port port = new Port();
                port.Type = PortType.RoutingPoint;
                port.Name = rp[JsonInfo.PortName].ToString();
                port.Longitude = double.Parse(rp[JsonInfo.PortLongitude].ToString());
                port.Latitude = double.Parse(rp[JsonInfo.PortLatitude].ToString());
                port.TimeZone = ParseTimeZoneFromDouble(double.Parse(rp[JsonInfo.PortTimeZone].ToString()));
                // Dictionary.Add throws on a repeated name, leaving the ports added before it in
                // the dictionary.
                rps.Add(port.Name, port);
            }
        }

        /// <summary>
        /// Splits fractional hours into whole hours and truncated minutes: 5.5 gives 5:30, 5.75
        /// gives 5:45, and -3.5 gives -3 hours and -30 minutes, that is -3:30.
        /// </summary>
        private static TimeSpan ParseTimeZoneFromDouble(double number)
        {
            int hours = (int) number;
            int minutes = (int) (60 * (number - hours));
            return new TimeSpan(hours, minutes, 0);
        }
    }
}
