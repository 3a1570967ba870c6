// Stand-in of the Facebook C# SDK's FacebookClient (Graph API calls); no Graph service is reachable here yet, so each call fails as with no network.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Facebook
{
    public class FacebookApiException : Exception
    {
        public FacebookApiException(string message) : base(message) { }
    }

    public class FacebookOAuthException : FacebookApiException
    {
        public FacebookOAuthException(string message) : base(message) { }
    }

    public class FacebookClient
    {
        public string AccessToken { get; set; }

        public Task<object> GetTaskAsync(string path, object parameters)
        {
            return Task.FromException<object>(new HttpRequestException("graph.facebook.com cannot be reached"));
        }
    }
}
