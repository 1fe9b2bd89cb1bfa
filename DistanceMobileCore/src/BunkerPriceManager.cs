/*
 * Fetches bunker price data from a fixed server for the current session's user and returns only
 * that part of the reply.
 */
using System;
using System.Threading.Tasks;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Net.Protocols.Old;
using DistanceMobileCore.Types;

namespace DistanceMobileCore {
    public static class BunkerPriceManager {
        private static readonly Uri bunkerPriceUri = new Uri("http://203.0.113.10:7800/common/grand_total/");

        public static async Task<BunkerPriceData> GetBunkerPriceFromServer() {
            var httpCommunicator = new HttpCommunicator();
            var getBunkerPrice = new GetBunkerPrice();

            // Before the request is posted, the user id from SessionManager is attached to it.
            getBunkerPrice.SetUserInfo(SessionManager.GetUserId());
            
            var serverResponse = await httpCommunicator.Post(bunkerPriceUri, getBunkerPrice);
            var response = JsonLib.Deserialize<GetBunkerPriceResponse>(serverResponse);

            return response.BunkerPriceData;
        }
    }
}
