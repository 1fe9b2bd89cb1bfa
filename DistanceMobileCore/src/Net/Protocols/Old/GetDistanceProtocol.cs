/*
 * Builds a distance request. Each setter adds its fields to one shared JSON object, so the setters
 * can be called in any order, and calling one again replaces its fields.
 */
using System.Collections.Generic;
using DistanceMobileCore.Types;
using Newtonsoft.Json.Linq;

namespace DistanceMobileCore.Net.Protocols.Old
{
    public class GetDistanceProtocol : BaseProtocol
    {
        public void SetUserInfo(string userId, string sessionKey)
        {
            request["userId"] = userId;
            request["sessionKey"] = sessionKey;
        }

        public void SetOptions(AntiPiracy antiPiracy, SecaBypassOption secaBypassOption)
        {
            // Enums go as their int values, so AntiPiracy.Africa is sent as 0 and None as 1.
            request["antiPiracy"] = (int)antiPiracy;
            request["secaBypassOption"] = (int)secaBypassOption;
        }

        public void SetCanalPass(bool suezCanal, bool panamaCanal, bool kielCanal)
        {
            request["suezCanal"] = suezCanal;
            request["panamaCanal"] = panamaCanal;
            request["kielCanal"] = kielCanal;
        }

        public void SetPortList(IList<string> portList)
        {
            // The port names become a JSON string array in list order.
            request["portList"] = new JArray(portList);
        }
    }
}
