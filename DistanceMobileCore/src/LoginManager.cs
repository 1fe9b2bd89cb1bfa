/*
 * Logs a user in against a remote server and keeps the outcome on the device. Login posts a login
 * protocol and reads the JSON reply. On success it records the user in the session, stores the
 * encrypted id and password in Preferences, and saves the last user id and Unix time in
 * application properties, which GetLastLoginUser and GetLastLoginTime read back. Failures after
 * the reply arrives reach callers as NPRuntimeException.
 */
using DistanceMobileCore.Lib;
using DistanceMobileCore.Net.Protocols.Old;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DistanceMobileCore
{
    public static class LoginManager
    {
        private static readonly Uri loginUri = new Uri("https://login-server.example:2429/mobile/ReqLogOn");

        public static string GetLastLoginUser()
        {
            // Returns an empty string when no login has been saved yet.
            if (Application.Current.Properties.TryGetValue("lastLoginUserId", out object d) == true)
            {
                return (string)d;
            }

            return string.Empty;
        }

        public static long GetLastLoginTime()
        {
            // The value is in Unix seconds, as written by SaveLastLoginInfo; -1 means no login has
            // been recorded.
            if (Application.Current.Properties.TryGetValue("lastLoginTime", out object d) == true)
            {
                return (long)d;
            }

            return -1;
        }

        public static async Task<string> Login(string userId, string password)
        {
            HttpCommunicator httpCommunicator = new HttpCommunicator();

            LoginProtocol loginProtocol = new LoginProtocol();
            loginProtocol.SetUserInfo(userId, password);

            // The post sits outside the try, so errors raised by it reach the caller unwrapped.
            string result = await httpCommunicator.Post(loginUri, loginProtocol);

            try
            {
                JObject jObject = JObject.Parse(result);
                // Any result code other than 200 is a rejection, and the server's own message
                // becomes the exception text.
                if (int.Parse(jObject["result"].ToString()) != 200)
                {
                    throw new NPRuntimeException(jObject["message"].ToString());
                }

                SessionManager.SetUserInfo(userId);

                SaveUserInfo(userId, password);

                await SaveLastLoginInfo(userId);

                // On success the caller gets the raw JSON text of the reply's array field.
                return jObject["array"].ToString();
            }
            catch (NPRuntimeException exception)
            {
                throw exception;
            }
            catch (Exception exception)
            {
                // Parse errors, a missing key, or an error from the session or credential steps
                // land here. They are reported and replaced by a fixed user-facing message.
                CrashReportManager.SendReport(exception, "LoginManager.Login");

                throw new NPRuntimeException(
                    "로그인 접속서버에 문제가 발생하였습니다.\n로그인 서버 자체의 문제입니다.\n인터넷 접속 점검 및 서버의 점검시간을 확인하시어 접속해 주시기 바랍니다."
                    );
            }
        }

        private static async Task SaveLastLoginInfo(string userId)
        {
            // Errors while storing or persisting the properties are ignored, so they do not turn a
            // login the server accepted into a failure.
            try
            {
                Application.Current.Properties["lastLoginUserId"] = userId;

                Application.Current.Properties["lastLoginTime"] = DateTimeOffset.Now.ToUnixTimeSeconds();

                await Application.Current.SavePropertiesAsync();
            }
            catch
            {
            }
        }

        public static void InitUserInfo()
        {
            // Overwrites the stored credentials with encrypted empty strings rather than deleting
            // the keys.
            SaveUserInfo(string.Empty, string.Empty);
        }

        private static void SaveUserInfo(string userId, string password)
        {
            Preferences.Set("CommonLogInSettingId", CryptoManager.GetInstance().EncryptByDefaultKey(userId));
            Preferences.Set("CommonLogInSettingPassword", CryptoManager.GetInstance().EncryptByDefaultKey(password));
        }
    }
}
