using System.Collections.Generic;

namespace DistanceMobileCore.Consts
{
    /// <summary>Keys of Messages used by name.</summary>
    public static class MessagesKey
    {
        public const string CommonError = "COMMON_ERROR";
        public const string AfterSendReport = "AFTER_SEND_REPORT";
        public const string BackToExit = "BACK_TO_EXIT";
        public const string AnUnknownError = "AN_UNKNOWN_ERROR";
    }

    /// <summary>
    /// The user-facing messages, by key. Get returns the key itself for an unknown key, so a
    /// message text passed as key shows as it is.
    /// </summary>
    public static class Messages
    {
        public const string SPEED_MAX_ZERO = "SPEED_MAX_ZERO";

        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { MessagesKey.AnUnknownError, "An unknown error occurred." },
            { MessagesKey.CommonError, "Something went wrong. Please try again." },
            { MessagesKey.AfterSendReport, "The error has been reported. Thank you." },
            { MessagesKey.BackToExit, "Do you want to exit the app?" },
            { SPEED_MAX_ZERO, "Speed must be greater than zero." },
            { "delequestion1", "Delete {0} from the rotation?" },
            { "SAVE_RPS", "The routing points have been saved." },
            { "shortroutewarn", "Calculate a route first." },
            { "currentshortroute", "A profile name must not contain \"EMPTY\"." },
            { "differentscenariocalc", "Use letters, digits or symbols without spaces for the profile name." },
            { "selectemptyslot", "This slot is empty." },
            { "loadprofileerr", "The profile {0} could not be loaded. Delete it?" },
            { Keys.NPException_Crash, "An unexpected error occurred. Please restart the app." },
        };

        public static string Get(string key)
        {
            if (key == null)
                return string.Empty;
            return texts.TryGetValue(key, out var text) ? text : key;
        }

        /// <summary>The message with {0} replaced by arg.</summary>
        public static string Get(string key, object arg)
        {
            return string.Format(Get(key), arg);
        }
    }

    /// <summary>Short texts shown as they are (titles and buttons); a few are also Messages keys.</summary>
    public static class Keys
    {
        public const string NPException_Title = "Error";
        public const string NPException_InvalidParameter = "Invalid parameter.";
        public const string NPException_Crash = "NPException_Crash";
        public const string Available_Ok = "OK";
        public const string Available_Cancel = "Cancel";
        public const string Available_Update = "Update";
        public const string VesselManager_UpdateOrNull = "Load this vessel's consumption, or clear it?";
        public const string VesselManager_SetAsNull = "Clear";
    }

    /// <summary>Answer buttons.</summary>
    public static class Message
    {
        public const string Yes = "Yes";
        public const string No = "No";
    }
}
