/*
 * Holds app and device details in static properties for other code to read. Init copies model,
 * manufacturer, idiom with device type, name, platform and OS version from Xamarin.Essentials
 * DeviceInfo. It leaves the version numbers and DeviceId alone, so they stay at their defaults (0
 * and null) until something assigns them through the setters.
 */
using Xamarin.Essentials;

namespace DistanceMobileCore {
    public static class AppInfo {
        private static int appVersionMajor;
        private static double appVersionMinor;
        private static string deviceId;
        private static string deviceModel;
        private static string deviceManufacturer;
        private static string deviceIdiom;
        private static string deviceName;
        private static string osType;
        private static string osVersion;

        /// <summary>
        /// Until this runs, the device and OS fields are null. Calling it again overwrites them
        /// with fresh DeviceInfo values.
        /// </summary>
        public static void Init() {
            DeviceModel = DeviceInfo.Model;
            DeviceManufacturer = DeviceInfo.Manufacturer;
            // Joins two values, so a phone idiom on a physical device gives "Phone / Physical".
            DeviceIdiom = $"{DeviceInfo.Idiom.ToString()} / {DeviceInfo.DeviceType}";
            DeviceMame = DeviceInfo.Name;
            var deviceType = DeviceInfo.Platform;
            OsType = deviceType.ToString();
            OsVersion = DeviceInfo.VersionString;
        }

        #region Propertes
        /// <summary>
        /// The two parts are joined with a dot, so major 3 and minor 2 give "3.2". The minor part
        /// is a double and is formatted with the current culture.
        /// </summary>
        public static string AppVersion => $"{AppVersionMajor}.{AppVersionMinor}";

        public static int AppVersionMajor {
            get => appVersionMajor;
            set => appVersionMajor = value;
        }

        public static double AppVersionMinor {
            get => appVersionMinor;
            set => appVersionMinor = value;
        }

        public static string DeviceId {
            get => deviceId;
            set => deviceId = value;
        }

        public static string DeviceModel {
            get => deviceModel;
            set => deviceModel = value;
        }

        public static string DeviceManufacturer {
            get => deviceManufacturer;
            set => deviceManufacturer = value;
        }

        public static string DeviceIdiom {
            get => deviceIdiom;
            set => deviceIdiom = value;
        }

        /// <summary>
        /// Reads and writes the deviceName field; Init stores DeviceInfo.Name here.
        /// </summary>
        public static string DeviceMame {
            get => deviceName;
            set => deviceName = value;
        }

        public static string OsType {
            get => osType;
            set => osType = value;
        }

        public static string OsVersion {
            get => osVersion;
            set => osVersion = value;
        }
        #endregion
    }
}
