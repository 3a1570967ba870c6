// Stand-in of YouTube's data API v2 (gdata.youtube.com): videos and channels of a small catalogue whose title holds every word of the query,
// from start-index, at most max-results, answered as the API's JSON feed (alt=json; a feed without entries has no entry list).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PhoneStandIn
{
    internal sealed class YouTube : WebService
    {
        /// <summary>The videos: id, title, likes, dislikes.</summary>
        private static readonly (string Id, string Title, int Likes, int Dislikes)[] Videos =
        {
            ("nfcTagIntro1", "How NFC tags work", 1200, 31), ("nfcWriteTag2", "Write your first NFC tag", 845, 12),
            ("harbourBlue3", "Harbour Blues live", 310, 4), ("tagIdeas4ab", "Ten NFC tag ideas for your home", 2210, 58)
        };

        /// <summary>The channels: id, title, subscribers, views.</summary>
        private static readonly (string Id, string Title, int Subscribers, int Views)[] Channels =
        {
            ("UCnfcforum000000000000001", "NFC Forum", 15400, 980000), ("UCtagwriters00000000000002", "Tag Writers", 2100, 86000),
            ("UCharbourblues0000000000003", "Harbour Blues", 530, 21000)
        };

        public override bool Serves(string host) { return host == "gdata.youtube.com"; }

        /// <summary>GET /feeds/api/videos|channels?q=TEXT&amp;start-index=N&amp;max-results=M&amp;v=2&amp;alt=json.</summary>
        public override WebAnswer Answer(WebCall call)
        {
            bool videos = call.Is("GET", "/feeds/api/videos", out _);
            if (!videos && !call.Is("GET", "/feeds/api/channels", out _))
                return new WebAnswer { Status = 404, ContentType = "text/plain", Body = "Not found" };
            // Calls without alt=json or v=2 get a 400 in this stub, while the real API also
            // answered them, with an Atom XML feed by default.
            if (call["alt"] != "json" || call["v"] != "2")
                return new WebAnswer { Status = 400, ContentType = "text/plain", Body = "Only version 2 JSON feeds are served" };
            string[] words = (call["q"] ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int start = int.TryParse(call["start-index"], out int s) && s > 0 ? s : 1;
            int max = int.TryParse(call["max-results"], out int m) && m > 0 ? Math.Min(m, 50) : 25;
            Func<string, bool> matches = title => words.Length > 0 && words.All(w => title.ToLowerInvariant().Contains(w));
            List<object> entries = videos
                ? Videos.Where(v => matches(v.Title)).Skip(start - 1).Take(max).Select(v => (object)new Dictionary<string, object>
                {
                    ["id"] = new Dictionary<string, string> { ["$t"] = "tag:youtube.com,2008:video:" + v.Id },
                    ["title"] = new Dictionary<string, string> { ["$t"] = v.Title },
                    ["yt$rating"] = new { numDislikes = v.Dislikes.ToString(), numLikes = v.Likes.ToString() },
                    ["media$group"] = new Dictionary<string, object>
                    {
                        ["media$player"] = new { url = "https://www.youtube.com/watch?v=" + v.Id + "&feature=youtube_gdata_player" },
                        ["media$thumbnail"] = new[] { new { url = "https://i.ytimg.com/vi/" + v.Id + "/default.jpg" } }
                    }
                }).ToList()
                : Channels.Where(c => matches(c.Title)).Skip(start - 1).Take(max).Select(c => (object)new Dictionary<string, object>
                {
                    ["title"] = new Dictionary<string, string> { ["$t"] = c.Title },
                    ["yt$channelId"] = new Dictionary<string, string> { ["$t"] = c.Id },
                    ["yt$channelStatistics"] = new { subscriberCount = c.Subscribers.ToString(), viewCount = c.Views.ToString() },
                    ["media$thumbnail"] = new[] { new { url = "https://yt3.ggpht.com/" + c.Id + "/photo.jpg" } }
                }).ToList();
            Dictionary<string, object> feed = new Dictionary<string, object> { ["title"] = new Dictionary<string, string> { ["$t"] = "YouTube " + (videos ? "Videos" : "Channels") } };
            if (entries.Count > 0) feed["entry"] = entries;
            return WebAnswer.Json(200, new { version = "1.0", encoding = "UTF-8", feed });
        }
    }
}
