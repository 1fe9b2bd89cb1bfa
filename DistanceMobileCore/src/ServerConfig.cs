using System;

namespace DistanceMobileCore
{
    public static class ServerConfig
    {
        public static readonly string OldEdgeApiBaseUrl = "https://edge-api.example/";

        /// <summary>
        /// When DISTANCE_SERVER (for example http://127.0.0.1:5080) is set, every request goes to that
        /// host and port and keeps its path.
        /// </summary>
        public static Uri Route(Uri uri)
        {
            var server = Environment.GetEnvironmentVariable("DISTANCE_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                return uri;
            }

            var target = new Uri(server);
            return new UriBuilder(uri) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri;
        }
    }
}
