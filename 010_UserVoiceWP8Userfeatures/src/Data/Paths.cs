/*
 * Holds the relative UserVoice API paths that request builders resolve against the formatted base
 * URL. Paths with {0} or {1} placeholders are filled through string.Format with forum, suggestion,
 * topic or article ids.
 */
using RestSharp;

namespace UserVoice_WP8_Userfeatures.Data
{
    public class paths
    {
        public const string requestTokenPath = "oauth/request_token";
        /// <summary>
        /// Ends with a question mark so the authorization query string can be appended directly.
        /// </summary>
        public const string authorizePath = "/oauth/authorize?";
        public const string accessTokenPath = "oauth/access_token";
        public const string loginAsPath = "/api/v1/users/login_as";
        public const string loginAsOwnerPath = "/api/v1/users/login_as_owner";
        public const string getUserPath = "/api/v1/users/current.json";

        public const string knowledgeBaseAllPath = "/api/v1/articles.json";
        public const string knowledgeBaseTopicPath = "/api/v1/topics/{0}/articles.json";
        public const string knowledgeBasemarkAsUsefulPath = "/api/v1/articles/{0}/useful.json";

        public const string suggestionsPath = "api/v1/forums/{0}/suggestions.json";


        public const string getSearchSuggestionsPath = "/api/v1/suggestions/search.json";
        
        /// <summary>
        /// {0} takes the forum id and {1} the suggestion id; the votes path below uses the same
        /// order.
        /// </summary>
        public const string commentsSuggesstionsPath = "/api/v1/forums/{0}/suggestions/{1}/comments.json";

        public const string postUserVotesPath = "/api/v1/forums/{0}/suggestions/{1}/votes.json";

        public const string getSearchTicketsPath = "/api/v1/tickets/search.json";
        public const string ticketsPath = "/api/v1/tickets.json";
    }
}
