/*
 * Stores OAuth credentials as app-wide static properties. Ticket searches sign with the consumer
 * pair plus the owner access pair, while ticket creation and user lookup sign with the user access
 * pair.
 */
namespace UserVoice_WP8_Userfeatures.Data
{
    public class Tokens
    {
        public static string ConsumerKey { get; set; }
        public static string ConsumerSecret { get; set; }
        public static string oAuthToken { get; set; }
        public static string oAuthTokenSecret { get; set; }
        public static string oAuthVerifier { get; set; }
        public static string AccessToken { get; set; }
        public static string AccessTokenSecret { get; set; }
        public static string OwnerAccessToken { get; set; }
        public static string OwnerAccessTokenSecret { get; set; }
    }
}
