/*
 * Pulls name and value pairs from a URI's query text with a regular expression and yields them
 * lazily, in order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace NfcInteractor.FileHandling
{
    public static class UriExtensions
    {
        /// <summary>
        /// Both parts need at least one character other than &amp; or =, so "?a=&amp;b=2" yields
        /// only b. Values are not URL-decoded.
        /// </summary>
        private static readonly Regex QueryStringRegex = new Regex(@"[\?&](?<name>[^&=]+)=(?<value>[^&=]+)");

        public static IEnumerable<KeyValuePair<string, string>> ParseQueryString(this Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentException("uri");
            }

            var matches = QueryStringRegex.Matches(uri.OriginalString);

            for (var i = 0; i < matches.Count; i++)
            {
                var match = matches[i];
                yield return new KeyValuePair<string, string>(match.Groups["name"].Value, match.Groups["value"].Value);
            }
        }
    }
}
