using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NFCToolkit
{
    public enum QueryType { Search }

    /// <summary>
    /// Builds a MixRadio app-to-app link: the query type as the path, each Set pair in the query.
    /// </summary>
    public class QueryUriBuilder
    {
        private readonly QueryType queryType;
        private readonly List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();

        public QueryUriBuilder(QueryType queryType)
        {
            this.queryType = queryType;
        }

        public QueryUriBuilder Set(string key, string value)
        {
            values.RemoveAll(v => v.Key == key);
            values.Add(new KeyValuePair<string, string>(key, value));
            return this;
        }

        public Uri GetUri()
        {
            return new Uri("nokia-music://" + queryType.ToString().ToLowerInvariant() + "/?" + string.Join("&", values.Select(v => v.Key + "=" + Uri.EscapeDataString(v.Value))));
        }
    }

    public static class Util
    {
        /// <summary>Whether the phone has a MixRadio (Nokia Music+) subscription; this phone has none.</summary>
        public static Task<bool> HasNokiaMusicPlusAsync()
        {
            return Task.FromResult(false);
        }
    }

    public static class UriExtensions
    {
        /// <summary>The query of the URI as keys and unescaped values.</summary>
        public static IDictionary<string, string> ParseQueryString(this Uri uri)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                result[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : String.Empty;
            }
            return result;
        }

        /// <summary>The URI without its query, with the given values as its query.</summary>
        public static Uri BuildUri(this Uri uri, IDictionary<string, string> values)
        {
            return new Uri(uri.GetLeftPart(UriPartial.Path) + "?" + string.Join("&", values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value))));
        }
    }
}
