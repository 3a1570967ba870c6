/*
 * Maps the JSON reply of the app search onto objects through Json.NET attribute names. Apps starts
 * as an empty list, so a reply without "apps" yields no items rather than null.
 */
namespace DalvoNor.SearchApplication
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// The reply of the app search: the apps found.
    /// </summary>
    public class SearchApplicationResponce
    {
        [JsonProperty("apps")]
        public IList<SearchApplicationItem> Apps = new List<SearchApplicationItem>();
    }

    public class SearchApplicationItem
    {
        [JsonProperty("download_url")]
        public string DownloadUrl;

        [JsonProperty("title")]
        public string Title;

        [JsonProperty("author")]
        public string Author;

        [JsonProperty("image_url")]
        public string ImageUrl;

        [JsonProperty("price")]
        public string Price;

        /// <summary>
        /// Rating is the only numeric field; Price is kept as a string.
        /// </summary>
        [JsonProperty("rating")]
        public double Rating;
    }
}
