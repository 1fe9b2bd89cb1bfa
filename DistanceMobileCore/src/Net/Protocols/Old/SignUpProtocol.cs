/*
 * Builds a sign-up request: SetInfo writes ten user fields into the JSON object, under names that
 * match its parameters.
 */
namespace DistanceMobileCore.Net.Protocols.Old
{
    public class SignUpProtocol : BaseProtocol
    {
        public void SetInfo(string userId, string password, string userEmail, string userName, string userCompanyName,
            string userPhone, string userCategory, string userAct, string userCountryCode, int userInfoOpenAllow)
        {
            request["userId"] = userId;
            request["password"] = password;
            request["userEmail"] = userEmail;
            request["userName"] = userName;
            request["userCompanyName"] = userCompanyName;
            request["userPhone"] = userPhone;
            request["userCategory"] = userCategory;
            request["userAct"] = userAct;
            request["userCountryCode"] = userCountryCode;
            // This is the only number among the fields; the other nine go as JSON strings, and a
            // null one goes as JSON null.
            request["userInfoOpenAllow"] = userInfoOpenAllow;
        }
    }
}
