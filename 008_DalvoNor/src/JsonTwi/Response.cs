namespace DalvoNor.JsonTwi
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// The reply of the Twitter search: the tweets found, each with its author.
    /// </summary>
    public class Response
    {
        [JsonProperty("results")]
        public IList<Result> Results = new List<Result>();
    }

    public class Result
    {
        [JsonProperty("from_user")]
        public string FromUser;

        [JsonProperty("profile_image_url_https")]
        public string ProfileImageUrlHttps;

        [JsonProperty("metadata")]
        public Metadata Metadata;
    }
}
