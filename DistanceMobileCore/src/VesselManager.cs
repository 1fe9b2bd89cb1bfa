/*
 * Fetches the current user's vessels by sending the session user id in a POST and returning the
 * Vessels list from the deserialized reply.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Net.Protocols.Old;
using DistanceMobileCore.Types;

namespace DistanceMobileCore
{
    public static class VesselManager
    {
        private static readonly Uri URL = new Uri(ServerConfig.OldEdgeApiBaseUrl + EdgeApiInfo.GetVesselList);

        public static async Task<IList<VesselJsonData>> GetVesselsFromServer()
        {
            var request = new GetVesselList();
            // GetUserId throws before any network call when no user is set.
            request.SetUserInfo(SessionManager.GetUserId());
            var res = await new HttpCommunicator().Post(URL, request);
            return JsonLib.Deserialize<GetVesselListResponse>(res).Vessels;
        }
    }
}
