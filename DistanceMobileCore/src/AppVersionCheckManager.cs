/*
 * Posts a version-check request to a fixed server. It throws UpdateException when the installed
 * major version is below the minimum the server returns.
 */
using System;
using System.Threading.Tasks;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Net.Protocols.Old;
using DistanceMobileCore.Types;

namespace DistanceMobileCore {
    public static class AppVersionCheckManager {
        private static readonly Uri versionCheckUri = new Uri("http://203.0.113.10:80/user_stat/version_check/");
        
        public static async Task CheckAppVersion() {
            var httpCommunicatior = new HttpCommunicator();
            var versionCheck = new AppVersionCheck();

            var serverResponse = await httpCommunicatior.Post(versionCheckUri, versionCheck);

            var response = JsonLib.Deserialize<CheckAppVersionResponse>(serverResponse);

            // Only the major number is compared. With AppVersionMajor 2 and MinimumAppVersion 3
            // this throws, and the minor version never affects the result.
            if (AppInfo.AppVersionMajor < response.MinimumAppVersion) {
                throw new UpdateException("There is a new version of app.");
            }

        }
    }
}
