// Stand-in of Facebook's Graph API (graph.facebook.com): an app access token for any client id and secret (client credentials), and the
// page search over a small catalogue of pages, five a page with links to the next and previous ones, answered as the Graph's JSON.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PhoneStandIn
{
    internal sealed class FacebookGraph : WebService
    {
        private const int PageSize = 5;

        /// <summary>The catalogue: page id, name, category.</summary>
        private static readonly (string Id, string Name, string Category)[] Pages =
        {
            ("100000000000001", "NFC Forum", "Non-profit organization"), ("100000000000002", "NFC World", "Media/news/publishing"),
            ("100000000000003", "NFC Tags Shop", "Shopping/retail"), ("100000000000004", "Near Field Communication", "Interest"),
            ("100000000000005", "NFC Developers", "Community"), ("100000000000006", "NFC Payments", "Bank/financial institution"),
            ("100000000000007", "Tag Writer Fans", "Community"), ("100000000000008", "Harbour Blues", "Musician/band"),
            ("100000000000009", "Café Landtmann", "Restaurant/cafe"), ("100000000000010", "NFC Gaming", "Games/toys"),
            ("100000000000011", "NFC Ideas", "Community")
        };

        private readonly HashSet<string> tokens = new HashSet<string>();

        public override bool Serves(string host) { return host == "graph.facebook.com"; }

        public override WebAnswer Answer(WebCall call)
        {
            if (call.Is("GET", "/oauth/access_token", out _))
            {
                if (call["grant_type"] != "client_credentials" || string.IsNullOrEmpty(call["client_id"]) || string.IsNullOrEmpty(call["client_secret"]))
                    return Error("Missing client_id, client_secret or grant_type", "OAuthException", 101);
                string token = call["client_id"] + "|" + Guid.NewGuid().ToString("n");
                lock (tokens) tokens.Add(token);
                return WebAnswer.Json(200, new { access_token = token, token_type = "bearer" });
            }
            if (!call.Is("GET", "/search", out _)) return Error("Unknown path components: " + call.Path, "OAuthException", 2500);
            bool known;
            lock (tokens) known = call["access_token"] != null && tokens.Contains(call["access_token"]);
            if (!known) return Error("An access token is required to request this resource.", "OAuthException", 104);
            if (call["type"] != "page") return Error("(#100) Unsupported type", "GraphMethodException", 100);
            string[] words = (call["q"] ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return Error("(#100) Missing search query", "GraphMethodException", 100);
            int offset = int.TryParse(call["offset"], out int o) ? o : 0;
            var found = Pages.Where(p => words.All(w => (p.Name + " " + p.Category).ToLowerInvariant().Contains(w))).ToList();
            string page = "https://graph.facebook.com/search?q=" + Uri.EscapeDataString(call["q"]) + "&type=page&limit=" + PageSize + "&access_token=" + Uri.EscapeDataString(call["access_token"]) + "&offset=";
            Dictionary<string, string> paging = new Dictionary<string, string>();
            if (offset > 0) paging["previous"] = page + Math.Max(0, offset - PageSize);
            if (offset + PageSize < found.Count) paging["next"] = page + (offset + PageSize);
            // Each page always holds five results, because a limit parameter in the call is
            // ignored here, while the Graph API returns up to limit results.
            var data = found.Skip(offset).Take(PageSize).Select(p => new { category = p.Category, name = p.Name, id = p.Id }).ToArray();
            return WebAnswer.Json(200, paging.Count == 0 ? (object)new { data } : new { data, paging });
        }

        private static WebAnswer Error(string message, string type, int code)
        {
            return WebAnswer.Json(400, new { error = new { message, type, code } });
        }
    }
}
