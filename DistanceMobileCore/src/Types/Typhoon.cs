/*
 * Maps one typhoon entry from JSON through Newtonsoft.Json, where each JsonProperty attribute
 * binds a property to its key in the payload. Every key is camel case except speed_kts, which uses
 * an underscore. TyphoonResponse carries these entries grouped in nested lists.
 */
using Newtonsoft.Json;

namespace DistanceMobileCore.Types
{
	public class Typhoon
	{
        private string color;

        [JsonProperty("color")]
        public string Color
        {
            get => color;
            set => color = value;
        }

        private string typhoonId;

        [JsonProperty("typhoonId")]
        public string TyphoonId
        {
            get => typhoonId;
            set => typhoonId = value;
        }

        private string typhoonClass;

        [JsonProperty("typhoonClass")]
        public string TyphoonClass
        {
            get => typhoonClass;
            set => typhoonClass = value;
        }

        /// <summary>
        /// Lon comes before Lat here, but binding goes by key name, so property order does not
        /// affect how the payload is read.
        /// </summary>
        private double lon;

        [JsonProperty("lon")]
        public double Lon
        {
            get => lon;
            set => lon = value;
        }

        private double lat;

        [JsonProperty("lat")]
        public double Lat
        {
            get => lat;
            set => lat = value;
        }

        /// <summary>
        /// Time is an int and TimeStr a string, each read from its own key, and nothing here keeps
        /// the two consistent.
        /// </summary>
        private int time;

        [JsonProperty("time")]
        public int Time
        {
            get => time;
            set => time = value;
        }

        private string timeStr;

        [JsonProperty("timeStr")]
        public string TimeStr
        {
            get => timeStr;
            set => timeStr = value;
        }

        private int speedKts;

        [JsonProperty("speed_kts")]
        public int SpeedKts
        {
            get => speedKts;
            set => speedKts = value;
        }

        private int probabilityRadius;

        [JsonProperty("probabilityRadius")]
        public int ProbabilityRadius
        {
            get => probabilityRadius;
            set => probabilityRadius = value;
        }

        private string src;

        [JsonProperty("src")]
        public string Src
        {
            get => src;
            set => src = value;
        }

        /// <summary>
        /// Angle is a float, unlike the double Lon and Lat, so its JSON number is held at single
        /// precision.
        /// </summary>
        private float angle;

        [JsonProperty("angle")]
        public float Angle
        {
            get => angle;
            set => angle = value;
        }

        private string name;

        [JsonProperty("name")]
        public string Name
        {
            get => name;
            set => name = value;
        }

        private string arrowColor;

        [JsonProperty("arrowColor")]
        public string ArrowColor
        {
            get => arrowColor;
            set => arrowColor = value;
        }
    }
}
