// Shared test fixture for every helper's tests. A module initializer calls TestEnvironment.Init()
// when this test assembly loads, so before any test runs: HOME points at a fresh temp folder (the
// app's FileManager, Preferences and sessions go there), the server stand-in (stubs/DistanceServer)
// runs in this process on a free loopback port, and DISTANCE_SERVER points the app's requests at it.
// Init() is idempotent; call it from a test only to be explicit. TestEnvironment.Server is the server.
// The folder is deleted when the test process exits.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using DistanceServer;

namespace DistanceMobile.Tests
{
    public static class TestEnvironment
    {
        private static readonly object gate = new object();

        public static ServerHost Server { get; private set; }

        public static string Home { get; private set; }

        [ModuleInitializer]
        internal static void OnLoad() => Init();

        public static void Init()
        {
            lock (gate)
            {
                if (Server != null)
                {
                    return;
                }

                Home = Path.Combine(Path.GetTempPath(), "distance-tests-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Home);
                Environment.SetEnvironmentVariable("HOME", Home);

                Server = new ServerHost(Path.Combine(Home, "server"));
                Server.Start();
                Environment.SetEnvironmentVariable("DISTANCE_SERVER", Server.BaseAddress);

                AppDomain.CurrentDomain.ProcessExit += (s, e) =>
                {
                    Server.Stop();
                    try { Directory.Delete(Home, true); } catch (IOException) { }
                };
            }
        }
    }
}
