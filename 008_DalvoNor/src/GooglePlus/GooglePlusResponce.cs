/*
 * Root of a paged list reply: paging and identity strings plus a list of Item from
 * DalvoNor.Google.
 */
namespace DalvoNor.GooglePlus
{
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using DalvoNor.Google;

    public class GooglePlusResponce
    {
        [JsonProperty("kind")]
        public string Kind;

        [JsonProperty("etag")]
        public string Etag;

        [JsonProperty("selfLink")]
        public string SelfLink;

        [JsonProperty("title")]
        public string Title;

        /// <summary>
        /// Stays null when the reply has no nextPageToken key.
        /// </summary>
        [JsonProperty("nextPageToken")]
        public string NextPageToken;

        [JsonProperty("items")]
        public IList<Item> Items;
    }
}
