// Stands in for the app's servers on loopback: login, sign-up, port and routing-point lists, distance,
// bunker prices, vessels, app version check, crash reports and typhoons. Requests arrive in the
// CommunicatorCrypter envelope (see Envelope.cs) and are routed by path, as the client keeps the path
// of each manager's URI and only changes host and port (DISTANCE_SERVER). Lists and prices come from
// ServerData/ beside the assembly; users, sessions and crash reports are kept in the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DistanceServer
{
    public class ServerHost : IDisposable
    {
        private readonly Dictionary<string, Func<JObject, JToken>> routes;
        private readonly Store store;
        private readonly Router router;
        private readonly JArray ports, routingPoints, vessels, typhoons;
        private readonly JObject bunkerPrices, settings;
        private HttpListener listener;

        /// <param name="dataDir">folder for users, sessions and crash reports</param>
        /// <param name="port">loopback port; 0 picks a free one</param>
        public ServerHost(string dataDir, int port = 0)
        {
            store = new Store(dataDir);
            Port = port != 0 ? port : FreePort();

            var files = Path.Combine(Path.GetDirectoryName(typeof(ServerHost).Assembly.Location), "ServerData");
            JToken Load(string name) => JToken.Parse(File.ReadAllText(Path.Combine(files, name)),
                new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
            ports = (JArray)Load("ports.json");
            routingPoints = (JArray)Load("routing_points.json");
            vessels = (JArray)Load("vessels.json");
            typhoons = (JArray)Load("typhoons.json");
            bunkerPrices = (JObject)Load("bunker_prices.json");
            settings = (JObject)Load("settings.json");
            router = new Router((JArray)Load("SECA_Area.json"));

            routes = new Dictionary<string, Func<JObject, JToken>>(StringComparer.OrdinalIgnoreCase)
            {
                ["mobile/ReqLogOn"] = Login,
                ["mobile/ReqSignUp"] = SignUp,
                ["MartitimeMobile/ReqPortLists"] = _ => ports,
                ["mobile/ReqRoutingPointLists"] = _ => routingPoints,
                ["api/1/misc/distance"] = Distance,
                ["common/grand_total"] = BunkerPrices,
                ["mobile/ReqVesselLists"] = Vessels,
                ["user_stat/version_check"] = _ => Ok(settings),
                ["bug/bug_report_mobile/debug"] = CrashReport,
                ["mobile/ReqTyphoonLists"] = Typhoons,
            };
        }

        public int Port { get; }

        public string BaseAddress => $"http://127.0.0.1:{Port}";

        public string CrashLogPath => store.CrashLogPath;

        /// <summary>When set, one line per request (path and status) is written here.</summary>
        public TextWriter Log { get; set; }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(BaseAddress + "/");
            listener.Start();
            Task.Run(Accept);
        }

        public void Stop() => listener?.Close();

        public void Dispose() => Stop();

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Accept()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.Trim('/');
            var response = context.Response;
            try
            {
                if (!routes.TryGetValue(path, out var handler))
                {
                    response.StatusCode = 404;
                    return;
                }

                JObject request;
                try
                {
                    using (var reader = new StreamReader(context.Request.InputStream))
                        request = Envelope.Open(reader.ReadToEnd());
                }
                catch (Exception)
                {
                    // A body that does not open as the envelope is refused.
                    response.StatusCode = 400;
                    return;
                }

                var body = Envelope.Seal(handler(request).ToString(Formatting.None));
                response.ContentType = "application/octet-stream";
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Log?.WriteLine(e);
                response.StatusCode = 500;
            }
            finally
            {
                Log?.WriteLine($"{context.Request.HttpMethod} /{path} {response.StatusCode}");
                response.Close();
            }
        }

        private static JObject Ok(JObject fields)
        {
            var answer = new JObject { ["result"] = 200 };
            answer.Merge(fields);
            return answer;
        }

        private static JObject Refuse(int result, string message) =>
            new JObject { ["result"] = result, ["message"] = message, ["desc"] = message };

        private JObject SignUp(JObject request)
        {
            var missing = new[] { "userId", "password", "userEmail", "userName" }
                .FirstOrDefault(f => string.IsNullOrWhiteSpace((string)request[f]));
            if (missing != null)
            {
                return new JObject { ["status"] = 400, ["userMessage"] = "Missing field: " + missing };
            }

            var profile = new JObject(request.Properties().Where(p => p.Name != "userId" && p.Name != "password"));
            if (!store.AddUser((string)request["userId"], (string)request["password"], profile))
            {
                return new JObject { ["status"] = 409, ["userMessage"] = "This ID is already in use." };
            }
            return new JObject { ["status"] = 200, ["userMessage"] = "Welcome, " + request["userName"] + "." };
        }

        private JObject Login(JObject request)
        {
            var user = store.CheckPassword((string)request["userId"], (string)request["password"]);
            if (user == null)
            {
                return Refuse(401, "The ID or the password is wrong.");
            }
            user["userId"] = request["userId"];
            return new JObject { ["result"] = 200, ["array"] = new JArray(user) };
        }

        private JObject Distance(JObject request)
        {
            var userId = (string)request["userId"];
            if (!store.HasUser(userId))
            {
                return Refuse(401, "Unknown user: " + userId);
            }
            if (!store.IsSessionKey(userId, (string)request["sessionKey"]))
            {
                return new JObject { ["result"] = 412, ["key"] = store.IssueSessionKey(userId) };
            }

            var names = request["portList"]?.Select(n => (string)n).ToList() ?? new List<string>();
            if (names.Count < 2)
            {
                return Refuse(400, "At least two places are needed.");
            }

            var places = new List<(double Lat, double Lon)>();
            foreach (var name in names)
            {
                var place = Find(name);
                if (place == null)
                {
                    return Refuse(404, "Unknown port: " + name);
                }
                places.Add(place.Value);
            }

            var legs = new JArray();
            for (var i = 1; i < names.Count; i++)
            {
                var leg = router.Leg(names[i - 1], places[i - 1], names[i], places[i]);
                // The leg's first waypoint offers the routing points the leg could pass with a
                // detour of under a fifth of its length; the app lists them on the port's pin.
                var length = Router.Distance(places[i - 1], places[i]);
                var offers = routingPoints.Where(rp => !names.Contains((string)rp["portName"], StringComparer.OrdinalIgnoreCase))
                    .Where(rp => Detour(places[i - 1], ((double)rp["portLatitude"], (double)rp["portLongitude"]), places[i]) < length / 5)
                    .Select(rp => new JObject { ["NAME"] = rp["portName"] });
                leg["WAY_POINT"][0]["ROUTING_POINT"] = new JArray(offers);
                legs.Add(leg);
            }

            return new JObject
            {
                ["result"] = 200,
                ["TOTAL_DISTANCE"] = Math.Round(legs.Sum(l => (double)l["DISTANCE"]), 1),
                ["TOTAL_SECA_DISTANCE"] = Math.Round(legs.Sum(l => (double)l["SECA_DISTANCE"]), 1),
                ["DISTANCE"] = legs
            };
        }

        private static double Detour((double Lat, double Lon) from, (double Lat, double Lon) via, (double Lat, double Lon) to) =>
            Router.Distance(from, via) + Router.Distance(via, to) - Router.Distance(from, to);

        // Ports and routing points by name, ignoring case; a position by "lat,lon" (Coordinate.Name).
        private (double Lat, double Lon)? Find(string name)
        {
            var port = ports.FirstOrDefault(p => string.Equals((string)p["파일이름"], name, StringComparison.OrdinalIgnoreCase));
            if (port != null)
            {
                return ((double)port["위도"], (double)port["경도"]);
            }
            var rp = routingPoints.FirstOrDefault(p => string.Equals((string)p["portName"], name, StringComparison.OrdinalIgnoreCase));
            if (rp != null)
            {
                return ((double)rp["portLatitude"], (double)rp["portLongitude"]);
            }
            var parts = name.Split(',');
            return parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) && Math.Abs(lat) <= 90
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon) && Math.Abs(lon) <= 180
                ? (lat, lon) : null;
        }

        private JObject BunkerPrices(JObject request)
        {
            if (!store.HasUser((string)request["userId"]))
            {
                return Refuse(401, "Unknown user.");
            }

            var hubs = (JObject)bunkerPrices.DeepClone();
            var average = new JObject();
            foreach (var grade in new[] { "HSFO", "VLSFO", "ULSFO", "MGO", "LNG" })
            {
                average[grade] = Math.Round(hubs.Properties().Average(h => (double)h.Value[grade]), 2);
            }
            hubs["Average"] = average;
            return new JObject { ["result"] = 200, ["bunkerPriceData"] = hubs };
        }

        private JObject Vessels(JObject request) =>
            store.HasUser((string)request["userId"])
                ? new JObject { ["result"] = 200, ["vesselData"] = vessels }
                : Refuse(401, "Unknown user.");

        private JObject CrashReport(JObject request)
        {
            store.AppendCrashReport(request["report"] ?? request);
            return new JObject { ["result"] = 200 };
        }

        // Each track in the data file becomes a list of points; the arrow angle of a point is the
        // bearing to the next one.
        private JObject Typhoons(JObject request)
        {
            var data = new JArray();
            foreach (var track in typhoons)
            {
                var points = track["points"].Select(p => (Lat: (double)p[0], Lon: (double)p[1], Time: (int)p[2], Speed: (int)p[3], Radius: (int)p[4])).ToList();
                var list = new JArray();
                var angle = 0.0;
                for (var i = 0; i < points.Count; i++)
                {
                    var p = points[i];
                    if (i + 1 < points.Count)
                    {
                        angle = Bearing((p.Lat, p.Lon), (points[i + 1].Lat, points[i + 1].Lon));
                    }
                    list.Add(new JObject
                    {
                        ["color"] = track["color"], ["typhoonId"] = track["typhoonId"], ["typhoonClass"] = track["typhoonClass"],
                        ["lon"] = p.Lon, ["lat"] = p.Lat, ["time"] = p.Time,
                        ["timeStr"] = DateTimeOffset.FromUnixTimeSeconds(p.Time).ToString("yyyy-MM-dd HH:mm") + " UTC",
                        ["speed_kts"] = p.Speed, ["probabilityRadius"] = p.Radius, ["src"] = track["src"],
                        ["angle"] = Math.Round(angle, 1), ["name"] = track["name"], ["arrowColor"] = track["arrowColor"]
                    });
                }
                data.Add(list);
            }
            return new JObject { ["resultCode"] = 200, ["resultMessage"] = "OK", ["data"] = data };
        }

        private static double Bearing((double Lat, double Lon) a, (double Lat, double Lon) b)
        {
            double r(double d) => d * Math.PI / 180;
            var y = Math.Sin(r(b.Lon - a.Lon)) * Math.Cos(r(b.Lat));
            var x = Math.Cos(r(a.Lat)) * Math.Sin(r(b.Lat)) - Math.Sin(r(a.Lat)) * Math.Cos(r(b.Lat)) * Math.Cos(r(b.Lon - a.Lon));
            return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
        }
    }
}
