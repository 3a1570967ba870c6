using System.Net;

namespace NFCAppLauncher
{
    public static class Utils
    {
        /// <summary>
        /// Turns the HTML character references of a Store result's name ("&amp;#x5730;&amp;#x56F3;")
        /// into its text; null when there is no name.
        /// </summary>
        public static string GetUnicodeDisplayString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            return WebUtility.HtmlDecode(text);
        }
    }
}
