/*
 * Maps the JSON video feed of the YouTube search onto classes through Json.NET attribute names.
 * These class names repeat the channel feed's, but each set lives in its own namespace, so they do
 * not clash.
 */
namespace DalvoNor.YouTubeVideo
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// The video feed of the YouTube search: feed.entry, null when nothing matched.
    /// </summary>
    public class YouTubeVideoResponce
    {
        [JsonProperty("feed")]
        public Feed Feed;
    }

    public class Feed
    {
        [JsonProperty("entry")]
        public IList<Entry> Entry;
    }

    public class Text
    {
        [JsonProperty("$t")]
        public string T;
    }

    public class Entry
    {
        /// <summary>
        /// The id is itself a "$t" object, so the string is read from Id.T.
        /// </summary>
        [JsonProperty("id")]
        public Text Id;

        [JsonProperty("title")]
        public Text Title;

        [JsonProperty("yt$rating")]
        public YtRating YtRating;

        /// <summary>
        /// The player URL and the thumbnails sit one level deeper, inside media$group.
        /// </summary>
        [JsonProperty("media$group")]
        public MediaGroup MediaGroup;
    }

    public class YtRating
    {
        /// <summary>
        /// The like and dislike counts are strings; convert them before doing any arithmetic.
        /// </summary>
        [JsonProperty("numLikes")]
        public string NumLikes;

        [JsonProperty("numDislikes")]
        public string NumDislikes;
    }

    public class MediaGroup
    {
        [JsonProperty("media$player")]
        public MediaPlayer MediaPlayer;

        [JsonProperty("media$thumbnail")]
        public IList<MediaThumbnail> MediaThumbnail;
    }

    public class MediaPlayer
    {
        [JsonProperty("url")]
        public string Url;
    }

    public class MediaThumbnail
    {
        [JsonProperty("url")]
        public string Url;
    }
}
