/*
 * Login request: SetUserInfo puts "userId" and "password" into the JSON object, and calling it
 * again overwrites both.
 */
namespace DistanceMobileCore.Net.Protocols.Old
{
    public class LoginProtocol : BaseProtocol
    {
        public void SetUserInfo(string userId, string password)
        {
            request["userId"] = userId;
            request["password"] = password;
        }
    }
}
