/*
 * Sends a sign-up request and interprets the reply. A status of 200 yields the server's user
 * message, and any other status, such as 409, throws NPRuntimeException carrying that message.
 * Missing or non-numeric fields become a generic invalid-response error.
 */
using System;
using System.Threading.Tasks;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Net.Protocols.Old;
using Newtonsoft.Json.Linq;

namespace DistanceMobileCore
{
    public static class SignUpManager
    {
        private static readonly Uri URL = new Uri(ServerConfig.OldEdgeApiBaseUrl + EdgeApiInfo.SignUpUser);

        public static async Task<string> SignUp(string userId, string password, string userEmail,
            string userName, string userCompanyName, string userPhone, string userCategory, string userAct,
            string userCountryCode, int userInfoOpenAllow)
        {
            var protocol = new SignUpProtocol();
            protocol.SetInfo(userId, password, userEmail, userName, userCompanyName, userPhone, userCategory,
                userAct, userCountryCode, userInfoOpenAllow);
            var response = await new HttpCommunicator().Post(URL, protocol);

            // Parsing happens outside the try, so a reply that is not a JSON object surfaces as
            // the Newtonsoft exception rather than the generic error.
            var data = JObject.Parse(response);

            try
            {
                if (int.Parse(data[JsonInfo.Status].ToString()) != 200)
                {
                    throw new NPRuntimeException(data[JsonInfo.UserMessage].ToString());
                }
                return data[JsonInfo.UserMessage].ToString();
            }
            catch (NPRuntimeException e)
            {
                // Rethrown here so the server's message is not replaced by the generic catch
                // below.
                throw e;
            }
            catch (Exception)
            {
                throw new NPRuntimeException("SignUp Response is Invalid");
            }
        }
    }
}
