// Stand-in of TweetSharp's TwitterService (user search); no Twitter service is reachable here yet, so each search answers as an unreachable service does.
using System;
using System.Collections.Generic;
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
        private readonly string consumerKey, consumerSecret;
        private string token, tokenSecret;

        public TwitterService(string consumerKey, string consumerSecret) { this.consumerKey = consumerKey; this.consumerSecret = consumerSecret; }

        public void AuthenticateWith(string token, string tokenSecret) { this.token = token; this.tokenSecret = tokenSecret; }

        public void SearchForUser(SearchForUserOptions options, Action<IEnumerable<TwitterUser>, TwitterResponse> action)
        {
            action(new List<TwitterUser>(), new TwitterResponse { StatusCode = HttpStatusCode.ServiceUnavailable });
        }
    }
}
