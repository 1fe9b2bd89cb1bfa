// Starts the server stand-in (see ServerHost.cs) on 127.0.0.1 until Ctrl+C.
// Usage: dotnet run --project stubs/DistanceServer [-- --port 5080 --data DIR]
// The port may also come from DISTANCE_SERVER_PORT and the data folder from DISTANCE_SERVER_DATA
// (default: $HOME/.distance-server).
using System;
using System.IO;
using System.Threading;

namespace DistanceServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string Option(string name, string variable, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(variable) ?? fallback;
            }

            var port = int.Parse(Option("--port", "DISTANCE_SERVER_PORT", "5080"));
            var dataDir = Option("--data", "DISTANCE_SERVER_DATA",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".distance-server"));

            using (var server = new ServerHost(dataDir, port) { Log = Console.Out })
            {
                server.Start();
                Console.WriteLine($"Distance server stand-in on {server.BaseAddress}, data in {dataDir}. Ctrl+C stops it.");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
        }
    }
}
