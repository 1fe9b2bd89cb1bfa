/*
 * Downloads the port list from a server and caches it in a shared static list. GetPortsFromServer
 * parses the JSON array reply, then clears Ports and refills it with one Port per entry. It reads
 * name, country, coordinates and UTC offset by key and converts the offset with ConvertToTimeSpan.
 */
using DistanceMobileCore.Lib;
using DistanceMobileCore.Net.Protocols.Old;
using DistanceMobileCore.Types;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DistanceMobileCore
{
    public static class PortManager
    {
        private static readonly Uri getListUri = new Uri("http://port-server.example/MartitimeMobile/ReqPortLists");

        private static readonly List<Port> ports = new List<Port>();

        public static List<Port> Ports => ports;

        public static async Task GetPortsFromServer()
        {
            HttpCommunicator httpCommunicator = new HttpCommunicator();
            GetPortList getPortList = new GetPortList();

            string result = await httpCommunicator.Post(getListUri, getPortList);
            JArray jArray = JArray.Parse(result);

            // Clearing happens only after the reply parses, so a malformed reply leaves the old
            // list. A bad entry later on leaves the list partly filled.
            Ports.Clear();

            foreach (JToken j in jArray)
            {
                Port port = new Port();

                port.Type = PortType.Port;
                port.Name = j["파일이름"].ToString();
                port.CountryCode = j["국가"].ToString();
                port.Latitude = Double.Parse(j["위도"].ToString());
                port.Longitude = Double.Parse(j["경도"].ToString());
                port.TimeZone = ConvertToTimeSpan(double.Parse(j["UTC"].ToString()));

                Ports.Add(port);
            }
        }

        private static TimeSpan ConvertToTimeSpan(double utc)
        {
            // The fraction becomes minutes carrying the offset's sign. For example, 5.5 gives
            // 5:30, and -3.5 gives h -3 and m 30, negated to -30, which is minus 3:30.
            int h = (int) utc;
            int m = (int) ((60.0) * (Math.Abs(utc) - Math.Abs(h)));
            if (utc < 0) m = -m;

            return new TimeSpan(h, m, 0);
        }
    }
}
