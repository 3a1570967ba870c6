/*
 * Viewport pairs a northeast and a southwest corner, each a latitude and longitude read as
 * doubles.
 */
namespace DalvoNor.GoogleAdrress
{
    using Newtonsoft.Json;

    public class Southwest2
    {
        [JsonProperty("lat")]
        public double Lat;

        [JsonProperty("lng")]
        public double Lng;
    }

    public class Viewport
    {
        [JsonProperty("northeast")]
        public Northeast2 Northeast;

        [JsonProperty("southwest")]
        public Southwest2 Southwest;
    }

}
