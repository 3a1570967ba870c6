/*
 * Top-level geocoding reply: a list of Result objects from the GoogleAdrress namespace, plus a
 * status string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalvoNor.GoogleAdrress;

namespace DalvoNor.GoogleAddress
{

    public class GoogleAddressResponse
    {
        [JsonProperty("results")]
        public IList<Result> Results;

        [JsonProperty("status")]
        public string Status;
    }
}
