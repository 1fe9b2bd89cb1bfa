/*
 * Wraps a typhoon query result: a numeric code, a message, and a data key read into lists of
 * Typhoon lists, so each inner list groups several entries. Typhoons stays null when the key is
 * absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DistanceMobileCore.Types
{
	public class TyphoonResponse
	{
        private int resultCode;

        [JsonProperty("resultCode")]
        public int ResultCode
        {
            get => resultCode;
            set => resultCode = value;
        }

        private string resultMessage;

        [JsonProperty("resultMessage")]
        public string ResultMessage
        {
            get => resultMessage;
            set => resultMessage = value;
        }

        private List<List<Typhoon>> typhoons;

        [JsonProperty("data")]
        public List<List<Typhoon>> Typhoons
        {
            get => typhoons;
            set => typhoons = value;
        }
    }
}
