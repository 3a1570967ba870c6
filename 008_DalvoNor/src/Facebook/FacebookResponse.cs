/*
 * Json.NET targets for a paged Facebook list reply: a data array of named, categorised entries
 * plus a paging block.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace DalvoNor.Facebook
{
    public class FacebookResponse
    {
        [JsonProperty("data")]
        public IList<Datum> Data;

        [JsonProperty("paging")]
        public Paging Paging;
    }

    public class Datum
    {
        [JsonProperty("category")]
        public string Category;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("id")]
        public string Id;
    }

    public class Paging
    {
        /// <summary>
        /// Link to the following page; the field stays null when the reply has no "next" entry.
        /// </summary>
        [JsonProperty("next")]
        public string Next;
    }
}
