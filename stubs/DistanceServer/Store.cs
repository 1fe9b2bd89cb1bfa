// Stands in for the servers' storage: the signed-up users, the session keys that the distance server
// issued, and the crash-report log, kept as files in the data folder (DISTANCE_SERVER_DATA).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DistanceServer
{
    public class Store
    {
        private readonly object gate = new object();
        private readonly string usersPath;
        private readonly string sessionsPath;

        public Store(string dataDir)
        {
            Directory.CreateDirectory(dataDir);
            usersPath = Path.Combine(dataDir, "users.json");
            sessionsPath = Path.Combine(dataDir, "sessions.json");
            CrashLogPath = Path.Combine(dataDir, "crash_reports.log");
        }

        public string CrashLogPath { get; }

        /// <summary>Adds a user; false when the id is taken. The password is kept only as a salted hash.</summary>
        public bool AddUser(string userId, string password, JObject profile)
        {
            lock (gate)
            {
                var users = Read(usersPath);
                if (users.ContainsKey(userId))
                {
                    return false;
                }

                var salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
                profile["salt"] = salt;
                profile["passwordHash"] = Hash(salt, password);
                users[userId] = profile;
                Write(usersPath, users);
                return true;
            }
        }

        /// <summary>The user's stored record without its password fields, or null when the id or password is wrong.</summary>
        public JObject CheckPassword(string userId, string password)
        {
            lock (gate)
            {
                if (!(Read(usersPath)[userId ?? ""] is JObject user) || (string)user["passwordHash"] != Hash((string)user["salt"], password ?? ""))
                {
                    return null;
                }

                user.Remove("salt");
                user.Remove("passwordHash");
                return user;
            }
        }

        public bool HasUser(string userId)
        {
            lock (gate)
            {
                return Read(usersPath).ContainsKey(userId ?? "");
            }
        }

        /// <summary>True when this server issued the key to this user.</summary>
        public bool IsSessionKey(string userId, string key)
        {
            lock (gate)
            {
                return !string.IsNullOrEmpty(key) && (string)Read(sessionsPath)[key] == userId;
            }
        }

        public string IssueSessionKey(string userId)
        {
            lock (gate)
            {
                var sessions = Read(sessionsPath);
                var key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                sessions[key] = userId;
                Write(sessionsPath, sessions);
                return key;
            }
        }

        public void AppendCrashReport(JToken report)
        {
            var line = new JObject { ["received"] = DateTimeOffset.UtcNow.ToString("o"), ["report"] = report };
            lock (gate)
            {
                File.AppendAllText(CrashLogPath, line.ToString(Formatting.None) + Environment.NewLine);
            }
        }

        private static string Hash(string salt, string password) =>
            Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(salt + password)));

        private static JObject Read(string path) => File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();

        private static void Write(string path, JObject data) => File.WriteAllText(path, data.ToString());
    }
}
