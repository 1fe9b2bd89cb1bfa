/*
 * Checks the core storage code without a device: the crypto manager's two keys and the stored
 * random key behind the saved one, a save slot written encrypted and read back with its ports' own
 * types, a deep bunker clone, and how a vessel's consumption maps into bunker slots.
 */
using System;
using System.IO;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using Xunit;

namespace DistanceMobile.Tests
{
    public class CoreStorageTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Init runs before each of them.
        /// </summary>
        public CoreStorageTests() => TestEnvironment.Init();

        [Fact]
        public void CryptoManager_RoundTripsWithAStoredRandomKey()
        {
            var crypto = CryptoManager.GetInstance();

            var byDefault = crypto.EncryptByDefaultKey("user@example.com");
            var bySaved = crypto.EncryptBySavedKey("user@example.com");

            // The saved key's source is kept in this file as base64 text; the checks below want
            // 1024 decoded bytes with at least one that is nonzero.
            var keyFile = FileManager.GetFilePath(AndroidConstants.ENVIRONMENT_KEY);
            Assert.True(File.Exists(keyFile));
            var keySource = Convert.FromBase64String(File.ReadAllText(keyFile));
            Assert.Equal(1024, keySource.Length);
            Assert.Contains(keySource, b => b != 0);

            // The same text under the two keys gives different ciphertexts, each one decrypts with
            // its matching method, and text of only whitespace encrypts to an empty string.
            Assert.NotEqual(byDefault, bySaved);
            Assert.Equal("user@example.com", crypto.DecryptByDefaultKey(byDefault));
            Assert.Equal("user@example.com", crypto.DecryptBySavedKey(bySaved));
            Assert.Equal(string.Empty, crypto.EncryptByDefaultKey(" "));
        }

        [Fact]
        public void SaveManager_WritesAnEncryptedSlotThatReadsBack()
        {
            var data = new FileData();
            // The two items hold different runtime types in Port, a named Port and a Coordinate,
            // so the read-back shows the JSON keeps each item's concrete type.
            data.Items.Add(new PortRotationItem { Port = new Port { Name = "Busan", CountryCode = "KR" }, Distance = 10 });
            data.Items.Add(new PortRotationItem { Port = new Coordinate(35.5, -120.25, TimeSpan.FromHours(-8)) });
            data.Bunker.BunkerTypePrice[BunkerType.LNG] = 650;

            SaveManager.SaveFileData(1, "trip", data);

            // Slot index 1 is listed one-based together with the data name.
            Assert.Equal("2. trip", FileManager.GetSlotFileNames()[1]);
            var text = File.ReadAllText(FileManager.GetSlotPath(1, "trip"));
            // The slot is written encrypted with the saved key, so the port name must not appear
            // in the raw file text.
            Assert.DoesNotContain("Busan", text);
            var back = JsonLib.Deserialize<FileData>(CryptoManager.GetInstance().DecryptBySavedKey(text));
            Assert.Equal("Busan", Assert.IsType<Port>(back.Items[0].Port).Name);
            Assert.Equal(-120.25, Assert.IsType<Coordinate>(back.Items[1].Port).Longitude);
            Assert.Equal(650, back.Bunker.BunkerTypePrice[BunkerType.LNG]);

            // Deleting the slot's files with no name given lists the slot as empty again.
            FileManager.DeleteFiles(FileManager.GetSlotPath(1, null));
            Assert.Equal("2. EMPTY", FileManager.GetSlotFileNames()[1]);
        }

        [Fact]
        public void BunkerData_CloneIsDeep()
        {
            var bunker = new BunkerData();
            bunker.BunkerConsumption.NormalMain.Ballast = 20;
            bunker.BunkerTypePrice[BunkerType.HSFO] = 500;

            // Edits to the copy's nested consumption and to its price dictionary must not reach
            // the original; the copy also holds one consumption entry per BunkerType value.
            var copy = (BunkerData)bunker.Clone();
            copy.BunkerConsumption.NormalMain.Ballast = 30;
            copy.BunkerTypePrice[BunkerType.HSFO] = 600;

            Assert.Equal(20, bunker.BunkerConsumption.NormalMain.Ballast);
            Assert.Equal(500, bunker.BunkerTypePrice[BunkerType.HSFO]);
            Assert.Equal(Enum.GetValues(typeof(BunkerType)).Length, copy.BunkerTypeConsumption.Count);
        }

        [Fact]
        public void ParseVesselToBunkerConsumption_ReadsGradesAndRates()
        {
            var bunker = new BunkerData
            {
                Vessel = new VesselJsonData
                {
                    Full = new VesselConsumption { NormalMainType = "vlsfo", NormalMainBallast = 28, EcaSubType = "Coal", EcaSubWork = 2 }
                }
            };

            // The lower-case grade maps to VLSFO and the ballast rate is copied, while the grade
            // "Coal" leaves that slot's type null; the set-as-null key then clears the copied
            // figures.
            bunker.ParseVesselToBunkerConsumption(DistanceMobileCore.Consts.Keys.Available_Update);
            Assert.Equal(BunkerType.VLSFO, bunker.BunkerConsumption.NormalMain.BunkerType);
            Assert.Equal(28, bunker.BunkerConsumption.NormalMain.Ballast);
            Assert.Null(bunker.BunkerConsumption.EcaSub.BunkerType);

            bunker.ParseVesselToBunkerConsumption(DistanceMobileCore.Consts.Keys.VesselManager_SetAsNull);
            Assert.Null(bunker.BunkerConsumption.NormalMain.Ballast);
        }
    }
}
