/*
 * Root of a lookup reply: a status string plus a list of Result objects from GoogleMapInformation.
 */
namespace DalvoNor.GoogleInformation
{
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using DalvoNor.GoogleMapInformation;

    public class GoogleMapInformationResponce
    {
        [JsonProperty("results")]
        public IList<Result> Results;

        [JsonProperty("status")]
        public string Status;
    }
}
