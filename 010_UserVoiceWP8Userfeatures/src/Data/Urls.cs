/*
 * BaseUrl is formatted with subDomain to build each client's root address.
 */
namespace UserVoice_WP8_Userfeatures.Data
{
    public class Urls
    {
        public const string BaseUrl = "https://{0}.uservoice.com";
        public static string subDomain { get; set; }
        public static string oAuthCallBackUri { get; set; }
    }
}
