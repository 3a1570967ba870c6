// Stand-in of Foursquare's venue search (api.foursquare.com, API v2): the venues of a small catalogue within the radius of the point,
// whose name holds every word of the query, nearest first, answered as Foursquare's JSON (meta code, response venues).
using System;
using System.Globalization;
using System.Linq;

namespace PhoneStandIn
{
    internal sealed class Foursquare : WebService
    {
        /// <summary>The catalogue: venue id, name, address, city, country code, position.</summary>
        private static readonly (string Id, string Name, string Address, string City, string Cc, double Lat, double Lng)[] Venues =
        {
            ("4b0588f1f964a520a1c522e3", "Café Landtmann", "Universitätsring 4", "Vienna", "AT", 48.2114, 16.3612),
            ("4b058804f964a520f0a422e3", "Rathauspark", "Rathausplatz", "Vienna", "AT", 48.2103, 16.3590),
            ("4adcda7ef964a520b84721e3", "Stephansdom", "Stephansplatz 3", "Vienna", "AT", 48.2085, 16.3731),
            ("4b6b3f5ef964a52071ff2be3", "Elbphilharmonie", "Platz der Deutschen Einheit 4", "Hamburg", "DE", 53.5413, 9.9841),
            ("4a8f2f39f964a520471420e3", "Pike Place Market", "85 Pike St", "Seattle", "US", 47.6097, -122.3422),
            ("42377700f964a52024201fe3", "Space Needle", "400 Broad St", "Seattle", "US", 47.6205, -122.3493)
        };

        public override bool Serves(string host) { return host == "api.foursquare.com"; }

        /// <summary>GET /v2/venues/search?ll=LAT,LNG&amp;query=TEXT&amp;radius=M&amp;client_id=..&amp;client_secret=..&amp;v=DATE.</summary>
        public override WebAnswer Answer(WebCall call)
        {
            if (!call.Is("GET", "/v2/venues/search", out _))
                return Error(404, "endpoint_error", "Endpoint not found");
            // Only userless credentials pass, so a call that bears just an oauth_token, which
            // Foursquare also takes, is refused here.
            if (string.IsNullOrEmpty(call["client_id"]) || string.IsNullOrEmpty(call["client_secret"]))
                return Error(400, "invalid_auth", "Missing access credentials.");
            string[] ll = (call["ll"] ?? "").Split(',');
            if (ll.Length != 2 || !double.TryParse(ll[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
                || !double.TryParse(ll[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lng))
                return Error(400, "param_error", "Must provide parameter ll");
            double radius = double.TryParse(call["radius"], NumberStyles.Float, CultureInfo.InvariantCulture, out double r) ? r : 1000;
            string[] words = (call["query"] ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The check-in, user and tip counts are always zero and verified is always false here,
            // and a limit parameter is ignored, where Foursquare gives each venue's own counts and
            // caps the list at limit.
            var found = Venues.Select(v => (Venue: v, Distance: (int)Metres(lat, lng, v.Lat, v.Lng)))
                .Where(f => f.Distance <= radius && words.All(w => f.Venue.Name.ToLowerInvariant().Contains(w)))
                .OrderBy(f => f.Distance)
                .Select(f => new
                {
                    id = f.Venue.Id,
                    name = f.Venue.Name,
                    location = new { address = f.Venue.Address, lat = f.Venue.Lat, lng = f.Venue.Lng, distance = f.Distance, city = f.Venue.City, cc = f.Venue.Cc },
                    verified = false,
                    stats = new { checkinsCount = 0, usersCount = 0, tipCount = 0 }
                }).ToArray();
            return WebAnswer.Json(200, new { meta = new { code = 200 }, response = new { venues = found } });
        }

        private static WebAnswer Error(int status, string type, string detail)
        {
            return WebAnswer.Json(status, new { meta = new { code = status, errorType = type, errorDetail = detail }, response = new { } });
        }
    }
}
