// Stand-in of the phone's System.Net.HttpUtility, handing on to .NET's WebUtility.
namespace System.Net
{
    public static class HttpUtility
    {
        public static string UrlDecode(string url) { return WebUtility.UrlDecode(url); }
        public static string UrlEncode(string url) { return WebUtility.UrlEncode(url); }
    }
}
