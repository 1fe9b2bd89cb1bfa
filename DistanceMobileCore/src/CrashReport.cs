/*
 * Holds the data for one crash report: user and session identity, app and device details, a count
 * from GetDistanceManager, a stack trace, the exception and a user message. The identity, device
 * and count fields are filled by field initializers from SessionManager, AppInfo and
 * GetDistanceManager. They are therefore a snapshot taken when the report is constructed, not when
 * the properties are read. Each property is a plain get/set over its field with no checks, so any
 * value, null included, can overwrite the snapshot.
 */
namespace DistanceMobileCore
{
    using System;
    using System.Collections.Generic;

    public class CrashReport
    {
        public string UserId
        {
            get
            {
                return this.userId;
            }

            set
            {
                this.userId = value;
            }
        }

        public string UserName
        {
            get
            {
                return this.userName;
            }

            set
            {
                this.userName = value;
            }
        }

        public string UserSession
        {
            get
            {
                return this.userSession;
            }

            set
            {
                this.userSession = value;
            }
        }

        public string AppVersion
        {
            get
            {
                return this.appVersion;
            }

            set
            {
                this.appVersion = value;
            }
        }

        public string DeviceId
        {
            get
            {
                return this.deviceId;
            }

            set
            {
                this.deviceId = value;
            }
        }

        public string DeviceMame
        {
            get
            {
                return this.deviceMame;
            }

            set
            {
                this.deviceMame = value;
            }
        }

        public string DeviceManufacturer
        {
            get
            {
                return this.deviceManufacturer;
            }

            set
            {
                this.deviceManufacturer = value;
            }
        }

        public string DeviceModel
        {
            get
            {
                return this.deviceModel;
            }

            set
            {
                this.deviceModel = value;
            }
        }

        public string DeviceIdiom
        {
            get
            {
                return this.deviceIdiom;
            }

            set
            {
                this.deviceIdiom = value;
            }
        }

        public string OsType
        {
            get
            {
                return this.osType;
            }

            set
            {
                this.osType = value;
            }
        }

        public string OsVersion
        {
            get
            {
                return this.osVersion;
            }

            set
            {
                this.osVersion = value;
            }
        }

        /// <summary>
        /// Holds whatever GetDistanceManager.GetDistanceCount(false) returned when the report was
        /// constructed.
        /// </summary>
        public int GetDistanceCount
        {
            get
            {
                return this.getDistanceCount;
            }

            set
            {
                this.getDistanceCount = value;
            }
        }

        /// <summary>
        /// Setting this replaces the list object itself; the default is an empty list, so readers
        /// see null only if null is assigned.
        /// </summary>
        public List<String> StackTrace
        {
            get
            {
                return this.stackTrace;
            }

            set
            {
                this.stackTrace = value;
            }
        }

        /// <summary>
        /// Null until a caller assigns the caught exception.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return this.exception;
            }

            set
            {
                this.exception = value;
            }
        }

        public string UserMessage
        {
            get
            {
                return this.userMessage;
            }

            set
            {
                this.userMessage = value;
            }
        }

        /// <summary>
        /// Field initializers run in declaration order before any constructor body, so these calls
        /// happen for every new CrashReport, and an exception from any of them ends construction.
        /// </summary>
        private string userId = SessionManager.GetUserIdWithoutException();

        private string userName = SessionManager.GetUserName();

        private string userSession = SessionManager.GetSessionKey();

        /// <summary>
        /// Read from AppInfo once; later changes to AppInfo do not reach a report that already
        /// exists.
        /// </summary>
        private string appVersion = AppInfo.AppVersion;

        private string deviceId = AppInfo.DeviceId;

        private string deviceMame = AppInfo.DeviceMame;

        private string deviceManufacturer = AppInfo.DeviceManufacturer;

        private string deviceModel = AppInfo.DeviceModel;

        private string deviceIdiom = AppInfo.DeviceIdiom;

        private string osType = AppInfo.OsType;

        private string osVersion = AppInfo.OsVersion;

        private int getDistanceCount = GetDistanceManager.GetDistanceCount(false);

        /// <summary>
        /// Starts empty rather than null so lines can be appended without a null check.
        /// </summary>
        private List<string> stackTrace = new List<string>();

        private Exception exception;

        /// <summary>
        /// Null unless set from outside; nothing in this class fills it in.
        /// </summary>
        private string userMessage;
    }
}
