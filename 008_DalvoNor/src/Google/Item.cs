/*
 * Json.NET binding classes for one entry of a list reply. Item carries identity, kind, name and
 * link fields, and it nests an Image that holds only a picture address.
 */
namespace DalvoNor.Google
{
    using Newtonsoft.Json;

    public class Image
    {
        [JsonProperty("url")]
        public string Url;
    }

    public class Item
    {
        [JsonProperty("kind")]
        public string Kind;

        [JsonProperty("etag")]
        public string Etag;

        [JsonProperty("objectType")]
        public string ObjectType;

        [JsonProperty("id")]
        public string Id;

        [JsonProperty("displayName")]
        public string DisplayName;

        [JsonProperty("url")]
        public string Url;

        /// <summary>
        /// Stays null when the entry has no image key.
        /// </summary>
        [JsonProperty("image")]
        public Image Image;
    }
}
