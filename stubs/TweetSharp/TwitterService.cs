// Stand-in of TweetSharp's TwitterService (user search), a plain stand-in of the Twitter service: the users of a small catalogue whose
// screen name or name holds every word of the query, at most Count of them; an empty query is refused as Twitter refuses it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace TweetSharp
{
    public class TwitterUser
    {
        public string ScreenName { get; set; }
        public string Name { get; set; }
        public string ProfileImageUrlHttps { get; set; }
    }

    public class TwitterResponse
    {
        public HttpStatusCode StatusCode { get; set; }
    }

    public class SearchForUserOptions
    {
        public string Q { get; set; }
        public int? Count { get; set; }
        public int? Page { get; set; }
    }

    public class TwitterService
    {
        /// <summary>The catalogue: screen name and name.</summary>
        private static readonly (string ScreenName, string Name)[] Users =
        {
            ("NfcForum", "NFC Forum"), ("nearfieldnews", "Near Field News"), ("tagwriterjane", "Jane Doe"),
            ("johnsmith_nfc", "John Smith"), ("harbourblues", "Harbour Blues Band")
        };

        private readonly string consumerKey, consumerSecret;
        private string token, tokenSecret;

        public TwitterService(string consumerKey, string consumerSecret) { this.consumerKey = consumerKey; this.consumerSecret = consumerSecret; }

        public void AuthenticateWith(string token, string tokenSecret) { this.token = token; this.tokenSecret = tokenSecret; }

        public void SearchForUser(SearchForUserOptions options, Action<IEnumerable<TwitterUser>, TwitterResponse> action)
        {
            string[] words = (options.Q ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                action(null, new TwitterResponse { StatusCode = HttpStatusCode.Forbidden });
                return;
            }
            List<TwitterUser> found = Users.Where(u => words.All(w => (u.ScreenName + " " + u.Name).ToLowerInvariant().Contains(w)))
                .Take(options.Count ?? 20)
                .Select(u => new TwitterUser { ScreenName = u.ScreenName, Name = u.Name, ProfileImageUrlHttps = "https://pbs.twimg.com/profile_images/" + u.ScreenName.ToLowerInvariant() + "_normal.png" })
                .ToList();
            action(found, new TwitterResponse { StatusCode = HttpStatusCode.OK });
        }
    }
}
