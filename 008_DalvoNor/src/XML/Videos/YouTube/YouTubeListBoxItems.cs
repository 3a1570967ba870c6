/*
 * Plain holder for one result row; for channels, the Likes and Dislikes strings carry subscriber
 * and view counts instead.
 */
namespace DalvoNor.XML.Videos.YouTube
{
    class YouTubeListBoxItems
    {
        public string YouTubeID
        { get; set; }

        public string YouTubeImagePath
        { get; set; }

        public string YouTubeDisplayName
        { get; set; }

        public string YouTubeLikes
        { get; set; }

        public string YouTubeDislikes
        { get; set; }
    }
}
