/*
 * Maps the JSON channel feed of the YouTube search onto classes through Json.NET attribute names.
 * The attributes carry keys such as "$t" and "yt$channelId", which cannot be C# names. Text wraps
 * any value that is sent as an object holding a "$t" string.
 */
namespace DalvoNor.YouTubeChannels
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// The channel feed of the YouTube search: feed.entry, null when nothing matched.
    /// </summary>
    public class YouTubeChannelsResponce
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
        [JsonProperty("yt$channelId")]
        public Text YtChannelId;

        [JsonProperty("title")]
        public Text Title;

        [JsonProperty("yt$channelStatistics")]
        public YtChannelStatistics YtChannelStatistics;

        /// <summary>
        /// This is a list because a channel can carry several thumbnails.
        /// </summary>
        [JsonProperty("media$thumbnail")]
        public IList<MediaThumbnail> MediaThumbnail;
    }

    public class YtChannelStatistics
    {
        /// <summary>
        /// Both counts are strings, so convert them before doing arithmetic or sorting by number.
        /// </summary>
        [JsonProperty("subscriberCount")]
        public string SubscriberCount;

        [JsonProperty("viewCount")]
        public string ViewCount;
    }

    public class MediaThumbnail
    {
        [JsonProperty("url")]
        public string Url;
    }
}
