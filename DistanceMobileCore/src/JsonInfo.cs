/*
 * JSON field names: four port fields (name, longitude, latitude and time zone), plus a status
 * field and a user-message field.
 */
namespace DistanceMobileCore
{
    public static class JsonInfo
    {
        public const string PortName = "portName";
        public const string PortLongitude = "portLongitude";
        public const string PortLatitude = "portLatitude";
        public const string PortTimeZone = "portTimeZone";
        public const string Status = "status";
        public const string UserMessage = "userMessage";
    }
}
