// Stand-in of Google's people search (www.googleapis.com, Google+ API v1): the people of a small catalogue whose display name holds every
// word of the query, maxResults a page with a token for the next page, answered as the API's JSON (kind, nextPageToken, items).
using System;
using System.Linq;
using System.Text;

namespace PhoneStandIn
{
    internal sealed class GooglePlus : WebService
    {
        private static readonly string[] FirstNames =
        {
            "Alex", "Ann", "Ben", "Chris", "Dana", "Eli", "Fay", "Gus", "Hana", "Ian", "Jo",
            "Kim", "Lena", "Max", "Nora", "Otto", "Pia", "Quinn", "Rita", "Sam", "Tess", "Uma"
        };

        /// <summary>The catalogue: id, display name, object type (a person, or a page).</summary>
        private static readonly (string Id, string Name, string Type)[] People = FirstNames.Select((f, i) => ("1100000000000000000" + (10 + i), f + " Lee", "person"))
            .Concat(new[] { ("112000000000000000001", "Jane Doe", "person"), ("112000000000000000002", "John Smith", "person"), ("112000000000000000003", "NFC Forum", "page") })
            .ToArray();

        public override bool Serves(string host) { return host == "www.googleapis.com"; }

        /// <summary>GET /plus/v1/people?query=TEXT&amp;maxResults=N&amp;pageToken=T&amp;key=K.</summary>
        public override WebAnswer Answer(WebCall call)
        {
            if (!call.Is("GET", "/plus/v1/people", out _)) return Error(404, "notFound", "Not Found");
            // Only an API key passes, so a call with an OAuth access_token and no key, which
            // Google accepts, is refused here.
            if (string.IsNullOrEmpty(call["key"])) return Error(403, "dailyLimitExceededUnreg", "Daily Limit for Unauthenticated Use Exceeded.");
            string[] words = (call["query"] ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return Error(400, "required", "Required parameter: query");
            // A maxResults outside 1 to 50 quietly becomes 25 here, where Google answers such a
            // value with a 400 error.
            int size = int.TryParse(call["maxResults"], out int m) && m >= 1 && m <= 50 ? m : 25;
            int start = 0;
            string token = call["pageToken"];
            if (!string.IsNullOrEmpty(token))
            {
                string decoded;
                try { decoded = Encoding.ASCII.GetString(Convert.FromBase64String(token)); } catch (FormatException) { decoded = ""; }
                if (!decoded.StartsWith("start:") || !int.TryParse(decoded.Substring(6), out start)) return Error(400, "invalid", "Invalid page token");
            }
            var found = People.Where(p => words.All(w => p.Name.ToLowerInvariant().Split(' ').Contains(w))).ToList();
            var items = found.Skip(start).Take(size).Select(p => new
            {
                kind = "plus#person",
                objectType = p.Type,
                id = p.Id,
                displayName = p.Name,
                url = "https://plus.google.com/" + p.Id,
                image = new { url = "https://lh3.googleusercontent.com/photo/" + p.Id + "/photo.jpg?sz=50" }
            }).ToArray();
            string title = "Google+ People Search Results";
            return WebAnswer.Json(200, start + size < found.Count
                ? (object)new { kind = "plus#peopleFeed", title, nextPageToken = Convert.ToBase64String(Encoding.ASCII.GetBytes("start:" + (start + size))), items }
                : new { kind = "plus#peopleFeed", title, items });
        }

        private static WebAnswer Error(int status, string reason, string message)
        {
            return WebAnswer.Json(status, new { error = new { errors = new[] { new { domain = "usageLimits", reason, message } }, code = status, message } });
        }
    }
}
