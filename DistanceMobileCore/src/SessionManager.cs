/*
 * Holds the current user's id and session key in static fields. The one-argument SetUserInfo
 * restores the key from disk, preferring the encrypted .npsession file and falling back to a
 * plain-text .session file. The two-argument overload takes a fresh key, keeps it in memory and
 * rewrites the encrypted file. The getters only read the fields, and GetUserId also rejects a
 * missing or blank id.
 */
using System;
using System.IO;
using DistanceMobileCore.Lib;
using Xamarin.Essentials;

namespace DistanceMobileCore
{
    public static class SessionManager
    {
        private static string userId;
        private static string sessionKey = "";
        private static string userName = "";

        public static void SetUserInfo(string userId)
        {
            SessionManager.userId = userId;
            string pathPlatform = null;
            string pathFlat = null;
            pathPlatform = FileManager.GetPackageFilePath("UserSession_" + userId + ".npsession");

            pathFlat = FileManager.GetPackageFilePath(userId + ".session");
            // On Android the plain file carries the same "UserSession_" prefix as the encrypted
            // one; elsewhere it is named by the user id alone.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                pathFlat = FileManager.GetPackageFilePath("UserSession_" + userId + ".session");
            }

            // If neither file exists, the session key is left empty.
            sessionKey = "";
            try
            {
                if (File.Exists(pathPlatform))
                    sessionKey =
                        CryptoManager.GetInstance().DecryptBySavedKey(FileManager.ReadFile(pathPlatform));
                else if (File.Exists(pathFlat))
                    sessionKey = FileManager.ReadFile(pathFlat);
            }
            catch (Exception e)
            {
                // Read or decrypt errors are reported rather than thrown, and because the
                // assignment is the last step, sessionKey stays empty.
                CrashReportManager.SendReport(e, "New Person");
            }
        }

        public static void SetUserInfo(string userId, string sessionKey)
        {
            SessionManager.userId = userId;
            SessionManager.sessionKey = sessionKey;

            var path = FileManager.GetPackageFilePath("UserSession_" + userId + ".npsession");
            // The existing file is removed before the new encrypted key is written to the same
            // path.
            FileManager.Delete(path);

            FileManager.WriteFile(path, CryptoManager.GetInstance().EncryptBySavedKey(sessionKey));
        }

        public static string GetUserId()
        {
            // Null, empty and whitespace-only ids such as "   " all throw.
            if (string.IsNullOrWhiteSpace(userId))
                throw new NPRuntimeException("Cant Read UserId");
            return userId;
        }

        /// <summary>
        /// Returns null when no user has been set, since userId has no initial value.
        /// </summary>
        public static string GetUserIdWithoutException()
        {
            return userId;
        }

        public static string GetSessionKey()
        {
            return sessionKey;
        }

        public static string GetUserName()
        {
            return userName;
        }
    }
}
