/*
 * Binds only the result_type value of a JSON metadata object.
 */
namespace DalvoNor.JsonTwi
{
    using Newtonsoft.Json;

    public class Metadata
    {
        [JsonProperty("result_type")]
        public string ResultType;
    }
}
