// Issue 3: each core manager's server job through the real manager against the server stand-in
// (started by TestEnvironment), and the envelope rule that a tampered body fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using DistanceMobileCore;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Types;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace DistanceMobile.Tests
{
    public class ServerTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so this setup runs before each one; Init
        /// returns at once after its first call, and a launch happens only while no Application
        /// exists yet.
        /// </summary>
        public ServerTests()
        {
            TestEnvironment.Init();
            // Device info for the User-Agent and an Application for Application.Properties, from the
            // app's start on the device (an earlier Forms.Init here would miss the head's renderers).
            if (Application.Current == null)
                TestEnvironment.Launch().Dispose();
            // This runs after the possible launch, so it can read the device info that the app's
            // start supplies.
            AppInfo.Init();
        }

        /// <summary>
        /// The id takes the first 8 hex digits of a new Guid (e.g. "user3f9a0c12"), so no two
        /// callers in this process reuse an id. Logging in leaves SessionManager on this user for
        /// the rest of the test.
        /// </summary>
        private static async Task<string> SignUpAndLogIn()
        {
            var id = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
            await SignUpManager.SignUp(id, "secret", id + "@example.com", "Tester", "Co", "010", "Owner", "Chartering", "KR", 1);
            await LoginManager.Login(id, "secret");
            return id;
        }

        /// <summary>
        /// The core managers are static, so the session, the port list and the stored files carry
        /// from one test to the next.
        /// </summary>
        [Fact]
        public async Task SignUpThenLoginChecksThePassword()
        {
            var id = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
            await SignUpManager.SignUp(id, "secret", id + "@example.com", "Tester", "", "", "", "", "KR", 0);
            // A second sign-up with an id already taken is refused even with other details, and
            // the error carries the server's wording.
            var taken = await Assert.ThrowsAsync<NPRuntimeException>(() => SignUpManager.SignUp(id, "other", "a@example.com", "B", "", "", "", "", "KR", 0));
            Assert.Contains("in use", taken.Message);
            // A fresh id with an empty email is refused, and the message names the field
            // userEmail.
            var missing = await Assert.ThrowsAsync<NPRuntimeException>(() => SignUpManager.SignUp(id + "x", "secret", "", "B", "", "", "", "", "KR", 0));
            Assert.Contains("userEmail", missing.Message);

            // Login returns text that includes the email given at sign-up, and it sets the
            // session's user id.
            Assert.Contains(id + "@example.com", await LoginManager.Login(id, "secret"));
            Assert.Equal(id, SessionManager.GetUserId());
            var wrong = await Assert.ThrowsAsync<NPRuntimeException>(() => LoginManager.Login(id, "wrong"));
            Assert.Contains("password", wrong.Message);
        }

        [Fact]
        public async Task PortsAndRoutingPointsComeFromTheServer()
        {
            // This fills PortManager.Ports. Single fails the test if MUMBAI is missing or listed
            // twice.
            await PortManager.GetPortsFromServer();
            var mumbai = PortManager.Ports.Single(p => p.Name == "MUMBAI");
            // Comparing tuples checks four fields in one assert; the time zone arrives as a
            // TimeSpan, here +5:30.
            Assert.Equal((PortType.Port, "IN", 18.95, new TimeSpan(5, 30, 0)), (mumbai.Type, mumbai.CountryCode, mumbai.Latitude, mumbai.TimeZone));

            await RpManager.GetRpListFromServer();
            // Rps is keyed by name. A negative longitude lies west, with a time zone of UTC-5.
            Assert.Equal((-79.68, TimeSpan.FromHours(-5)), (RpManager.Rps["PANAMA CANAL"].Longitude, RpManager.Rps["PANAMA CANAL"].TimeZone));
        }

        [Fact]
        public async Task DistanceOfThreePortsGetsAndStoresANewSessionKey()
        {
            var id = await SignUpAndLogIn();
            await PortManager.GetPortsFromServer();
            // The rotation is built by name from the list the server just sent; the cast gives the
            // IPort list that GetDistance takes.
            var rotation = new[] { "BUSAN", "SINGAPORE", "ROTTERDAM" }.Select(n => (IPort)PortManager.Ports.Single(p => p.Name == n)).ToList();
            // The key is saved before the request so that the assert after it can prove the key
            // changed.
            var oldKey = SessionManager.GetSessionKey();

            // The server did not issue the key held now, so it answers 412 with a new one, and the manager retries.
            await GetDistanceManager.GetDistance(rotation, new List<string>(), SecaBypassOption.NONE);
            var key = SessionManager.GetSessionKey();
            Assert.False(string.IsNullOrEmpty(key));
            Assert.NotEqual(oldKey, key);

            // LastResult holds the last reply, with one leg for each consecutive pair, so three
            // ports give two legs.
            var legs = GetDistanceManager.LastResult.GetDistanceData;
            Assert.Equal(new[] { "BUSAN>SINGAPORE", "SINGAPORE>ROTTERDAM" }, legs.Select(l => l.FromPort + ">" + l.ToPort));
            Assert.InRange(legs[0].Distance, 2400, 2700);
            Assert.Equal(0, legs[0].SecaDistance);
            // The second leg ends at ROTTERDAM inside a SECA zone, so it has SECA distance and its
            // last waypoint is flagged; the first leg has none.
            Assert.True(legs[1].SecaDistance > 0 && legs[1].WayPointList.Last().IsInSeca);
            // The total must equal the sum of the legs to one decimal place.
            Assert.Equal(legs.Sum(l => l.Distance), legs.TotalDistance, 1);

            // The key was stored for the user: reading the session back gives it, and the next request keeps it.
            SessionManager.SetUserInfo(id);
            Assert.Equal(key, SessionManager.GetSessionKey());
            // This call passes names as well as the rotation, and the first leg goes to SUEZ
            // CANAL, so the names decide the legs. The key is unchanged because the server now
            // knows it and does not answer 412.
            await GetDistanceManager.GetDistance(rotation, new List<string> { "BUSAN", "SUEZ CANAL", "ROTTERDAM" }, SecaBypassOption.NONE);
            Assert.Equal(key, SessionManager.GetSessionKey());
            Assert.Equal("SUEZ CANAL", GetDistanceManager.LastResult.GetDistanceData[0].ToPort);

            // Another user, with no session of their own, does not go on with this user's key.
            await SignUpAndLogIn();
            // A user without a session reads back an empty string, not null.
            Assert.Equal("", SessionManager.GetSessionKey());
        }

        [Fact]
        public async Task DistanceToAnUnknownPortFailsWithTheServersText()
        {
            await SignUpAndLogIn();
            // The rotation is empty and the port names alone are sent, so the unknown name comes
            // back inside the server's error text.
            var rotation = new List<IPort>();
            var error = await Assert.ThrowsAsync<NPRuntimeException>(() => GetDistanceManager.GetDistance(rotation, new List<string> { "BUSAN", "ATLANTIS" }, SecaBypassOption.NONE));
            Assert.Contains("ATLANTIS", error.Message);
        }

        [Fact]
        public async Task BunkerPricesAndVesselsComeFromTheServer()
        {
            await SignUpAndLogIn();
            var prices = await BunkerPriceManager.GetBunkerPriceFromServer();
            Assert.Equal(571.5, prices.Singapore.VLSFO);
            // The average is the mean of four HSFO prices, checked to 2 decimals: (452 + 430.5 +
            // 428 + 441.5) / 4 = 1752 / 4 = 438.0.
            Assert.Equal((452.0 + 430.5 + 428.0 + 441.5) / 4, prices.Average.HSFO, 2);

            var vessels = await VesselManager.GetVesselsFromServer();
            Assert.Contains(vessels, v => v.MvName == "STAND-IN PANAMAX" && v.Dwt == 76000 && v.Eco.NormalMainSea == 24.0);
        }

        [Fact]
        public async Task AnAppOlderThanTheServersMinimumMustUpdate()
        {
            // AppInfo is shared by every test, so the major version is restored in finally even
            // when an assert fails.
            var version = AppInfo.AppVersionMajor;
            try
            {
                AppInfo.AppVersionMajor = 206030;
                await AppVersionCheckManager.CheckAppVersion();
                AppInfo.AppVersionMajor = 205999;
                // The same check with a lower version must now throw UpdateException.
                await Assert.ThrowsAsync<UpdateException>(AppVersionCheckManager.CheckAppVersion);
            }
            finally
            {
                AppInfo.AppVersionMajor = version;
            }
        }

        [Fact]
        public async Task AQueuedCrashReportArrivesAtTheServer()
        {
            // The Guid makes the message unique, so the log search cannot match a report from
            // another test.
            var mark = "server-test " + Guid.NewGuid();
            // Reported as the app's handlers catch it, as an Exception, its message still goes.
            CrashReportManager.SendReport((Exception)new NPRuntimeException(mark));

            // The sender posts one queued report every 10 s, so reports that earlier tests queued go first.
            var queued = JArray.Parse(CryptoManager.GetInstance().DecryptByDefaultKey(FileManager.ReadFile(FileManager.GetFilePath("CRASH_REPORT.dat")))).Count;
            var log = TestEnvironment.Server.CrashLogPath;
            // The deadline is 10 s for each queued report plus 10 s of slack, e.g. 3 queued gives
            // 40 s. The loop polls every 200 ms until the mark shows in the log or time runs out.
            for (var end = DateTime.UtcNow.AddSeconds(10 * queued + 10); DateTime.UtcNow < end && !(File.Exists(log) && File.ReadAllText(log).Contains(mark));)
            {
                await Task.Delay(200);
            }
            // Each log line is a JSON object. The loop ends either way, so this is the real check,
            // looking for the mark under report.UserMessage.
            Assert.Contains(File.ReadAllLines(log), l => (string)JObject.Parse(l)["report"]["UserMessage"] == mark);
        }

        [Fact]
        public async Task TyphoonTracksFillTheMapObjects()
        {
            await WeatherManager.GetFromServer();
            var typhoon = MapObjectManager.Typhoon;
            // Seven track points, each pin tagged as a typhoon marker.
            Assert.Equal(7, typhoon.Pins.Count);
            Assert.All(typhoon.Pins, p => Assert.Equal(MarkerManager.MarkerType.TYPHOON, p.Tag));
            Assert.Equal(5, typhoon.Polylines.Count);
            // A probability circle at each point, its radius sent in nautical miles.
            Assert.Equal(typhoon.Pins.Select(p => p.Position), typhoon.Circles.Select(c => c.Center));
            // The radius of 60 nautical miles becomes metres at 1852 m each: 60 × 1852 = 111120 m.
            Assert.Equal(60 * 1852d, typhoon.Circles[0].Radius.Meters);
        }

        [Fact]
        public async Task ATamperedEnvelopeFails()
        {
            // "{}" is encrypted as the app does for a request, then decoded from Base64 so its
            // bytes can be changed.
            var body = Convert.FromBase64String(CommunicatorCrypter.RandomKeyOldEncrypt("{}"));
            // XOR flips some bits of the middle byte, so the length stays the same and only an
            // integrity check can notice.
            body[body.Length / 2] ^= 0x5A;
            using (var client = new HttpClient())
            {
                // The body is sent as a URL-encoded Base64 form, the way requests go to this path,
                // and the server must answer 400.
                var response = await client.PostAsync(TestEnvironment.Server.BaseAddress + "/MartitimeMobile/ReqPortLists",
                    new StringContent(HttpUtility.UrlEncode(Convert.ToBase64String(body)), Encoding.UTF8, "application/x-www-form-urlencoded"));
                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            }

            // Seal builds a reply as the server does. With one byte flipped, the app's
            // RandomKeyDecrypt must throw, and ThrowsAny accepts any exception type.
            var reply = DistanceServer.Envelope.Seal("[]");
            reply[reply.Length / 2] ^= 0x5A;
            Assert.ThrowsAny<Exception>(() => CommunicatorCrypter.RandomKeyDecrypt(reply));
        }
    }
}
